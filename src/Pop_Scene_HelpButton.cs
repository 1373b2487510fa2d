/*
 * Each button press makes a new help overlay from the prefab and passes it the set help screen and
 * this button's parent transform to attach to.
 */
using UnityEngine;
using UnityEngine.UI;

public class Pop_Scene_HelpButton : MonoBehaviour 
{
	[SerializeField] HelpScreen helpScreen;
    [SerializeField, AdvancedInspector.Group("Links")]
    Button button;
	[SerializeField, AdvancedInspector.Group("Links")]
    Pop_HelpOverlay overlayPrefab;

	void Start () 
	{
        UIHelper.AddButton(button, ButtonPressed);
	}

	void ButtonPressed(GameObject go)
	{

		Pop_HelpOverlay overlay = Instantiate(overlayPrefab);
		overlay.InitFromButton(helpScreen, this.transform.parent.transform);
        
		return;
	}
}
