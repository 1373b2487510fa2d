/*
 * Gem shop overlay, built the same way as the coin shop. Slots are bound to IAP entries gems_1,
 * gems_2 and so on, and the rewarded video pays the Gems field of gems_video. DoInit loads the
 * bonus tier first so UpdateItems can show bonus-adjusted amounts. Successful videos grant gems
 * through the bingo state and save.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using AdvancedInspector;

public class UI_BuyGemsOverlay : UI_BuyOverlayBase, ISuccessOrFailHandler
{
	[SerializeField]
	UI_SelectionGroup itemsGroup;

	[SerializeField]
	GameObject bonusBox;
	[SerializeField]
	TextMeshProUGUI bonusText1;
	[SerializeField]
	TextMeshProUGUI bonusText2;

	[SerializeField]
	TextMeshProUGUI watchVideoText;

	[SerializeField]
	Button watchVideoButton;

	bool hasNextLevel;
	float bonusPercent;
	float nextBonusPercent;
	int nextBonusXpLevel;

	bool isInited;

	/// <summary>
	/// Returns the first IAP entry whose Id matches exactly, or null; the callers here read fields
	/// straight from the result.
	/// </summary>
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

	void GetBonusInfo()
    {
		GameVars.bingo.GetBonusInfo(ref bonusPercent, ref hasNextLevel, ref nextBonusPercent, ref nextBonusXpLevel);
    }

	public override void InitOverlay()
    {
		// Skips rebuilding on later overlay opens, while InitScreen always runs DoInit.
		if (overlayHasBeenInitialised)
			return;

		DoInit();

		overlayHasBeenInitialised = true;
	}

	int GetVideoResult()
    {
		JsonImport_IAP videoData = GetIAPDataById("gems_video");
		int amt = videoData.Gems;
		return amt;
	}

	public override void InitScreen()
	{
		DoInit();
	}

	void DoInit()
    {
		// On this SKU the overlay pops itself and builds nothing.
		if (SKUHelper.isAmazonUnderground())
		{
			PopOverlayPressed(null);
			return;
		}

		InitBoughtOverlay();

		// Bonus data has to be loaded before the bonus box text and the slot amounts are built
		// from it.
		GetBonusInfo();
		InitBonusBox();

		watchVideoText.text = "Watch a video for " + GetVideoResult().ToString();
		UIHelper.AddButton(watchVideoButton, WatchVideoPressed);
		// Hidden up front if no reward ad is ready; the press handler repeats the check.
		if (!AdMediator.CanShowRewardAd())
		{
			watchVideoButton.gameObject.SetActive(false);
		}

		InitItems();
		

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
		UpdateItems();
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

	void InitItems()
	{
		itemsGroup.Init();
		itemsGroup.SetSelection(0);

		for (int i = 0; i < itemsGroup.NumItems(); i++)
		{
			UI_BuyItem item = (UI_BuyItem)itemsGroup.GetItem(i);
			item.index = i;
			item.AddButton(ItemPressed);
		}
	}

	void ItemPressed(GameObject go)
	{
		var item = go.GetComponent<UI_BuyItem>();

        IAP.Inst().BuyProductID(item.iapItem.Id, null);

		SaveData.SaveAll();

		Refresh();
	}


	void UpdateItems()
	{
		for (int i = 0; i < itemsGroup.NumItems(); i++)
		{
			UI_BuyItem item = (UI_BuyItem)itemsGroup.GetItem(i);

			// Slot index i maps to entry gems_(i+1), for example slot 2 reads gems_3; a missing
			// entry makes the Gems read below fail.
			string name = "gems_" + (i+1).ToString();

			var iapItem = GetIAPDataById(name);
			item.iapItem = iapItem;

			int originalAmount = item.iapItem.Gems;
			// The displayed reward is the base gem count passed through the bingo state's bonus
			// calculation; the base is shown separately only when bonusPercent is above zero.
			int amount = GameVars.bingo.GetGemOrCashBonusAmount(originalAmount);
			item.rewardAmt = amount;

			item.textCost.text = IAP.GetPriceString(iapItem.Id);

			item.textOriginalAmount.text = originalAmount.ToString();
			item.textAmount.text = amount.ToString();

			item.originalAmountGO.SetActive(bonusPercent > 0.0f);
			item.saleGO.SetActive(false);

			item.SetIcon(i);
		}
	}


	void WatchVideoPressed(GameObject go)
    {
		if (!AdMediator.CanShowRewardAd())
		{
			return;
		}

		AdMediator.ShowRewardAd(this);
	}

    public void SuccessOrFailCallback(bool success, string info)
    {
		if(success == true)
        {
			// A coins argument of 0 makes StartBoughtOverlay take its gems-only branch, writing
			// the gem count into its first text.
			StartBoughtOverlay(0, GetVideoResult());
			// Gems are credited through the bingo state, not through GameVars.BuyCash as on the
			// coin shop.
			GameVars.bingo.BuyGems(GetVideoResult());
			SaveData.SaveAll();
		}

		Refresh();
	}
}
