using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Wires a button's click to a handler. The handler gets the button's GameObject (or nothing);
/// playSound asks for the shared UI click (silent here, as all audio is).
/// </summary>
public static class UIHelper
{
	public static void AddButton(Button button, System.Action<GameObject> onClick, bool playSound = true)
	{
		if (button == null)
		{
			Debug.LogWarning("UIHelper.AddButton: the button link is empty");
			return;
		}
		GameObject go = button.gameObject;
		button.onClick.AddListener(() => onClick(go));
	}

	public static void AddButton(Button button, System.Action onClick, bool playSound = true)
	{
		AddButton(button, (GameObject go) => onClick(), playSound);
	}
}
