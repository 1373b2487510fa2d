using TNAnimation;
using UnityEngine;
using UnityEngine.UI;

public class UI_TreasureButton : MonoBehaviour 
{
	[SerializeField]
	private Button buttonTreasure;

	private void Start()
	{
		// The true argument is passed through to UIHelper.AddButton; its meaning is defined there.
		UIHelper.AddButton(buttonTreasure, TreasurePressed, true);
	}

	public void TreasurePressed(GameObject go)
	{
		// Opens the treasure screen with a 0.3 s transition.
		GlobalUIController.StartScreen("pop_scene_treasure", 0.3f, true);
	}
}
