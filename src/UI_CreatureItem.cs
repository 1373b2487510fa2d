using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The creature shown on the collection screen: Setup picks its picture; the screen fades it
/// through canvasGroup.
/// </summary>
public class UI_CreatureItem : MonoBehaviour
{
	[SerializeField]
	public CanvasGroup canvasGroup;
	[SerializeField]
	public Image creatureImage;
	[SerializeField]
	public Sprite[] creatureSprites;

	public void Setup(int index)
	{
		if (creatureImage != null && creatureSprites != null && creatureSprites.Length > 0)
		{
			creatureImage.sprite = creatureSprites[Mathf.Clamp(index, 0, creatureSprites.Length - 1)];
		}
	}
}
