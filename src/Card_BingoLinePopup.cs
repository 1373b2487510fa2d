using TMPro;
using UnityEngine;

/// <summary>
/// The popup over a card when lines complete ("BINGO!", "DOUBLE BINGO!", "TRIPLE BINGO!"). It
/// removes itself after lifeTime seconds.
/// </summary>
public class Card_BingoLinePopup : MonoBehaviour
{
	static readonly string[] messages = { "BINGO!", "DOUBLE BINGO!", "TRIPLE BINGO!" };

	[SerializeField]
	public TextMeshProUGUI text;
	[SerializeField]
	public float lifeTime = 2f;

	float timer;

	/// <summary>linesIndex 0 for one line, 1 for two, 2 for three or more.</summary>
	public void InitFromController(int linesIndex)
	{
		int i = Mathf.Clamp(linesIndex, 0, messages.Length - 1);
		if (text != null)
		{
			text.text = messages[i];
		}
		timer = lifeTime;
	}

	void Update()
	{
		timer -= Time.deltaTime;
		if (timer <= 0f)
		{
			Destroy(gameObject);
		}
	}
}
