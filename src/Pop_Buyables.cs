using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shop's item list, with lookups by save index and category and the player's selected
/// item per category.
/// </summary>
public class Pop_Buyables : ScriptableObject
{
	[SerializeField] public List<Pop_BuyableDef> items = new List<Pop_BuyableDef>();

	/// <summary>
	/// The item saved at this index, or null.
	/// </summary>
	public Pop_BuyableDef GetDef(int index)
	{
		foreach (Pop_BuyableDef def in items)
		{
			if (def.index == index)
			{
				return def;
			}
		}
		return null;
	}

	/// <summary>
	/// The items of one category, in list order.
	/// </summary>
	public List<Pop_BuyableDef> GetAll(Pop_BuyableDef.Category category)
	{
		List<Pop_BuyableDef> list = new List<Pop_BuyableDef>();
		foreach (Pop_BuyableDef def in items)
		{
			if (def.category == category)
			{
				list.Add(def);
			}
		}
		return list;
	}

	/// <summary>
	/// How many items the player could buy now: not owned, not a reward-only item, unlocked by
	/// XP level and affordable.
	/// </summary>
	public int GetNumUnboughtBuyables()
	{
		int xpLevel = GameVars.bingo.GetXPLevel();
		int cash = GameVars.GetCash();
		int num = 0;
		foreach (Pop_BuyableDef def in items)
		{
			if (!def.isReward && !GameVars.bingo.GetOwnedShopItem(def.index) && xpLevel >= def.requiredXPLevel && cash >= def.price)
			{
				num++;
			}
		}
		return num;
	}

	public Pop_BuyableDef GetSelectedDaub()
	{
		return GetSelected(Pop_BuyableDef.Category.Dauber);
	}

	public Pop_BuyableDef GetSelectedCardSkin()
	{
		return GetSelected(Pop_BuyableDef.Category.CardSkin);
	}

	public Pop_BuyableDef GetSelectedCaller()
	{
		return GetSelected(Pop_BuyableDef.Category.Caller);
	}

	/// <summary>
	/// The selected item of a category; the category's first item when none is selected.
	/// </summary>
	Pop_BuyableDef GetSelected(Pop_BuyableDef.Category category)
	{
		List<Pop_BuyableDef> list = GetAll(category);
		foreach (Pop_BuyableDef def in list)
		{
			if (GameVars.bingo.GetSelectedShopItem(def.index))
			{
				return def;
			}
		}
		return list.Count > 0 ? list[0] : null;
	}
}
