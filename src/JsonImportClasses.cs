/*
 * Defines serializable row classes whose public fields mirror columns of imported data, each
 * paired with a FillCorrespondingData method that copies a row into a game database object. Every
 * reward row follows one pattern: the RewardType text goes through
 * JsonImportClasses.RewardTypeFromSpreadsheetString, RewardValue is copied, and one row-specific
 * count (points, stars, tokens, size or unique count) becomes the RewardItem's valueNeeded
 * threshold. Rows that name images resolve them through TNUtils.FindSprite under a fixed
 * directory. Sticker reward rows can also place themselves into a growable list of RewardGroups. A
 * few classes copy into another instance of their own type instead of into a game object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//--------------------------------------------------------------------
[Serializable]
public class JsonImport_CreatureRewardItem 
{
	/// <summary>
	/// Points is copied into valueNeeded, the amount LevelAndValue compares the accumulated value
	/// against before it moves past this reward.
	/// </summary>
	public int Points;
	public string RewardType;
	public int RewardValue;
	
	//----------------------------------------------------------------
	public JsonImport_CreatureRewardItem() 
	{
	}
	
	//----------------------------------------------------------------
	public void FillCorrespondingData( RewardItem ri)
	{
		// RewardType arrives as spreadsheet text and must be converted to the game's reward type;
		// the conversion is shared by every reward row, so all of them accept the same spellings.
		ri.rewardType = JsonImportClasses.RewardTypeFromSpreadsheetString( RewardType);
		ri.rewardValue = RewardValue;
		ri.valueNeeded = Points;		
	}
}

//--------------------------------------------------------------------
[Serializable]
public class JsonImport_MegaRewardItem  
{
	/// <summary>
	/// The Mega reward row has the same columns and the same mapping as the creature reward row
	/// above, with Points becoming valueNeeded.
	/// </summary>
	public int Points;
	public string RewardType;
	public int RewardValue;
	
	//----------------------------------------------------------------
	public JsonImport_MegaRewardItem() 
	{
	}
	
	//----------------------------------------------------------------
	public void FillCorrespondingData( RewardItem ri)
	{
		ri.rewardType = JsonImportClasses.RewardTypeFromSpreadsheetString( RewardType);
		ri.rewardValue = RewardValue;
		ri.valueNeeded = Points;		
	}
}

[Serializable]
public class JsonImport_StickersItem 
{
	public int GroupIndex;
	public int Type;
	public string Name;
	public int Points;

	public string SpriteName;
	public string LevelOverSpriteName;

	//----------------------------------------------------------------
	public JsonImport_StickersItem() 
	{
	}

	//----------------------------------------------------------------
	public void FillCorrespondingData( StickersDatabaseItem stickerItem)
	{
		// Only the group, points, name and the two sprites are written to the database item.
		stickerItem.groupIndex = GroupIndex;
		stickerItem.value = Points;



		stickerItem.name = Name;

		// Both sprites are looked up in the same directory, so SpriteName and LevelOverSpriteName
		// must both name images stored there.
		string spriteDir = "/_GameAssets/_BingoPop/Textures/stickers/";
		stickerItem.iconSprite = TNUtils.FindSprite( spriteDir, SpriteName);
		stickerItem.levelOverSprite = TNUtils.FindSprite( spriteDir, LevelOverSpriteName);
	}
}


[Serializable]
public class JsonImport_StickersRewardItem 
{
	public int GroupIndex;
	public int	Points;
	public string RewardType;
	public int	RewardValue;

	//----------------------------------------------------------------
	public JsonImport_StickersRewardItem() 
	{
	}

	//----------------------------------------------------------------
	public void FillCorrespondingData( List<RewardGroup> groups)
	{
		// Pads the list with fresh, reset groups until GroupIndex is a valid index, so rows need
		// not arrive in group order. Example: an empty list and GroupIndex 2 adds three groups,
		// and the row lands in the third. A negative GroupIndex skips the loop, and the indexer
		// below then throws.
		while( groups.Count <= GroupIndex)
		{
			RewardGroup rg = new RewardGroup();
			rg.Reset("Stickers Reward Item");
			groups.Add(rg);
		}
		
		// The row is first turned into a standalone RewardItem by the overload below, then given
		// to the target group through AddRewardItemClone.
		RewardItem ri = new RewardItem();
		FillCorrespondingData( ri);
		groups[GroupIndex].AddRewardItemClone(ri);
	}

	//----------------------------------------------------------------
	public void FillCorrespondingData( RewardItem ri)
	{
		ri.rewardType = JsonImportClasses.RewardTypeFromSpreadsheetString( RewardType);
		ri.rewardValue = RewardValue;
		ri.valueNeeded = Points;		
	}
}

//--------------------------------------------------------------------
[Serializable]
public class JsonImport_WheelOfFortuneRewardItem 
{
	/// <summary>
	/// For wheel rewards the Stars column, not a points column, becomes valueNeeded.
	/// </summary>
	public int Stars;
	public string RewardType;
	public int RewardValue;
	
	//----------------------------------------------------------------
	public JsonImport_WheelOfFortuneRewardItem() 
	{
	}
	
	//----------------------------------------------------------------
	public void FillCorrespondingData( RewardItem ri)
	{
		ri.rewardType = JsonImportClasses.RewardTypeFromSpreadsheetString( RewardType);
		ri.rewardValue = RewardValue;
		ri.valueNeeded = Stars;		
	}
}

//--------------------------------------------------------------------
[Serializable]
public class JsonImport_SlotsRewardItem 
{
	public int Period;
	public int Tokens;
	public string RewardType;
	public int RewardValue;
	
	//----------------------------------------------------------------
	public JsonImport_SlotsRewardItem() 
	{
	}
	
	//----------------------------------------------------------------
	public void FillCorrespondingData( RewardItem ri)
	{
		ri.rewardType = JsonImportClasses.RewardTypeFromSpreadsheetString( RewardType);
		ri.rewardValue = RewardValue;
		// Tokens becomes the threshold here; Period has no part in the mapping.
		ri.valueNeeded = Tokens;		
	}
}

//--------------------------------------------------------------------
[Serializable]
public class JsonImport_SlotsDataItem 
{
	public string FruitName;
	public int Index;
	public int ReelAmt1;
	public int ReelAmt2;
	public int ReelAmt3;
	public int Payout;
	public int Type;
	public string PayPerItem;
	
	//----------------------------------------------------------------
	public JsonImport_SlotsDataItem() 
	{
	}
	
	//----------------------------------------------------------------
	public void FillCorrespondingData( SlotMachinePayout ri)
	{
		// PayPerItem is text and is turned into a bool by the shared spreadsheet-string helper.
		ri.payPerItem = JsonImportClasses.BoolFromSpreadsheetString( PayPerItem);
		// A new list replaces any existing indices, and the single Index is added three times. For
		// example, Index 4 gives [4, 4, 4], so each payout row describes three matching fruits.
		ri.fruitIndices = new List<int>();
		ri.fruitIndices.Add( Index);
		ri.fruitIndices.Add( Index);
		ri.fruitIndices.Add( Index);
		
		ri.amt = Payout;
		ri.type = Type;
	}
}

//--------------------------------------------------------------------
[Serializable]
public class JsonImport_SlotReelItem
{
	public int ReelAmt1;
	public int ReelAmt2;
	public int ReelAmt3;
	
	//----------------------------------------------------------------
	public JsonImport_SlotReelItem() 
	{
	}
	
	//----------------------------------------------------------------
	public int GetAmt()
	{
		// The result depends only on ReelAmt1; ReelAmt2 and ReelAmt3 do not affect it.
		return ReelAmt1;
	}
}

//--------------------------------------------------------------------
[Serializable]
public class JsonImport_WheelOfFortuneValueItem 
{
	public int		SpinCost;
	public int		StarAward;
	public int		GemAward;
	public int		CoinAward;
	public int		XpLevel;
	
	//----------------------------------------------------------------
	public JsonImport_WheelOfFortuneValueItem() 
	{
	}
	
	//----------------------------------------------------------------
	public void FillCorrespondingData( JsonImport_WheelOfFortuneValueItem other)
	{
		// Copies the five values into another instance, which must not be null. The fields are all
		// ints, so the target does not change if this row is edited later.
		other.SpinCost	= SpinCost;		
		other.StarAward	= StarAward;
		other.GemAward	= GemAward;		
		other.CoinAward	= CoinAward;	
		other.XpLevel	= XpLevel;	
	}
}


//--------------------------------------------------------------------
[Serializable]
public class JsonImport_TreasureItem 
{
	public int Index;
	public string Name;
	public int GemReward;
	public int CoinReward;
	public string SpriteName;
	
	//----------------------------------------------------------------
	public JsonImport_TreasureItem() 
	{
	}

	//----------------------------------------------------------------
	public void FillCorrespondingData( TreasureDatabaseItem treasureItem)
	{
		treasureItem.name	= Name;
		treasureItem.gems	= GemReward;
		treasureItem.coins	= CoinReward;
		
		// Treasure sprites are resolved from their own directory, separate from the sticker
		// images.
		string spriteDir = "/_GameAssets/Treasure/TreasureGraphics/";
		treasureItem.sprite = TNUtils.FindSprite( spriteDir, SpriteName);
	}	
}

//--------------------------------------------------------------------
[Serializable]
public class JsonImport_PictureRewardInfo
{
	public int		LevelIndex;
	public int		PictureId;
	public string	PictureName;
	public int		Size;
	public string	RewardType;
	public int		RewardValue;
	public string	FileName;
	
	//----------------------------------------------------------------
	public JsonImport_PictureRewardInfo() 
	{
	}

	//----------------------------------------------------------------
	public void FillCorrespondingData( RewardItem ri)
	{
		ri.rewardType = JsonImportClasses.RewardTypeFromSpreadsheetString( RewardType);
		ri.rewardValue = RewardValue;
		// A picture's Size becomes the threshold needed to earn its reward.
		ri.valueNeeded = Size;		
	}
}

//--------------------------------------------------------------------
[Serializable]
public class JsonImport_TreasureRewardInfo
{
	public int		NumUniques;
	public string	RewardType;
	public int		RewardValue;
	
	//----------------------------------------------------------------
	public JsonImport_TreasureRewardInfo() 
	{
	}

	//----------------------------------------------------------------
	public void FillCorrespondingData( RewardItem ri)
	{
		ri.rewardType = JsonImportClasses.RewardTypeFromSpreadsheetString( RewardType);
		ri.rewardValue = RewardValue;
		// The number of unique treasures becomes valueNeeded for this reward.
		ri.valueNeeded = NumUniques;		
	}
}

//--------------------------------------------------------------------
[Serializable]
public class JsonImport_IAP 
{
	public string	Id;
	public int		Coins;
	public int		Gems;
	public string	Type;
	
	//----------------------------------------------------------------
	public JsonImport_IAP() 
	{
	}
	
	//----------------------------------------------------------------
	public void FillCorrespondingData( JsonImport_IAP ri)
	{
		// Copies field by field into an existing instance, so the caller keeps its own object
		// rather than sharing this one.
		ri.Id		= Id;
		ri.Coins	= Coins;
		ri.Gems		= Gems;
		ri.Type     = Type;
	}

	//-----------------------------------------------------------
	public override string ToString()
	{
		// Builds a short debug label. Example: Id "pack", Gems 5, Coins 100 gives "pack   g:5
		// c:100"; Type is left out.
		return Id + "   g:" + Gems.ToString() + "   c:" + Coins.ToString();
	}
}

//--------------------------------------------------------------------
[Serializable]
public class JsonImport_Globals 
{
	public float	LevelTime1;
	public float	LevelTime2;
	public float	LevelTime3;
	public float	LevelTime4;
	
	public float	ClosedHoleTime;
	public int		InitialDailyGems;
	public int		XpPerDaub;
	public int		NumStickersPerCard;
	public int		PenaltyTime;
	public int		TokenBallsPerCard;
	public int		TokensPerTokenBall;

	public int		BadBallsPerLevel;
	public float	AutoPlayMinTime1;
	public float	AutoPlayMaxTime1;
	public float	AutoPlayMinTime2;
	public float	AutoPlayMaxTime2;
	public float	AutoPlayMinTime3;
	public float	AutoPlayMaxTime3;
	public float	AutoPlayMinTime4;
	public float	AutoPlayMaxTime4;
	public float	AutoPlayerMistake;
	public int		CoinsPerCorrectBallPerCard;
	public int		RoundsBetweenAds;
	
	public int		MaxBallsRemoved1;
	public int		MaxBallsRemoved2;
	public int		MaxBallsRemoved3;
	public int		MaxBallsRemoved4;

	public int 		UndergroundFreeCoins;
	public int 		UndergroundFreeGems;
	
	public int		SpinAppearsAtXpLevel;
	
	//----------------------------------------------------------------
	public JsonImport_Globals() 
	{
	}

	//----------------------------------------------------------------
	public void FillCorrespondingData( GlobalDatabase db, BingoGlobalDatabase bdb)
	{
		// The mapping is by explicit assignment, not by name. For example, InitialDailyGems feeds
		// baseDailyGems and PenaltyTime feeds seconds_lost_foul, so a renamed column needs a
		// matching change here.
		bdb.RoundsBetweenAds	= RoundsBetweenAds;
		bdb.levelTime1			= LevelTime1;
		bdb.levelTime2			= LevelTime2;
		bdb.levelTime3			= LevelTime3;
		bdb.levelTime4			= LevelTime4;
		bdb.holeClosedTime		= ClosedHoleTime;
		bdb.xp_per_daub			= XpPerDaub;
		bdb.numStickersPerCard	= NumStickersPerCard;
		bdb.baseDailyGems		= InitialDailyGems;
		bdb.seconds_lost_foul	= PenaltyTime;
		bdb.TokenBallsPerCard	= TokenBallsPerCard;
		bdb.TokensPerTokenBall	= TokensPerTokenBall;

		bdb.BadBallsPerLevel	= BadBallsPerLevel;
		bdb.AutoPlayMinTime1	= AutoPlayMinTime1;
		bdb.AutoPlayMaxTime1	= AutoPlayMaxTime1;
		bdb.AutoPlayMinTime2	= AutoPlayMinTime2;
		bdb.AutoPlayMaxTime2	= AutoPlayMaxTime2;
		bdb.AutoPlayMinTime3	= AutoPlayMinTime3;
		bdb.AutoPlayMaxTime3	= AutoPlayMaxTime3;
		bdb.AutoPlayMinTime4	= AutoPlayMinTime4;
		bdb.AutoPlayMaxTime4	= AutoPlayMaxTime4;
		bdb.AutoPlayerMistake	= AutoPlayerMistake;
		bdb.CoinsPerCorrectBallPerCard = CoinsPerCorrectBallPerCard;
		
		bdb.MaxBallsRemoved1 = MaxBallsRemoved1;
		bdb.MaxBallsRemoved2 = MaxBallsRemoved2;
		bdb.MaxBallsRemoved3 = MaxBallsRemoved3;
		bdb.MaxBallsRemoved4 = MaxBallsRemoved4;
		bdb.UndergroundFreeCoins = UndergroundFreeCoins;
		bdb.UndergroundFreeGems  = UndergroundFreeGems;
		
		
		bdb.SpinAppearsAtXpLevel = SpinAppearsAtXpLevel;
	}	

}


//--------------------------------------------------------------------
[Serializable]
public class JsonImport_PowerupValues 
{
	/// <summary>
	/// This row has no copy method; its fields carry a type, a cost and three ratio columns as
	/// plain data.
	/// </summary>
	public string Type;
	public int Cost;
	public int NormalRatio;
	public int UnusualRatio;
	public int RareRatio;
	
	//----------------------------------------------------------------
	public JsonImport_PowerupValues() 
	{
	}	
}

//--------------------------------------------------------------------
[Serializable]
public class JsonImport_PowerupData 
{
	public string Id;
	public string Type;
	public string Scarcity;
	public int Value;
	public int Active;
	public string DisplayName;

	//----------------------------------------------------------------
	public JsonImport_PowerupData() 
	{
	}

	//----------------------------------------------------------------
	public void FillCorrespondingData( PowerupDatabaseItem item)
	{
		// Scarcity arrives as text and is mapped through the shared spreadsheet-string helper.
		item.scarcity = JsonImportClasses.ScarcityFromSpreadsheetString( Scarcity);
		item.value = Value;
		// Any nonzero Active value counts as active, including negative numbers; for example, 2
		// gives true and 0 gives false.
		item.isActive = ( Active == 0 ? false : true);
		item.displayName = DisplayName;
	}	
}
