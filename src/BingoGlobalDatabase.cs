/*
 * Holds the bingo tuning values, board sprites, tints, caller audio, ranks and feedback words as
 * one serialized settings object grouped for the inspector. It also offers small lookups over
 * those arrays. The rank lookups expect rankList and rankCashList to be the same length with
 * thresholds ascending, which the inspector help check warns about.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UsefulTypes;
using GameDataEditor;
using AdvancedInspector;

[Serializable]
public class BingoGlobalDatabase
{
	[SerializeField] [Group("GameplaySettings")] public int 		seconds_lost_foul;
	[SerializeField] [Group("GameplaySettings")] public int 		TokensPerTokenBall;
	[SerializeField] [Group("GameplaySettings")] public int 		TokenBallsPerCard;
	[SerializeField] [Group("GameplaySettings")] public int 		BadBallsPerLevel;
	[SerializeField] [Group("GameplaySettings")] public float 		AutoPlayMinTime1;
	[SerializeField] [Group("GameplaySettings")] public float 		AutoPlayMaxTime1;
	[SerializeField] [Group("GameplaySettings")] public float 		AutoPlayMinTime2;
	[SerializeField] [Group("GameplaySettings")] public float 		AutoPlayMaxTime2;
	[SerializeField] [Group("GameplaySettings")] public float 		AutoPlayMinTime3;
	[SerializeField] [Group("GameplaySettings")] public float 		AutoPlayMaxTime3;
	[SerializeField] [Group("GameplaySettings")] public float 		AutoPlayMinTime4;
	[SerializeField] [Group("GameplaySettings")] public float 		AutoPlayMaxTime4;
	[SerializeField] [Group("GameplaySettings")] public float 		AutoPlayerMistake;
	[SerializeField] [Group("GameplaySettings")] public int 		CoinsPerCorrectBallPerCard;
	[SerializeField] [Group("GameplaySettings")] public int 		MaxBallsRemoved1;
	[SerializeField] [Group("GameplaySettings")] public int 		MaxBallsRemoved2;
	[SerializeField] [Group("GameplaySettings")] public int 		MaxBallsRemoved3;
	[SerializeField] [Group("GameplaySettings")] public int 		MaxBallsRemoved4;
	[SerializeField] [Group("GameplaySettings")] public int 		SpinAppearsAtXpLevel;
	[SerializeField] [Group("GameplaySettings")] public int 		UndergroundFreeCoins;
	[SerializeField] [Group("GameplaySettings")] public int 		UndergroundFreeGems;
	[SerializeField] [Group("GameplaySettings")] public int 		RoundsBetweenAds;
	[SerializeField] [Group("GameplaySettings")] public int 		xp_per_daub;
	[SerializeField] [Group("GameplaySettings")] public float 		levelTime1;
	[SerializeField] [Group("GameplaySettings")] public float 		levelTime2;
	[SerializeField] [Group("GameplaySettings")] public float 		levelTime3;
	[SerializeField] [Group("GameplaySettings")] public float 		levelTime4;
	[SerializeField] [Group("GameplaySettings")] public float 		holeClosedTime;
	[SerializeField] [Group("GameplaySettings")] public int 		numStickersPerCard;
	[SerializeField] [Group("GameplaySettings")] public int         baseDailyGems;

	[SerializeField] [Group("WheelOfFortune")] public List<JsonImport_WheelOfFortuneValueItem> wheelOfFortuneValues;

	[SerializeField] [Group("Board")] public Sprite 		ballBadSprite;
	[SerializeField] [Group("Board")] public Sprite 		ballGalleryDaubSprite;
	[SerializeField] [Group("Board")] public Sprite 		ballBonusSprite;
	[SerializeField] [Group("Board")] public Sprite[] 		ballTextSprites;
	[SerializeField] [Group("Board")] public Sprite[] 		ballBackgroundSprites;
	[SerializeField] [Group("Board")] public Sprite 		ballPlainBackgroundSprite;
	[SerializeField] [Group("Board")] public Sprite 		ballBackgroundBonusSprite;
	[SerializeField] [Group("Board")] public Sprite[] 		ballBackgroundPowerupSprites;
	[SerializeField] [Group("Board")] public Sprite 		ballBackgroundDefaultSprite;
	[SerializeField] [Group("Board")] public Sprite[] 		cardBackgroundSprites;
	[SerializeField] [Group("Board")] [Collection(6)] public Color[]	multiplierTints;
	[SerializeField] [Group("Board")] [Collection(10)] public Color[]	numberBallBackTints;


	[SerializeField] [Group("MegaBingo")] public Texture[] 	patternTextures;
	[SerializeField] [Group("MegaBingo")] public Sprite[] 	gradientSprites;

	[SerializeField] [Group("SFX")] public List<AudioClip> numbersA;
	[SerializeField] [Group("SFX")] public List<AudioClip> numbersB;
	[SerializeField] [Group("SFX")] public List<AudioClip> numbersC;
	[SerializeField] [Group("SFX")] public CallerSFX[]	   callersSFX;
	
	[SerializeField] [Help("RankHelp")] public string[] 	rankList;
	[SerializeField] public int[] 		rankCashList;

	[SerializeField] public Sprite[]	rewardSpritesUI;

	[SerializeField] [Group("Words")] public string[] goodWords;
	[SerializeField] [Group("Words")] public string[] badWords;

	/// <summary>
	/// The enum's integer value is used directly as the array index. rewardSpritesUI must therefore
	/// follow the RewardType order and cover every value.
	/// </summary>
	public Sprite GetRewardUISprite(RewardType rt)
	{
		int index = (int) rt;
		return rewardSpritesUI[index];
	}

	public CallerSFX GetCallerSFX(int voiceIndex)
	{
		return callersSFX[voiceIndex];
	}

	/// <summary>
	/// Any out-of-range index, including a negative one, returns the first sprite. An empty array
	/// still throws.
	/// </summary>
	public Sprite GetBallTextSprite(int index)
	{
		if(index < 0 || index >= ballTextSprites.Length)
		{
			return ballTextSprites[0];
		}
		return ballTextSprites[index];
	}

	/// <summary>
	/// Named by the Help attribute on rankList. It returns a warning when the two rank arrays
	/// differ in size and null when they match.
	/// </summary>
	HelpItem RankHelp()
	{
		if(rankList.Length != rankCashList.Length) 
		{
			return new HelpItem(HelpType.Warning, "Rank List and Rank Cash List need to be the same size", HelpPosition.Before);
		}
		return null;
	}
	
	/// <summary>
	/// Picks a random entry and translates it into GameVars.currentLanguage through the
	/// localization database.
	/// </summary>
	public string GetGoodWord()
	{
        string s = goodWords[TNRandom.RandBetweenInt(0, goodWords.Length - 1)];
        return LocalizationDatabase.GetAsset().TranslateString(s, GameVars.currentLanguage);
    }
	
	public string GetBadWord()
	{
        string s = badWords[TNRandom.RandBetweenInt(0, badWords.Length - 1)];
		return LocalizationDatabase.GetAsset().TranslateString(s, GameVars.currentLanguage);
    }

	/// <summary>
	/// Scans from the highest rank down and returns the first rank whose threshold is strictly
	/// below amount. With thresholds [0, 100, 500], 250 returns rank 1 (100), 100 returns rank 0,
	/// and 0 matches none and returns (0, "undefined"). The loop runs over rankList but indexes
	/// rankCashList too.
	/// </summary>
	public IntAndString GetCurrentRank(int amount)
	{
		for(int i_rank = rankList.Length - 1; i_rank >= 0; i_rank--)
		{
			if(amount > rankCashList[i_rank])
			{
				return new IntAndString(rankCashList[i_rank], rankList[i_rank]);
			}
		}
		return new IntAndString(0, "undefined");
	}

	/// <summary>
	/// Uses the same search but returns the entry one above the match. With thresholds [0, 100,
	/// 500], 250 gives (500, rank 2). Any amount above 500 matches the top entry and gives (-1,
	/// "undefined"). No match gives (0, "undefined").
	/// </summary>
	public IntAndString GetNextRank(int amount)
	{
		for(int i_rank = rankList.Length - 1; i_rank >= 0; i_rank--)
		{
			if(amount > rankCashList[i_rank])
			{
				if(i_rank == rankCashList.Length - 1)
				{
					return new IntAndString(-1, "undefined");
				}
				return new IntAndString(rankCashList[i_rank + 1], rankList[i_rank + 1]);
			}
		}
		return new IntAndString(0, "undefined");
	}
}
