using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A screen's back button: goes back to the previous screen (or closes the top overlay).
/// </summary>
public class UI_Generic_Screen_BackButton : MonoBehaviour
{
	[SerializeField]
	private Button button;

	void Start()
	{
		if (button == null)
		{
			button = GetComponent<Button>();
		}
		UIHelper.AddButton(button, PopScreenPressed);
	}

	public void PopScreenPressed(GameObject go)
	{
		GlobalUIController.PopScreen(0.3f);
	}
}
