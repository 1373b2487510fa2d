using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// In-app purchases through the store. The handler hears (success, "iap") and grants; a pack
/// bought with no handler (the coins and gems overlays) is granted here, with the XP level bonus
/// that the overlay shows. The store here answers unpaid, so purchases fail and nothing is granted.
/// </summary>
public class IAP
{
	static IAP inst;

	public static bool purchasingInitialized;

	public static IAP Inst()
	{
		if (inst == null)
		{
			inst = new IAP();
		}
		return inst;
	}

	public void InitializePurchasing()
	{
		if (!SKUHelper.CanUseIAP())
		{
			return;
		}
		purchasingInitialized = true;
	}

	/// <summary>No store catalogue answers here, so there is no price to show.</summary>
	public static string GetPriceString(string productId)
	{
		return "-";
	}

	public void BuyProductID(string productId, ISuccessOrFailHandler handler)
	{
		bool paid = SKUHelper.CanUseIAP() && StoreStandIn.Purchase(productId);
		Debug.Log("IAP: purchase of " + productId + (paid ? " paid" : " failed (not paid)"));

		if (handler != null)
		{
			handler.SuccessOrFailCallback(paid, "iap");
			return;
		}
		if (paid)
		{
			Grant(productId);
		}
	}

	public void RestorePurchases()
	{
		foreach (string productId in StoreStandIn.RestorePurchases())
		{
			Grant(productId);
		}
		Debug.Log("IAP: purchases restored");
	}

	static void Grant(string productId)
	{
		JsonImport_IAP data = GameVars.GetIAPDataById(productId);
		if (data == null)
		{
			Debug.LogWarning("IAP: unknown product " + productId);
			return;
		}
		GameVars.BuyCash(GameVars.bingo.GetGemOrCashBonusAmount(data.Coins));
		GameVars.bingo.BuyGems(GameVars.bingo.GetGemOrCashBonusAmount(data.Gems));
		SaveData.SaveAll();
	}
}
