/*
 * One reward tier: what is given, how much, and the threshold needed to earn it. It can copy
 * itself, label itself and pay itself out to the player's state.
 */
using System;
using UnityEngine;

[System.Serializable]
public class RewardItem
{
	[SerializeField] public int rewardValue;
	[SerializeField] public RewardType rewardType;
	[SerializeField] public int valueNeeded; // player needs this much of some metric before earning the reward

	public RewardItem Clone()
	{
		RewardItem ri = new RewardItem();
		ri.rewardValue = rewardValue;
		ri.rewardType = rewardType;
		ri.valueNeeded = valueNeeded;
		return ri;
	}

	public string GetRewardText()
	{
		// Types not listed here give an empty label.
		if ( rewardType == RewardType.InstantCherry )
		{
			return "Gems!";
		}
		else if ( rewardType == RewardType.InstantCoins )
		{
			return "Coins!";
		}
		else if ( rewardType == RewardType.DailyCherries )
		{
			return "Daily Gems!";
		}
		else if ( rewardType == RewardType.ShopItem )
		{
			return "Shop Item!";
		}

		return string.Empty;
	}

	/// <summary>
	/// Only the branch for rewardType runs. Daily gems raise the bonus total without an analytics
	/// event; the other types log a currency gain with the source reward_item.
	/// </summary>
	public void AwardValues()
	{
		if ( rewardType == RewardType.DailyCherries )
		{
			GameVars.bingo.bonusDailyGems += rewardValue;
		}

		if ( rewardType == RewardType.InstantCherry )
		{
			GameVars.bingo.AddGems( rewardValue );
			TNAnalytics.GainCurrency( TNAnalyticsCurrency.Gems, "reward_item", rewardValue );
		}

		if ( rewardType == RewardType.InstantCoins )
		{
			GameVars.AddCash( rewardValue );
			TNAnalytics.GainCurrency( TNAnalyticsCurrency.Coins, "reward_item", rewardValue );
		}

		if ( rewardType == RewardType.ShopItem )
		{
			// For shop items rewardValue is the shop item ID: the item is marked owned and made
			// the only selected item in its category.
			GameVars.bingo.SetOwnedShopItem( rewardValue, true );
			GameVars.bingo.SetOnlySelectedShopItemInCategory( rewardValue );
			TNAnalytics.GainCurrency( TNAnalyticsCurrency.Item, "reward_item", rewardValue );
		}
	}

	public override string ToString()
	{
		return rewardType.ToString() + "  " + rewardValue.ToString() + "   :   " + valueNeeded.ToString();
	}
}
