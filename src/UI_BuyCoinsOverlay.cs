/*
 * Coin shop overlay. It fills a selection group of purchase slots from IAP table entries named
 * coins_1, coins_2 and so on, shows the player's XP bonus, and offers a rewarded video for a fixed
 * coin amount. DoInit runs on every screen init, and on overlay init only the first time. It reads
 * the bonus fields before building the slots, because UpdateItems uses bonusPercent to decide
 * whether the original amount is shown. A slot press hands its product id to the IAP singleton. A
 * finished video comes back through SuccessOrFailCallback, which grants coins, shows the bought
 * panel and saves.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using AdvancedInspector;

public class UI_BuyCoinsOverlay : UI_BuyOverlayBase, ISuccessOrFailHandler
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
	/// Linear search of the global IAP list by exact Id; returns the first match, or null when none
	/// matches, so a caller that reads fields from the result needs that entry to exist.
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
		// Only the first overlay open builds the screen; InitScreen skips this flag and rebuilds
		// every time.
		if (overlayHasBeenInitialised)
			return;

		DoInit();

		overlayHasBeenInitialised = true;
	}

	int GetVideoResult()
    {
		JsonImport_IAP videoData = GetIAPDataById("coins_video");
		int amt = videoData.Coins;
		return amt;
	}

	public override void InitScreen()
	{
		DoInit();
	}

	void DoInit()
    {
		// On this SKU the overlay closes itself at once and nothing below runs.
		if (SKUHelper.isAmazonUnderground())
		{
			PopOverlayPressed(null);
			return;
		}


		InitBoughtOverlay();

		// The bonus fields must be filled before InitBonusBox and Refresh, since both read them.
		GetBonusInfo();
		InitBonusBox();

		watchVideoText.text = "Watch a video for " + GetVideoResult().ToString();
		UIHelper.AddButton(watchVideoButton, WatchVideoPressed);
		// The button is hidden when no reward ad is available now; WatchVideoPressed checks again
		// at press time.
		if(!AdMediator.CanShowRewardAd())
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

			// Slot i is bound to entry coins_(i+1), so slot 0 uses coins_1; each slot needs a
			// matching entry, or the read of Coins below fails on null.
			string name = "coins_" + (i + 1).ToString();
			var iapItem = GetIAPDataById(name);
			item.iapItem = iapItem;

			int originalAmount = item.iapItem.Coins;
			// amount is the original coin count after the player's bonus is applied by the bingo
			// state; rewardAmt keeps it on the slot.
			int amount =  GameVars.bingo.GetGemOrCashBonusAmount(originalAmount);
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
		if(!AdMediator.CanShowRewardAd())
        {
			return;
        }

		AdMediator.ShowRewardAd(this);
    }

    public void SuccessOrFailCallback(bool success, string info)
    {
		if(success == true)
        {
			// Both calls read the coins_video entry; a gems argument of 0 sends the bought panel
			// down its coins-only branch.
			StartBoughtOverlay(GetVideoResult(), 0);
			GameVars.BuyCash(GetVideoResult());
			SaveData.SaveAll();
		}

		Refresh();
    }
}
