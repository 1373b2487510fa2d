/*
 * Single-bundle offer overlay. It shows the coins and gems of one IAP entry and a buy button with
 * that entry's store price. The entry is the bingo state's current special offer, or the default
 * field value when that is empty. A successful purchase callback grants both currencies and shows
 * them in the bought panel. Bonus tiers are computed here from the database table rather than
 * asked from the bingo state.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using AdvancedInspector;

public class UI_BuySpecialOfferOverlay : UI_BuyOverlayBase, ISuccessOrFailHandler
{
	[SerializeField]
	[Group("Bonus")]
	GameObject bonusBox;
	[SerializeField]
	[Group("Bonus")]
	TextMeshProUGUI bonusText1;
	[SerializeField]
	[Group("Bonus")]
	TextMeshProUGUI bonusText2;

	[SerializeField]
	Button buyOfferButton;
	[SerializeField]
	TextMeshProUGUI buyOfferButtonText;

	[SerializeField]
	TextMeshProUGUI coinsText;
	[SerializeField]
	TextMeshProUGUI gemsText;

	bool hasNextLevel;
	float bonusPercent;
	float nextBonusPercent;
	int nextBonusXpLevel;

	bool isInited;

	/// <summary>
	/// Default offer id; DoInit replaces it whenever the bingo state reports a non-empty current
	/// offer.
	/// </summary>
	string offerIAP_Name = "specialoffer_1";

	JsonImport_IAP GetIAPDataById(string id)
    {
		var iapData = GlobalDatabase.GetAsset().iapData;

        foreach(var data in iapData)
        {
			if(data.Id == id)
            {
				return data;
            }
        }

		return null;
    }

	/// <summary>
	/// Walks the xpIapBonusInfo tiers in order. The first tier i whose following tier's MaxLevel is
	/// at least the XP level supplies the current percent, and that following tier supplies the
	/// next percent and level. Example: with MaxLevels 5, 10, 20 and level 7, i=0 compares against
	/// 10, so the percent comes from tier 0 and the next is tier 1 at level 10. With no match, the
	/// last tier's percent stays and hasNextLevel ends false. An empty table makes the count-1
	/// index out of range.
	/// </summary>
	void GetBonusInfo()
    {
		int level = GameVars.bingo.GetXPLevel();

		int count = GlobalDatabase.GetAsset().xpIapBonusInfo.Count;

		var lastBonusInfo = GlobalDatabase.GetAsset().xpIapBonusInfo[count-1];
		bonusPercent = lastBonusInfo.IapBonusPercent;

		hasNextLevel = false;
		for (int i = 0; i < count; i++)
		{
			hasNextLevel = true;

			int j = i + 1;

			// On the last tier there is no following one, so it compares against its own MaxLevel
			// and reports no next level.
			if (j >= GlobalDatabase.GetAsset().xpIapBonusInfo.Count)
            {
				hasNextLevel = false;
				j = i;
			}

			var bonusInfo = GlobalDatabase.GetAsset().xpIapBonusInfo[i];
			var nextBonusInfo = GlobalDatabase.GetAsset().xpIapBonusInfo[j];

			if (level <= nextBonusInfo.MaxLevel)
			{
				bonusPercent = bonusInfo.IapBonusPercent;

				if (hasNextLevel)
				{
					nextBonusPercent = nextBonusInfo.IapBonusPercent;
					nextBonusXpLevel = nextBonusInfo.MaxLevel;
				}

				i = 9999999; //exit 
				break;
			}
        }
    }

	public override void InitOverlay()
    {
		if (overlayHasBeenInitialised)
			return;

		DoInit();

		overlayHasBeenInitialised = true;
	}

	public override void InitScreen()
	{
		DoInit();
	}

	void DoInit()
    {
		if (SKUHelper.isAmazonUnderground())
		{
			PopOverlayPressed(null);
			return;
		}

		string offer = GameVars.bingo.GetCurrentSpecialOffer();
		// An empty offer string keeps the previous id, which is either the default or the offer
		// from an earlier init.
		if(offer != string.Empty)
        {
			offerIAP_Name = offer;
		}

		Debug.Log("offerIAP_Name " + offerIAP_Name);

		InitBoughtOverlay();

		GetBonusInfo();

		UIHelper.AddButton(buyOfferButton, BuyOfferPressed);

		InitOffer();

		Refresh();

		isInited = false;
		IAP.Inst().InitializePurchasing();
		UpdateInit();

		TNAnalytics.LogScreen(name);
	}

	void InitBonusBox()
    {
		bonusBox.SetActive(true);

		bonusText1.text = "You currently receive " + bonusPercent.ToString() + "% bonus coins.";

		if(hasNextLevel)
        {
			bonusText2.text = "Unlock " + nextBonusPercent.ToString() + "% at XP level " + nextBonusXpLevel.ToString();
		}
		else
        {
			bonusText2.text = string.Empty;
        }
	}

	void UpdateInit()
    {
		if (isInited)
			return;

		isInited = true;
	}

	void Refresh()
    {
	}

	void UpdateIAP()
    {
		if(SKUHelper.CanUseIAP())
        {
			if (IAP.purchasingInitialized)
			{
			}
		}
	}

	void InitOffer()
	{

		var iapData = GetIAPDataById(offerIAP_Name);

		// Price comes from the store by offer id, and the amounts come from the database entry,
		// which must exist for this id.
		buyOfferButtonText.text = "Buy Bundle For " + IAP.GetPriceString(offerIAP_Name);

		coinsText.text = iapData.Coins.ToString();
		gemsText.text = iapData.Gems.ToString();
	}

	void BuyOfferPressed(GameObject go)
	{
		// Passes this overlay as the handler, so the result arrives in SuccessOrFailCallback.
		IAP.Inst().BuyProductID(offerIAP_Name, this);

		SaveData.SaveAll();

		Refresh();
	}

	public void SuccessOrFailCallback(bool success, string info)
    {
		if(success == true)
        {
			// The entry is looked up again by the current id; it matches the purchase only while
			// offerIAP_Name is unchanged since the press.
			var iapData = GetIAPDataById(offerIAP_Name);

			// A bundle with both currencies fills both bought texts; one with a single non-zero
			// currency shows it in the first text.
			StartBoughtOverlay(iapData.Coins, iapData.Gems);
			GameVars.BuyCash(iapData.Coins);
			GameVars.bingo.BuyGems(iapData.Gems);
			SaveData.SaveAll();
		}

		Refresh();
	}
}
