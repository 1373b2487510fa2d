/*
 * Shows a timed text popup. StartPopup sets the text, activates the inner object and runs two
 * coroutines side by side, one fading the CanvasGroup alpha and one scaling the inner object, each
 * sampled from its own curve. Each coroutine eases in over fadeTime, holds for onTime and eases
 * out over fadeTime, so the defaults give about 3 seconds. Only the alpha coroutine deactivates
 * the inner object when it finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AdvancedInspector;
using TMPro;

/// <summary>
/// For simple visual pop up
/// Has a gameobject that can contain child items, to animate.
/// </summary>
public class UI_Popup : MonoBehaviour 
{
	[Help(HelpType.Info, HelpPosition.Before, "This must act upon an inner GameObject. Keep the top level empty apart from this script.")]
	[SerializeField, Group("Links")]
	private GameObject innerGO;
	[SerializeField, Group("Links")]
	private CanvasGroup canvasGroup;
	[SerializeField, Group("Links")]
	private TextMeshProUGUI text;

	[SerializeField, Group("Settings")]
	private bool isClickableToClose;

	[Help(HelpType.Info, HelpPosition.Before, "Curves can be empty. Should go betweeen 0 and 1 in Y")]
	[SerializeField, Group("Settings")]
	private AnimationCurve alphaCurve;
	[SerializeField, Group("Settings")]
	private AnimationCurve scaleCurve;

	private AnimationCurve curveIn;

	[SerializeField, Group("Settings")]
	private bool startClosed = true;
	[SerializeField, Group("Settings")]
	private float onTime = 2f;
	[SerializeField, Group("Settings")]
	private float fadeTime = 0.5f;

	private void Start()
	{
		// When startClosed is set, the popup stays hidden until StartPopup is called.
		if (startClosed)
			Hide();
	}
	
	public void Hide()
	{
		canvasGroup.alpha = 0f;
		innerGO.SetActive(false);
	}       

	public void StartPopup(string _text)
	{
		text.text = _text;
		innerGO.SetActive(true);
        // Both coroutines run on this top-level component, so they keep running while innerGO is
        // toggled; deactivating the top level would stop them.
        StartCoroutine(StartAlphaCR());
        StartCoroutine(StartScaleCR());
    }

	IEnumerator StartAlphaCR()
    {
		canvasGroup.alpha = 0f;
		// With no alpha keys there is no fade: the popup shows at full opacity for onTime, then
		// becomes transparent.
		if (alphaCurve == null || alphaCurve.length == 0)
		{
			canvasGroup.alpha = 1f;
			yield return new WaitForSeconds(onTime);
			canvasGroup.alpha = 0f;
		}
		else
		{
			// The time of the last key is the span that the fade maps onto.
			float curveLength = alphaCurve.keys[alphaCurve.length - 1].time;
			float t = 0f;
			do
			{
				t = t + Time.deltaTime;
				// ScaleTo maps time 0..fadeTime onto 0..curveLength, the time of the curve's last key.
				// With keys over 0..1 and fadeTime 0.5, t 0.25 samples the curve at 0.5.
				float val = alphaCurve.Evaluate(TNUtils.ScaleTo(0f, curveLength, 0f, fadeTime, t));
				canvasGroup.alpha = val;
				yield return null;
			} while (t < fadeTime);
			yield return new WaitForSeconds(onTime);
			// Counts down from fadeTime, so the fade-out plays the curve backwards from its end to
			// its start.
			t = fadeTime;
			do
			{
				t = t - Time.deltaTime;
				float val = alphaCurve.Evaluate(TNUtils.ScaleTo(0f, curveLength, 0f, fadeTime, t));
				canvasGroup.alpha = val;
				yield return null;
			} while (t > 0f);
		}

		// Reached after either branch, hiding the content once the alpha has come back down.
		innerGO.SetActive(false);
	}

	IEnumerator StartScaleCR()
	{
		// With no scale keys the scale is left unchanged and only the alpha coroutine animates.
		if (scaleCurve == null || scaleCurve.length == 0)
		{
			Debug.Log("here");
			yield return null;
		}
		else
		{
			float curveLength = scaleCurve.keys[scaleCurve.length - 1].time;
			float t = 0f;
			do
			{
				t = t + Time.deltaTime;
				float val = scaleCurve.Evaluate(TNUtils.ScaleTo(0f, curveLength, 0f, fadeTime, t));
				// Scales uniformly, so a curve value of 0.5 draws the content at half size.
				innerGO.transform.localScale = new Vector3(val, val, val);
				yield return null;
			} while (t < fadeTime);
			// Waits the same onTime as the alpha coroutine, so both fade out together.
			yield return new WaitForSeconds(onTime);
			t = fadeTime;

			do
			{
				t = t - Time.deltaTime;
				float val = scaleCurve.Evaluate(TNUtils.ScaleTo(0f, curveLength, 0f, fadeTime, t));
				innerGO.transform.localScale = new Vector3(val, val, val);
				yield return null;
			} while (t > 0f);
		}
	}
}
