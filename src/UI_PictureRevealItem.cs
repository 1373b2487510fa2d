/*
 * A cover tile that hides part of the picture and is revealed by shrinking it, either at once
 * through SetRevealed or over several frames after StartReveal.
 */
using UnityEngine;


public class UI_PictureRevealItem : MonoBehaviour
{
	public bool uncovered;
	private UI_PictureRevealer parent;
	private int state;
	private float timer;

	void Awake()
	{
		state = 0;
	}

	public void SetRevealed(bool revealed)
	{
		if (revealed)
		{
			uncovered = true;
			transform.localScale = Vector3.zero;
		}
		else
		{
			uncovered = false;
			transform.localScale = Vector3.one;
		}
	}

	public void StartReveal(UI_PictureRevealer _parent)
	{
		parent = _parent;

		timer = 1.0f;
		state = 1;
		uncovered = true;
	}

	void Update()
	{
		if (state == 1)
		{
			// timer runs from 1 down to 0 at revealSpeed per second (speed 2 takes about half a
			// second), and scaleCurve is sampled at each value. Once state becomes 2, updates
			// stop.
			timer -= Time.deltaTime * parent.revealSpeed;
			if (timer <= 0)
			{
				timer = 0;
				state = 2;
			}

			float scale = parent.scaleCurve.Evaluate(timer);
			transform.localScale = new Vector3(scale, scale, scale);
		}
	}
}
