using UnityEngine;
using UnityEngine.UI;

public class UI_ButtonRestorePurchases : MonoBehaviour 
{
    [SerializeField] private Button button;

    /// <summary>
    /// On any other platform, or without IAP, the button removes itself so it never shows.
    /// </summary>
    private void Start()
    { 
        // Only exists for iOS AND if IAP is available
        if (SKUHelper.IsIOS() && SKUHelper.CanUseIAP())
			UIHelper.AddButton(button, ButtonPressed, true);
		else
			Destroy(gameObject);
	}
        
	private void ButtonPressed(GameObject go)
    {
		IAP.Inst().RestorePurchases();
    }
}
