/*
 * Base for the shop overlays that adds a short confirmation panel. The panel shows the granted
 * amounts and hides itself two seconds later; subclasses hide it during their init.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using AdvancedInspector;

public class UI_BuyOverlayBase : UI_Overlay_Base
{
	[SerializeField]
	[Group("BoughtOverlay")]
	private GameObject boughtOverlayGO;
	[SerializeField]
	[Group("BoughtOverlay")]
	private TextMeshProUGUI boughtOverlayText;
	[SerializeField]
	[Group("BoughtOverlay")]
	private TextMeshProUGUI boughtOverlayText1;

	public void InitBoughtOverlay()
	{
		boughtOverlayGO.SetActive(false);
	}

	public void StartBoughtOverlay(int coinsAmt, int gemsAmt)
	{
		boughtOverlayGO.SetActive(true);

        // With both amounts non-zero, the first text gets coins and the second gets gems. With
        // only one non-zero, its value goes into the first text. With both zero, the texts keep
        // whatever they showed before.
        if (coinsAmt != 0 && gemsAmt != 0)
        {
			boughtOverlayText.text = coinsAmt.ToString();
			boughtOverlayText1.text = gemsAmt.ToString();
		}
        else if(coinsAmt != 0)
        {
			boughtOverlayText.text = coinsAmt.ToString();
		}
		else if (gemsAmt != 0)
		{
			boughtOverlayText.text = gemsAmt.ToString();
		}

		// Invoke finds the method by its name string, so renaming CloseBoughtOverlay stops the
		// timed close.
		Invoke("CloseBoughtOverlay", 2.0f);
	}

	public void CloseBoughtOverlay()
	{
		boughtOverlayGO.SetActive(false);
	}
}
