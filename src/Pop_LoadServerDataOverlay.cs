/*
 * Shows a loading overlay while a GlobalDatabase coroutine imports data. It shows one randomly
 * chosen page and polls the shared importJsonWWWState and fillAmt each frame: state 1 moves the
 * fill bar, and state 2 reveals the done button. InitFromController must run first, because it
 * resets that shared state and starts the coroutine. Pressing done notifies the owning screen and
 * destroys the overlay.
 */
using UnityEngine;
using UnityEngine.UI;

public class Pop_LoadServerDataOverlay : MonoBehaviour
{
	[SerializeField] Image fillbarImage;
	[SerializeField] Button buttonDone;
	[SerializeField] GameObject[] pages;

	[SerializeField] [AdvancedInspector.Group("Test")] int screenToShow;

	UI_Screen_Base screenBase;

	[AdvancedInspector.Inspect]
	[AdvancedInspector.Group("Test")]
	void ShowScreen()
	{
		for (int i=0; i < pages.Length; i++)
		{
			// Only the page at screenToShow stays active; an index outside the array hides every
			// page.
			pages[i].SetActive (i == screenToShow);
		}
	}

	void Start()
	{
	}

	public void InitFromController(UI_Screen_Base _screenBase, Transform parentTransform)
	{
		this.screenBase = _screenBase;

		if (parentTransform != null) {
			transform.parent = parentTransform;
		}
		transform.SetAsLastSibling ();
		transform.localScale = Vector3.one;
		transform.localPosition = Vector3.zero;

		UIHelper.AddButton (buttonDone, ClosePressed, true);

		// The shared state is reset before the coroutine starts, so Update cannot see a leftover
		// state 2 from an earlier import and show the done button at once.
		GlobalDatabase.GetAsset().importJsonWWWState = 0;
		GlobalDatabase.GetAsset().fillAmt = 0;

		fillbarImage.fillAmount = 0;

		buttonDone.gameObject.SetActive (false);

		this.screenToShow = TNRandom.RandBetweenInt (0, this.pages.Length - 1);
		ShowScreen ();

		StartCoroutine( GlobalDatabase.GetAsset().LoadWWWCR(new SpreadsheetImportOptions()));
	}

    void Update()
    {
		// State 0 changes nothing, and any value other than 1 or 2 is ignored.
		int state = GlobalDatabase.GetAsset().importJsonWWWState;
        float fillPercent = GlobalDatabase.GetAsset().fillAmt;

		if (state == 0) {

		} else if (state == 1) {
			fillbarImage.fillAmount = fillPercent;
		} else if (state == 2) {
			buttonDone.gameObject.SetActive(true);
		}
    }

    void ClosePressed(GameObject go)
    {
		screenBase.OverlayUpdated ();

        Destroy(gameObject);
    }


}
