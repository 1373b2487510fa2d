using TNAnimation;
using UnityEngine;
using UnityEngine.UI;

public class UI_TreasureButton : MonoBehaviour 
{
	[SerializeField]
	private Button buttonTreasure;

	private void Start()
	{
		// true plays the click sound when the button is pressed.
		UIHelper.AddButton(buttonTreasure, TreasurePressed, true);
	}

	public void TreasurePressed(GameObject go)
	{
		// Opens the treasure screen with a 0.3 s transition.
		GlobalUIController.StartScreen("pop_scene_treasure", 0.3f, true);
	}
}
