/*
 * Pulses the text forever: it scales to 1.2 over 0.2 s and back to 1 over 0.2 s, and SetLoops(-1)
 * repeats this 0.4 s sequence without end.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PowerupBallAnimator3 : MonoBehaviour
{
	[SerializeField] Transform textTransform;

	private void Start()
	{
		// Create a sequence:
		var mySequence = DOTween.Sequence();


		mySequence.Append( textTransform.DOScale( 1.2f, 0.2f ) );

		mySequence.Append( textTransform.DOScale( 1f, 0.2f ) );

		mySequence.SetLoops( -1 );
	}
}
