using UnityEngine;

/// <summary>
/// One number of the pre-round countdown (3, 2, 1, Go): shown or hidden, and popping from a larger
/// scale down to normal when started.
/// </summary>
public class CountdownNumber : MonoBehaviour
{
	[SerializeField]
	public float startScale = 2f;
	[SerializeField]
	public float popTime = 0.3f;

	float timer;
	bool popping;

	public void Show(bool show)
	{
		gameObject.SetActive(show);
	}

	public void StartFromController()
	{
		timer = 0f;
		popping = true;
		transform.localScale = Vector3.one * startScale;
	}

	void Update()
	{
		if (!popping)
		{
			return;
		}
		timer += Time.deltaTime;
		float s = TNUtils.ScaleToPreLimit(startScale, 1f, 0f, popTime, timer);
		transform.localScale = Vector3.one * s;
		if (timer >= popTime)
		{
			popping = false;
		}
	}
}
