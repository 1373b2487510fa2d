/*
 * Plays one sticker's flight to the board: the image fades in over 0.3 seconds and its scale pops
 * to 0.5 then shrinks to 0.3 over a second, while it eases to toPos over 1.5 seconds.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public class UI_StickerCollect : MonoBehaviour
{
	[SerializeField] private UnityEngine.UI.Image image;

	public void InitFromController(Sprite spr, Vector3 toPos)
	{
		image.sprite = spr;

		float startScale = .5f;
		float inScale = .3f;
		{
			Sequence s = DOTween.Sequence();
			s.Append(image.DOFade(0,0));
			s.Append(image.DOFade(1,inScale));
			s.Append(image.DOFade(1,1.0f));
		}
		{
			Sequence s = DOTween.Sequence();
			s.Append(transform.DOScale(0,0));
			s.Append(transform.DOScale(startScale,inScale));
			s.Append(transform.DOScale(inScale,1.0f));
		}
		transform.DOMove(toPos,1.5f).SetEase(Ease.OutQuart);
	}
}
