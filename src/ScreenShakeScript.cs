using UnityEngine;

/// <summary>
/// Shakes its object (the camera) around its rest position for a time, fading out, then puts it
/// back.
/// </summary>
public class ScreenShakeScript : MonoBehaviour
{
	[SerializeField]
	public float magnitude = 0.2f;

	Vector3 restPosition;
	float timer;
	float duration;

	public void StartShake(float time)
	{
		if (timer <= 0f)
		{
			restPosition = transform.localPosition;
		}
		duration = time;
		timer = time;
	}

	void Update()
	{
		if (timer <= 0f)
		{
			return;
		}
		timer -= Time.deltaTime;
		if (timer <= 0f)
		{
			transform.localPosition = restPosition;
			return;
		}
		float m = magnitude * timer / duration;
		transform.localPosition = restPosition + new Vector3(TNRandom.RandBetweenFloat(-m, m), TNRandom.RandBetweenFloat(-m, m), 0f);
	}
}
