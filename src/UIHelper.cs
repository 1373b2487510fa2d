using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Wires a button's click to a handler. The handler gets the button's GameObject (or nothing);
/// playSound plays the shared UI click unless the handler plays its own sound.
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
		button.onClick.AddListener(() =>
		{
			if (playSound)
			{
				PlayClick();
			}
			onClick(go);
		});
	}

	public static void AddButton(Button button, System.Action onClick, bool playSound = true)
	{
		AddButton(button, (GameObject go) => onClick(), playSound);
	}

	static void PlayClick()
	{
		MusicController.Inst().PlaySFX(Resources.Load<AudioClip>("Audio/ButtonClick"));
	}
}
