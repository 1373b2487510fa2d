/*
 * Keeps the saved player state for the bingo game: level locks, puzzle-piece and sticker progress,
 * shop ownership, the gem balance, XP, task timers and a gem-mine schedule that pays out gems over
 * each day. Most getters work out their values when called, from the shared GlobalDatabase asset
 * and from GetDateTimeNow, which is the local clock shifted by the static day, hour, minute and
 * second offsets. InitForGame puts every field back to a new-game state. Save and Load write and
 * read one named SaveData chunk, where each value is keyed by its name plus an array index. Lazy
 * getters replace null LevelAndValue fields and unset dates, so callers still get usable values
 * after an old or partial load.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

#pragma warning disable 168

/// <summary>
/// Serializable applies to the public and [SerializeField] fields; Save and Load below persist
/// their own explicit list of values through SaveData.
/// </summary>
[System.Serializable]
public class GameVars_Bingo
{
	public int numCreatureCollectionItemsCollected;
	public int numMegaTokensCollected;
	/// <summary>
	/// Chooses which level table GetCurrentLevelInfo reads: the mega-bingo table indexed by
	/// zoneIndex_megaBingo, or the normal one indexed by zoneIndex.
	/// </summary>
	public bool isPlayingMegaBingo;
	public int currentNewsfeedItemTest;
	/// <summary>
	/// Set back to 0 whenever AddNewsFeedItem has to recreate a null feedQueue.
	/// </summary>
	public int currentNewsfeedItem;

	/// <summary>
	/// Written as the first value of the save chunk.
	/// </summary>
	const int saveChunkVersion = 2;

	/// <summary>
	/// Sets the length of the per-level arrays below: levelsLocked, levelAmountRevealed,
	/// levelNumPuzzlePieces, levelNewPiecesToReveal and xpLevelUpTimes.
	/// </summary>
	public const int numLevels = 100;
	const int numDifficultyLevels = 4;
	public const int numEffects = 5;
	public const int maxShopItems = 1000;
	public const int numPuzzlePiecesPerImage = 30;
	public const int maxPuzzlePieceImages = 3;
	public const int numStickerTypes = 30;
	public const int maxCurrentTasks = 100;
	public const int maxStats = 100;

	/// <summary>
	/// One cost per effect, so the array holds numEffects (5) entries.
	/// </summary>
	public int[] effectUnlockCosts = new int[] { 0, 100, 200, 300, 400 };

	/// <summary>
	/// A day count in the same units as GetUTCDayIndex; IsDailyBingoNumberAvailable compares the
	/// current day against it.
	/// </summary>
	public int dailyBingoNumberLastDay;

	public int numEggsCollected;
	public int eggRandomSeed;

	public GameVars_Treasure treasure = new GameVars_Treasure();

	public int totalScore;
	public int numNewPicturesInGallery;

	public bool[] levelsLocked = new bool[numLevels];
	public int[] levelAmountRevealed = new int[numLevels];
	public LevelAndValue[] levelNumPuzzlePieces = new LevelAndValue[numLevels];	// number of puzzle pieces collected per image (only uses 'level' for this var)
	public int[] levelNewPiecesToReveal = new int[numLevels];	// amount of new pieces revealed at beginning
	public int[] stickersCollected = new int[numStickerTypes];
	public int[] dailyTaskLevels = new int[maxCurrentTasks];	// how many of the available daily tasks does the player have
	public int[] weeklyTaskLevels = new int[maxCurrentTasks];	// how many of the available weekly tasks does the player have
	public int[] statsLevels = new int[maxStats];	// how many of the stats we track does the player have
	/// <summary>
	/// DateTime.ToBinary values indexed by XP level minus one, written by AddXpLevelUpTime.
	/// </summary>
	public long[] xpLevelUpTimes = new long[numLevels];

	/// <summary>
	/// -1 means no sticker group has been recorded yet; InitForGame sets it back to -1.
	/// </summary>
	public int previousStickerGroupIndex = -1;
	public float levelTimePlayed;

	public List<int> lottoNumbers;

	public bool hasShownIngameHelp;		// has user shown in-game help screens
	public bool hasShownLevelSelectHelp;

	public const string bonusLetters = "BONUS";
	
	public enum PowerupScarcity
	{
		Normal = 0,
		Unusual,
		Rare
	}

	public enum PowerupType
	{
		None = 0,
		ExtraTime,
		ExtraCoins,
		FreeNumbers,
		ExtraGems,
		ExtraXP,
		ColumnIndicator,
		BonusLine,
		BonusDaubs,
		HelpingHands
	}

	public SerializableIntArray eggBoxIndices = new SerializableIntArray();
	public SerializableBoolArray eggsOpened = new SerializableBoolArray();

	public PowerupType currentPowerup;
	public int currentPowerupValue;
	public PowerupDatabaseItem currentPowerupItem;

	/// <summary>
	/// Queued newsfeed items; AddNewsFeedItem keeps their key values unique.
	/// </summary>
	public List<NewsFeedItem> feedQueue = new List<NewsFeedItem>();

	/// <summary>
	/// Chunk name that Save and Load both use, so the two must stay the same.
	/// </summary>
	string saveChunkName = "GameVars_Bingo";

	/// <summary>
	/// Payout is the level's score for 1, 2 or 3 lines times its MaxBets; e.g. LineScore2 = 5 and
	/// MaxBets = 10 give 50. Any other numLines returns 0.
	/// </summary>
	public int GetWinAmount_MegaBingo(int levelIndex, int numLines)
	{
		LevelInfo li = GlobalDatabase.GetAsset().levelInfo_MegaBingo[levelIndex];
		int betAmount = li.MaxBets;
		int w = 0;

		if (numLines == 1)
			w = li.LineScore1 * betAmount;
		if (numLines == 2)
			w = li.LineScore2 * betAmount;
		if (numLines == 3)
			w = li.LineScore3 * betAmount;

		return w;
	}

	/// <summary>
	/// True only when the current UTC day count is strictly greater than the stored one. Once
	/// dailyBingoNumberLastDay is set to today, this stays false until the next UTC day. Reads
	/// through GameVars.bingo rather than this.
	/// </summary>
	public bool IsDailyBingoNumberAvailable()
	{
		int days = GameVars.bingo.GetUTCDayIndex();
		if (days > GameVars.bingo.dailyBingoNumberLastDay)
			return true;
		return false;
	}

	/// <summary>
	/// Whole days from DateTime(0) (1 January 0001) to the offset-adjusted UTC now, truncated
	/// toward zero, so the value goes up by one at each UTC midnight.
	/// </summary>
	public int GetUTCDayIndex()
	{
		DateTime dateTime = new DateTime(0);
		DateTime now = GetUTCDateTimeNow();
		TimeSpan ts = now - dateTime;
		return (int) ts.TotalDays;
	}

	/// <summary>
	/// Cost is the level's MaxBets times (numCardsIndex + 1); e.g. MaxBets 10 with numCardsIndex 2
	/// costs 30. numCardsIndex is read through GameVars.bingo.
	/// </summary>
	public int GetPlayCost_MegaBingo(int levelIndex)
	{
		LevelInfo li = GlobalDatabase.GetAsset().levelInfo_MegaBingo[levelIndex];
		int baseAmount = li.MaxBets;
		baseAmount *= GameVars.bingo.numCardsIndex + 1;
		return baseAmount;
	}

	/// <summary>
	/// Wraps the index onto the texture array, e.g. index 7 with 5 textures gives texture 2. C# %
	/// keeps the sign, so the index must be non-negative, and an empty array throws
	/// DivideByZeroException.
	/// </summary>
	public Texture GetPatternTexture(int index)
	{
		BingoGlobalDatabase bgd = GlobalDatabase.GetAsset().bingoGlobalDatabase;
		return bgd.patternTextures[index % bgd.patternTextures.Length];
	}

	/// <summary>
	/// Wraps the index the same way as GetPatternTexture, with the same non-negative and non-empty
	/// requirements.
	/// </summary>
	public Sprite GetGradientSprite(int index)
	{
		BingoGlobalDatabase bgd = GlobalDatabase.GetAsset().bingoGlobalDatabase;
		return bgd.gradientSprites[index % bgd.gradientSprites.Length];
	}

	[SerializeField]
	public LevelAndValue creatures_levelAndValue = new LevelAndValue();

	/// <summary>
	/// Replaces a null field with LevelAndValue.Zero() before returning it, so callers never get
	/// null.
	/// </summary>
	public LevelAndValue GetCreaturesLevelAndValue()
	{
		if (creatures_levelAndValue == null)
			creatures_levelAndValue = LevelAndValue.Zero();

		return creatures_levelAndValue;
	}

	[SerializeField]
	public LevelAndValue megaBingo_levelAndValue = new LevelAndValue();

	/// <summary>
	/// Replaces a null field with a new LevelAndValue before returning it; Save reads the value
	/// through this property.
	/// </summary>
	public LevelAndValue MegaBingo_levelAndValue
	{
		get 
		{ 
			if (megaBingo_levelAndValue == null)
				megaBingo_levelAndValue = new LevelAndValue();

			return megaBingo_levelAndValue;
		}
	}

	/// <summary>
	/// The remote-config value is read as a long and cast to int.
	/// </summary>
	public int GetMoreTimeNumber_Video()
	{
		int moreTime = (int) FirebaseHelper.GetRemoteConfigValue("extra_time_video").LongValue;
		return moreTime;
	}

	public int GetMoreTimeNumber_Purchase()
	{
		int moreTime = (int) FirebaseHelper.GetRemoteConfigValue("extra_time_purchase").LongValue;
		return moreTime;
	}

	/// <summary>
	/// Ignores n when an item with the same key is already queued. Otherwise it stores n.Clone(),
	/// not n itself. A null queue is first rebuilt empty and the current item reset to 0.
	/// </summary>
	public void AddNewsFeedItem(NewsFeedItem n)
	{
		if (feedQueue == null)
		{
			feedQueue = new List<NewsFeedItem>();
			currentNewsfeedItem = 0;
		}

		foreach (NewsFeedItem nn in feedQueue)
		{
			if (nn.key == n.key)
				return;
		}
			
		feedQueue.Add(n.Clone());
	}

	/// <summary>
	/// Puts the user name in front of the text and sanitizes the result. The text is always logged,
	/// but it is sent only when FirebaseHelper reports a logged-in user.
	/// </summary>
	public void SendNewsFeedItem(string text)
	{
		string fullText = FirebaseHelper.GetUserName(false) + " " + text;
		fullText = GameVars.SanitizeString(fullText);

		Debug.Log("Newsfeed " + fullText);
		if (!FirebaseHelper.IsLoggedIn())
			return;
		FirebaseHelper.SendNewsFeedItem(fullText);
	}

	public string userID = string.Empty;
	public string userName = string.Empty;
	public SaveState_GameVars saveStateNotReadyYet = new SaveState_GameVars();

	/// <summary>
	/// Rebuilds the numbers when the list is null or doesn't hold exactly five entries, so the
	/// result always has five.
	/// </summary>
	public List<int> GetLottoNumbers()
	{
		if (lottoNumbers == null)
			InitLottoNumbers();

		if (lottoNumbers.Count != 5)
			InitLottoNumbers();
		return lottoNumbers;
	}

	/// <summary>
	/// Shuffles 0 to 89 and takes the first five, so the five numbers are distinct and each lies in
	/// 0 to 89.
	/// </summary>
	public void InitLottoNumbers()
	{
		List<int> l = new List<int>();
		for (int i = 0; i < 90; i++)
		{
			l.Add(i);
		}
		l.Shuffle(1000);
		lottoNumbers = new List<int>();
		for (int i = 0; i < 5; i++)
		{
			lottoNumbers.Add(l[i]);
		}

		Debug.Log("init lotto numbers");
	}

	/// <summary>
	/// When the requested entry is null, every entry in the array is reset to Zero, not only the
	/// missing one.
	/// </summary>
	public LevelAndValue GetNumPuzzlePiecesLevelAndValue(int _zoneIndex)
	{
		if (levelNumPuzzlePieces[_zoneIndex] == null)
			InitLevelNumPuzzlePieces();
		return levelNumPuzzlePieces[_zoneIndex];
	}

	/// <summary>
	/// Each zone has five pictures: index / 5 gives the zone and index % 5 gives the slot. A
	/// picture is unlocked when the zone's level is greater than its slot; e.g. index 12 is zone 2,
	/// slot 2, unlocked at level 3 and locked at level 2. Level 0 locks all five.
	/// </summary>
	public bool IsPictureLocked(int index)
	{
		int zoneIndex = index / 5;
		LevelAndValue _levelAndValue = GetNumPuzzlePiecesLevelAndValue(zoneIndex);
		int level = _levelAndValue.level;
		int subIndex = index % 5;
		if (level == 0)
			return true;
		else
		{
			if (level > subIndex)
				return false;
			return true;
		}
	}

	/// <summary>
	/// Checks numLevels × 5 picture indices and returns as soon as one is unlocked.
	/// </summary>
	public bool AreAnyPicturesUnlocked()
	{
		for (int i = 0; i < levelNumPuzzlePieces.Length; i++)
		{
			for (int j = 0; j < 5; j++)
			{
				int index = i * 5 + j;
				if (!IsPictureLocked(index))
					return true;
			}
		}
		return false;
	}

	public void InitLevelNumPuzzlePieces()
	{
		for (int i = 0; i < levelNumPuzzlePieces.Length; i++)
		{
			levelNumPuzzlePieces[i] = LevelAndValue.Zero();
		}
	}

	/// <summary>
	/// Takes whole weeks since DateTime(0) modulo the number of sticker groups, so the group
	/// changes every seven days. Weeks begin at local midnight on Mondays, because 1 January 0001
	/// was a Monday. E.g. day 738000 is week 105428, which gives group 0 with 4 groups. Zero groups
	/// throws DivideByZeroException.
	/// </summary>
	public int GetStickerGroupIndex()
	{
		DateTime now = GetDateTimeNow();
		DateTime weekStart = new DateTime(0);
		
		TimeSpan ts = now - weekStart;
		int weekNumber = ts.Days / 7;

		int numGroups = GlobalDatabase.GetAsset().stickersDatabase.GetNumGroups();

		int weekIndex = weekNumber % numGroups;
		return weekIndex;
	}

	public TimeSpan GetTimeUntilStickersEventFinishes()
	{
		//calcluate when groupIndex will change again
		//to do this, get the group index and add 1 to get the next one
		//then loop backwards through the days until we hit the first day of a new sticker group event
		//countdown is the number of days until then to the last second of the current sticker group event
		int groupIndex = GetStickerGroupIndex();
		int indexToChangeTo = groupIndex + 1;
		DateTime checkDay = new DateTime(0);

		DateTime now = GetDateTimeNow();

		// Steps now back one day at a time until the day count since DateTime(0) is a multiple of
		// 7, which is the first day of the current week. At most six steps are ever needed.
		// Setting i to 999 ends the loop.
		for (int i = 0; i < 10; i ++)
		{
			int days = (now - checkDay).Days;

			if (days % 7 == 0)
			{
				i = 999;
			}
			else
			{
				now = now.AddDays(-1);
			}
		}

		// Midnight of the week's first day plus 7 days is the next group change. For a day 3 days
		// into the week, the result is 4 days minus the time already gone today.
		DateTime dayNotTime = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0);
		DateTime nextMorning = dayNotTime.AddDays(7);

		return nextMorning - GetDateTimeNow();
	}

	/// <summary>
	/// The enum value is used directly as the index, so it must be below maxStats (100).
	/// </summary>
	public void AddStat(GlobalStat stat, int amt)
	{
		statsLevels[(int) stat] += amt;
	}

	/// <summary>
	/// Stores the current offset-adjusted time at index level - 1, so the XP level must be at least
	/// 1.
	/// </summary>
	public void AddXpLevelUpTime()
	{
		int xpLevel = GetXPLevel();
		xpLevelUpTimes[xpLevel - 1] = GameVars.bingo.GetDateTimeNow().ToBinary();
	}

	DateTime lastGiftSentTime;

	public void SetGiftSentTimeNow()
	{
		lastGiftSentTime = GetDateTimeNow();
	}

	/// <summary>
	/// A year before 2017, including the year-1 default that Load produces for a missing key,
	/// counts as unset. It is replaced with System.DateTime.Now, which doesn't include the static
	/// clock offsets.
	/// </summary>
	public DateTime GetLastGiftSentTime()
	{
		if (lastGiftSentTime.Year < 2017)
			lastGiftSentTime = System.DateTime.Now;
		return lastGiftSentTime;
	}

	DateTime gemMineDailyStartTime;
	/// <summary>
	/// Gems taken from the mine since gemMineDailyStartTime; cleared whenever the daily start is
	/// reset.
	/// </summary>
	int numDailyGemsCollected;

	public int GemMine_GetNumDailyGemsCollected()
	{
		return numDailyGemsCollected;
	}

	public void GemMine_AddNumDailyGemsCollected(int amt)
	{
		numDailyGemsCollected += amt;
	}

	/// <summary>
	/// An unset start (year before 2017) becomes today's midnight from the raw clock, and the day's
	/// gem count is cleared.
	/// </summary>
	public DateTime GemMine_GetDailyStartTime()
	{
		if (gemMineDailyStartTime.Year < 2017)
		{
			DateTime n = System.DateTime.Now;
			gemMineDailyStartTime = new DateTime(n.Year, n.Month, n.Day);
			numDailyGemsCollected = 0;
		}
		return gemMineDailyStartTime;
	}

	/// <summary>
	/// Resets the start to midnight of the offset-adjusted today and clears the day's gem count.
	/// </summary>
	public void GemMine_SetBaseToToday()
	{
		DateTime now = GetDateTimeNow();
		gemMineDailyStartTime = new DateTime(now.Year, now.Month, now.Day);
		numDailyGemsCollected = 0;
	}
	
	/// <summary>
	/// Spreads the day's gems evenly over 86400 seconds; e.g. 24 gems per day gives 3600 seconds
	/// per gem. With zero gems per day the float division gives infinity.
	/// </summary>
	public float GemMine_GetSecondsPerGem()
	{
		float numGemsPerDay = GemMine_GetNumGemsPerDay();
		float totalSeconds = 86400; // 24 * 3600;
		float secondsPerGem = totalSeconds / numGemsPerDay;

		return secondsPerGem;
	}

	/// <summary>
	/// The database base rate plus the bonusDailyGems the player has earned.
	/// </summary>
	public float GemMine_GetNumGemsPerDay()
	{
		float numGemsPerDay = GemMine_GetBaseDailyGems() + bonusDailyGems;

		return numGemsPerDay;
	}

	/// <summary>
	/// Gems per day divided by 86400; e.g. 24 per day is about 0.000278 per second.
	/// </summary>
	public float GemMine_GetNumGemsPerSecond()
	{
		float numGemsPerDay = GemMine_GetNumGemsPerDay();
		float numGemsPerHour = numGemsPerDay / 24;
		float numGemsPerMinute = numGemsPerHour / 60;
		float numGemsPerSecond = numGemsPerMinute / 60;
		return numGemsPerSecond;
	}

	/// <summary>
	/// True only once strictly more than 24 hours have passed since the gem-mine start.
	/// </summary>
	public bool GemMine_IsOverADay()
	{
		DateTime now = GetDateTimeNow();
		if (now > GemMine_GetDailyStartTime().AddHours(24))
			return true;
		return false;
	}

	/// <summary>
	/// Splits the day into equal slots, one per gem. Now is capped at the end of the day. The
	/// result is the end of the last slot that started before now, which is when the next gem
	/// arrives. E.g. 24 gems, start 00:00, now 02:30: the slots at 00:00, 01:00 and 02:00 are past,
	/// so the result is 03:00.
	/// </summary>
	public DateTime GemMine_GetNextGemTime()
	{
		DateTime now = GetDateTimeNow();

		if (now > GemMine_GetDailyStartTime().AddHours(24))
			now = GemMine_GetDailyStartTime().AddHours(24);

		float secondsPerGem = GemMine_GetSecondsPerGem();
		DateTime counter = GemMine_GetDailyStartTime();
		int numGems = (int) GemMine_GetNumGemsPerDay();

		DateTime res = counter;

		for (int i = 0; i < numGems; i ++)
		{
			if (now > counter)
				res = counter.AddSeconds(secondsPerGem);
			counter = counter.AddSeconds(secondsPerGem);
		}

		return res;
	}

	/// <summary>
	/// Counts the slots that start strictly before now, with now capped at the end of the day, so
	/// the first gem counts as soon as the day begins. E.g. 24 gems at 02:30 gives 3, and after the
	/// full day gives all 24.
	/// </summary>
	public int GemMine_GetNumGemsSinceDayStarted()
	{
		DateTime now = GetDateTimeNow();
		
		if (now > GemMine_GetDailyStartTime().AddHours(24))
			now = GemMine_GetDailyStartTime().AddHours(24);

		int n = 0;

		float secondsPerGem = GemMine_GetSecondsPerGem();
		DateTime counter = GemMine_GetDailyStartTime();
		int numGems = (int) GemMine_GetNumGemsPerDay();

		DateTime res = counter;
		
		for (int i = 0; i < numGems; i ++)
		{
			if (now > counter)
				n ++;
			counter = counter.AddSeconds(secondsPerGem);
		}
		
		return n;
	}

	public int GemMine_GetBaseDailyGems()
	{
		return GlobalDatabase.GetAsset().bingoGlobalDatabase.baseDailyGems;
	}

	public bool HaveAnyStickersBeenCollected()
	{
		// Only one group's sticker types are counted here, even though the array holds
		// numStickerTypes entries.
		for (int i = 0; i < StickersDatabase.numPerGroup; i ++)
		{
			if (stickersCollected[i] > 0)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Adds up the counts of the first numPerGroup sticker types.
	/// </summary>
	public int GetNumStickersToAddValue()
	{
		int amt = 0;
		for (int i = 0; i < StickersDatabase.numPerGroup; i ++)
		{
			amt += stickersCollected[i];
		}
		return amt;
	}

	/// <summary>
	/// Weights each count by that sticker's value in the current week's group; e.g. counts 2 and 1
	/// with values 10 and 50 give 70.
	/// </summary>
	public int GetNumStickersToAddScore()
	{
		int amt = 0;
		for (int i = 0; i < StickersDatabase.numPerGroup; i ++)
		{
			amt += GlobalDatabase.GetAsset().stickersDatabase.GetItem(GetStickerGroupIndex(), i).value * stickersCollected[i];
		}
		return amt;
	}

	/// <summary>
	/// This and the three fields below start as Zero(); their properties replace a null field with
	/// a new LevelAndValue.
	/// </summary>
	LevelAndValue stickers_levelAndValue = LevelAndValue.Zero();
	
	public LevelAndValue Stickers_levelAndValue
	{
		get 
		{ 
			if (stickers_levelAndValue == null)
				stickers_levelAndValue = new LevelAndValue();
			
			return stickers_levelAndValue;
		}
	}

	LevelAndValue slotMachine_levelAndValue = LevelAndValue.Zero();
	
	public LevelAndValue SlotMachine_levelAndValue
	{
		get 
		{ 
			if (slotMachine_levelAndValue == null)
				slotMachine_levelAndValue = new LevelAndValue();
			
			return slotMachine_levelAndValue;
		}
	}

	LevelAndValue treasure_levelAndValue = LevelAndValue.Zero();
	
	public LevelAndValue Treasure_levelAndValue
	{
		get 
		{ 
			if (treasure_levelAndValue == null)
				treasure_levelAndValue = new LevelAndValue();
			
			return treasure_levelAndValue;
		}
	}

	LevelAndValue stars_levelAndValue = LevelAndValue.Zero();
	
	public LevelAndValue Stars_levelAndValue
	{
		get 
		{ 
			if (stars_levelAndValue == null)
				stars_levelAndValue = new LevelAndValue();
			
			return stars_levelAndValue;
		}
	}

	/// <summary>
	/// Adds the score once. If AddValueWithRewardGroup returns true, the reward at index level - 1
	/// is taken, and the call is repeated with 0 until it returns false. Each reward goes in at the
	/// front, so if the level goes from 1 to 2 to 3 the list is items[2] then items[1]. Returns an
	/// empty list when the first call fails.
	/// </summary>
	public List<RewardItem> AdvanceStickerRewardItems(int scoreToAdd, RewardGroup rg)
	{
		List<RewardItem> rewards = new List<RewardItem>();
		if (GameVars.bingo.Stickers_levelAndValue.AddValueWithRewardGroup(scoreToAdd, rg, false))
		{
			rewards.Insert(0, rg.items[GameVars.bingo.Stickers_levelAndValue.level - 1]);
			
			bool result = false;
			do
			{
				result = GameVars.bingo.Stickers_levelAndValue.AddValueWithRewardGroup(0, rg, false);
				if (result)
					rewards.Insert(0, rg.items[GameVars.bingo.Stickers_levelAndValue.level - 1]);
			}
			while (result);
		}
		
		return rewards;
	}

	public void ResetCollectedStickers()
	{
		for (int i = 0; i < StickersDatabase.numPerGroup; i ++)
		{
			stickersCollected[i] = 0;
		}
	}

	/// <summary>
	/// Indexed by buyable definition index, as SetOnlySelectedShopItemInCategory shows; both arrays
	/// hold maxShopItems entries.
	/// </summary>
	public bool[] ownedShopItems = new bool[maxShopItems];
	public bool[] selectedShopItems = new bool[maxShopItems];

	public bool GetOwnedShopItem(int index)
	{
		return ownedShopItems[index];
	}

	public bool GetSelectedShopItem(int index)
	{
		return selectedShopItems[index];
	}

	public void SetOwnedShopItem(int index, bool owned)
	{
		ownedShopItems[index] = owned;
	}

	public void SetSelectedShopItem(int index, bool selected)
	{
		selectedShopItems[index] = selected;
	}

	public void SetOnlySelectedShopItemInCategory(int index)
	{
		// all shop items in this category are deselected except for the selected item
		Pop_BuyableDef bd = GlobalDatabase.GetAsset().buyablesDatabase.GetDef(index);
		// Only selection flags in this category change. Ownership and other categories are left
		// alone.
		List<Pop_BuyableDef> bds = GlobalDatabase.GetAsset().buyablesDatabase.GetAll(bd.category);
		for (int i = 0; i < bds.Count; i ++)
		{
			SetSelectedShopItem(bds[i].index, bds[i].index == bd.index);
		}
	}

	/// <summary>
	/// Starts with the last tier's percent. It then walks the tiers in order and stops at the first
	/// i where the current level is below the next tier's MaxLevel - 1. That gives tier i's percent
	/// and, when a next tier exists, its percent and MaxLevel. E.g. MaxLevels 10, 20, 30 with 0, 5
	/// and 10 percent: level 12 gives 0%, next 5% at level 20. With no match, hasNextLevel ends
	/// false. An empty table throws.
	/// </summary>
	public void GetBonusInfo(ref float bonusPercent, ref bool hasNextLevel, ref float nextBonusPercent, ref int nextBonusXpLevel)
	{
		int currentLevel = GameVars.bingo.GetXPLevel();
		int n = GlobalDatabase.GetAsset().xpIapBonusInfo.Count;

		// loop through all xp level to find ones we fit into
		JsonImport_XpIapBonuses lastBonusInfo = GlobalDatabase.GetAsset().xpIapBonusInfo[n - 1];
		bonusPercent = lastBonusInfo.IapBonusPercent;

		hasNextLevel = false;
		for (int i = 0; i < n; i ++)
		{
			hasNextLevel = true;
			int ii = i + 1;
			if (ii >= GlobalDatabase.GetAsset().xpIapBonusInfo.Count)
			{
				hasNextLevel = false;
				ii = i;
			}

			JsonImport_XpIapBonuses info0 = GlobalDatabase.GetAsset().xpIapBonusInfo[i];
			JsonImport_XpIapBonuses info1 = GlobalDatabase.GetAsset().xpIapBonusInfo[ii];

			if (currentLevel < info1.MaxLevel - 1)
			{
				bonusPercent = info0.IapBonusPercent;
				if (hasNextLevel)
				{
					nextBonusPercent = info1.IapBonusPercent;
					nextBonusXpLevel = info1.MaxLevel;
				}

				// Setting i far past n ends the loop after the first match.
				i = 9999999;
			}
		}
	}

	/// <summary>
	/// Adds the tier's bonus percent to the amount and rounds; e.g. 200 at 15% gives 230.
	/// </summary>
	public int GetGemOrCashBonusAmount(int origAmt)
	{
		bool hasNextLevel = false;
		float bonusPercent = 0, nextBonusPercent = 0;
		int nextBonusMaxLevel = 0;

		GameVars.bingo.GetBonusInfo(ref bonusPercent, ref hasNextLevel, ref nextBonusPercent, ref nextBonusMaxLevel);
		int amt = Mathf.RoundToInt(origAmt + origAmt * (bonusPercent * 0.01f));
		return amt;
	}

	/// <summary>
	/// Private balance. SpendGems, AddGems and BuyGems also add the amount to a matching GlobalStat
	/// counter; ClearGems does not.
	/// </summary>
	int gems;

	public void ClearGems()
	{
		gems = 0;
	}

	/// <summary>
	/// Starting balance for InitForGame and the fallback when Load finds no saved gems.
	/// </summary>
	public const int initialGems = 50;
	public int displayGems;

	public void SpendGems(int amt)
	{
		gems -= amt;
		AddStat(GlobalStat.GemsSpent, amt);
	}

	public void AddGems(int amt)
	{
		gems += amt;
		AddStat(GlobalStat.GemsWon, amt);
	}

	public void BuyGems(int amt)
	{
		gems += amt;
		AddStat(GlobalStat.GemsBought, amt);
	}

	public int GetGems()
	{
		return gems;
	}

	/// <summary>
	/// Raised as a side effect whenever GetXPLevel finds a higher level.
	/// </summary>
	public int highestXpLevelReached;
	public int xp;
	public int nextXP;

	public int zoneIndex;
	public int zoneIndex_megaBingo;
	public int numCardsIndex;
	public int betLevel;
	public int wheelOfFortuneBetLevel;
	public int slotMachineBetLevel;
	public List<int> levelPowerups;
	public int bonusDailyGems;
	public int numGemsMined;
	public int callerIndex;
	public float lastLevelSelectScrollPosition;
	public int amtSpentForLevel_Powerups;
	public int amtSpentForLevel_Gems;
	public int levelLottoPrize;

	/// <summary>
	/// Keeps the XpLevel of the last table entry whose Xp threshold the player's xp reaches. With
	/// thresholds 0, 100 and 250 for levels 1 to 3, xp 180 gives 2. Returns 0 when xp is below
	/// every threshold.
	/// </summary>
	public int GetXPLevel()
	{
		int ret = 0;

		GlobalDatabase gd = GlobalDatabase.GetAsset();
		for (int i = 0; i < gd.xpIapLevelUpInfo.Count; i ++)
		{
			JsonImport_XpIapLevels xpi = gd.xpIapLevelUpInfo[i];
			if (xp >= xpi.Xp)
				ret = xpi.XpLevel;
		}

		if (ret > highestXpLevelReached)
			highestXpLevelReached = ret;

		return ret;
	}

	/// <summary>
	/// Returns the threshold for an exact level match. Any level not in the table gets the last
	/// entry's Xp.
	/// </summary>
	public int GetXpForXpLevel(int xpLevel)
	{
		GlobalDatabase gd = GlobalDatabase.GetAsset();
		for (int i = 0; i < gd.xpIapLevelUpInfo.Count; i ++)
		{
			JsonImport_XpIapLevels xpi = gd.xpIapLevelUpInfo[i];
			if (xpLevel == xpi.XpLevel)
				return xpi.Xp;
		}

		return gd.xpIapLevelUpInfo[gd.xpIapLevelUpInfo.Count - 1].Xp;
	}

	public void TestXpLevels()
	{
		GlobalDatabase gd = GlobalDatabase.GetAsset();
		for (int i = 0; i < gd.xpIapLevelUpInfo.Count; i ++)
		{
			Debug.Log (gd.xpIapLevelUpInfo[i].XpLevel + "  :  " + gd.xpIapLevelUpInfo[i].Xp);
		}
	}

	public int GetNextXPLevel()
	{
		return GetXPLevel() + 1;
	}

	/// <summary>
	/// Passes xp to TNUtils.ScaleTo with the thresholds of the current and next level as its input
	/// range and 0 to 1 as its output range.
	/// </summary>
	public float GetNormalizedDistanceToNextXPLevel()
	{
		int xpLevel = GetXPLevel();
		float xpForThisLevel = GetXpForXpLevel(xpLevel);
		float xpForNextLevel = GetXpForXpLevel(xpLevel + 1);
		float normalizedValue = TNUtils.ScaleTo(0, 1, xpForThisLevel, xpForNextLevel, (float) xp);
		return normalizedValue;
	}

	public int GetNumUnlocked()
	{
		int num = 0;
		for (int i = 0; i < levelsLocked.Length; i ++)
		{
			if (!levelsLocked[i])
				num ++;
		}
		return num;
	}

	public void InitForLevel()
	{
		GameVars.levelScore = 0;
	}

	/// <summary>
	/// Starts a fresh game. All progress arrays are cleared, only level 0 is unlocked, gems go back
	/// to initialGems, and every LevelAndValue tracker is replaced.
	/// </summary>
	public void InitForGame()
	{
		treasure.InitForGame();
		
		numCreatureCollectionItemsCollected = 0;
		GameVars.schemeIndex = 0;

		for (int i = 0; i < levelAmountRevealed.Length; i ++)
		{
			levelAmountRevealed[i] = 0;
		}

		for (int i = 0; i < ownedShopItems.Length; i ++)
		{
			ownedShopItems[i] = false;
		}

		for (int i = 0; i < selectedShopItems.Length; i ++)
		{
			selectedShopItems[i] = false;
		}

		for (int i = 0; i < levelNumPuzzlePieces.Length; i ++)
		{
			levelNumPuzzlePieces[i] = LevelAndValue.Zero();
		}

		for (int i = 0; i < levelNewPiecesToReveal.Length; i ++)
		{
			levelNewPiecesToReveal[i] = 0;
		}

		for (int i = 0; i < stickersCollected.Length; i ++)
		{
			stickersCollected[i] = 0;
		}

		for (int i = 0; i < dailyTaskLevels.Length; i ++)
		{
			dailyTaskLevels[i] = 0;
		}

		for (int i = 0; i < weeklyTaskLevels.Length; i ++)
		{
			weeklyTaskLevels[i] = 0;
		}

		for (int i = 0; i < statsLevels.Length; i ++)
		{
			statsLevels[i] = 0;
		}

		for (int i = 0; i < xpLevelUpTimes.Length; i ++)
		{
			xpLevelUpTimes[i] = 0;
		}

		dailyBingoNumberLastDay = 0;
		
		eggBoxIndices = new SerializableIntArray();
		eggsOpened = new SerializableBoolArray();
		numEggsCollected = 0;
		eggRandomSeed = 0;
		int ii = 0;
		
		// After clearing the shop, items 0, 21 and 27 start owned and selected.
		ownedShopItems[ii] = true;
		selectedShopItems[ii] = true;
		
		ii = 21;
		ownedShopItems[ii] = true;
		selectedShopItems[ii] = true;
		
		ii = 27;
		ownedShopItems[ii] = true;
		selectedShopItems[ii] = true;

		for (int i = 0; i < levelsLocked.Length; i ++)
		{
			levelsLocked[i] = true;
		}

		levelsLocked[0] = false;

		totalScore = 0;

		hasShownIngameHelp = false;
		hasShownLevelSelectHelp = false;

		zoneIndex = 0;
		numCardsIndex = 0;

		gems = displayGems = initialGems;
		xp = 0;

		creatures_levelAndValue = new LevelAndValue();

		slotMachine_levelAndValue = new LevelAndValue();

		stickers_levelAndValue = new LevelAndValue();

		stars_levelAndValue = new LevelAndValue();

		treasure_levelAndValue = new LevelAndValue();

		numGemsMined = 0;
		callerIndex = 0;

		bonusDailyGems = 0;
		betLevel = 0;
		wheelOfFortuneBetLevel = 0;
		slotMachineBetLevel = 0;
		highestXpLevelReached = 0;

		lastLevelSelectScrollPosition = 0;

		// With the flag false, the next GetFirstRunTime call stamps firstRunTime again and resets
		// both task start dates.
		firstRunTimeHasBeenSet = false;

		numNewPicturesInGallery = 0;

		numDailyGemsCollected = 0;
		GemMine_SetBaseToToday();
		
		firstRunTime = GetDateTimeNow();
		
		levelTimePlayed = 0;

		previousStickerGroupIndex = -1;
	}

	/// <summary>
	/// Moves the start forward exactly one day from the previous start, not to today, so the window
	/// stays lined up with the first-run midnight.
	/// </summary>
	public void ResetDailyBonuses()
	{
		for (int i = 0; i < dailyTaskLevels.Length; i ++)
		{
			dailyTaskLevels[i] = 0;
		}
		
		DateTime ft = GetDailyTaskStartTime();
		dailyTaskStartTime = ft.AddDays(1);
	}
	
	/// <summary>
	/// Moves the start forward seven days from the previous start, in the same way as the daily
	/// reset.
	/// </summary>
	public void ResetWeeklyBonuses()
	{
		for (int i = 0; i < weeklyTaskLevels.Length; i ++)
		{
			weeklyTaskLevels[i] = 0;
		}

		DateTime ft = GetWeeklyTaskStartTime();
		weeklyTaskStartTime = ft.AddDays(7);
	}


	public TimeSpan GetTimeSinceWeeklyTask()
	{
		return GameVars.bingo.GetDateTimeNow() - GetWeeklyTaskStartTime();
	}

	public TimeSpan GetTimeSinceDailyTask()
	{
		return GameVars.bingo.GetDateTimeNow() - GetDailyTaskStartTime();
	}

	/// <summary>
	/// Start plus one day minus now; the result is negative once the daily window has passed.
	/// </summary>
	public TimeSpan GetTimeUntilDailyTaskFinishes()
	{
		DateTime dt = GetDailyTaskStartTime();
		dt = dt.AddDays(1);

		return dt - GetDateTimeNow();
	}

	public TimeSpan GetTimeUntilWeeklyTaskFinishes()
	{
		DateTime dt = GetWeeklyTaskStartTime();
		dt = dt.AddDays(7);

		return dt - GetDateTimeNow();
	}

	/// <summary>
	/// Static, so they shift the clock for every instance; e.g. dateTimeDayOffset = 2 makes all
	/// time-based features act as if it were two days later.
	/// </summary>
	public static int dateTimeDayOffset;
	public static int dateTimeHourOffset;
	public static int dateTimeMinuteOffset;
	public static int dateTimeSecondOffset;

	public DateTime GetDateTimeNow()
	{
		DateTime now = System.DateTime.Now;

		now = now.AddDays(dateTimeDayOffset);
		now = now.AddHours(dateTimeHourOffset);
		now = now.AddMinutes(dateTimeMinuteOffset);
		now = now.AddSeconds(dateTimeSecondOffset);

		return now;
	}

	public DateTime GetUTCDateTimeNow()
	{
		DateTime now = System.DateTime.UtcNow;
		
		now = now.AddDays(dateTimeDayOffset);
		now = now.AddHours(dateTimeHourOffset);
		now = now.AddMinutes(dateTimeMinuteOffset);
		now = now.AddSeconds(dateTimeSecondOffset);
		
		return now;
	}

	/// <summary>
	/// Picks one entry of type "SpecialOffer" per day, in database order, by the day count modulo
	/// the number of offers. E.g. 3 offers on day 738001 gives the second offer. Returns an empty
	/// string when there are none.
	/// </summary>
	public string GetCurrentSpecialOffer()
	{
		DateTime now = GameVars.bingo.GetDateTimeNow();
		DateTime dateTime = new DateTime(0);

		TimeSpan ts = now - dateTime;
		int days = ts.Days;

		List<JsonImport_IAP> specialOffers = new List<JsonImport_IAP>();

		foreach (JsonImport_IAP iap in GlobalDatabase.GetAsset().iapData)
		{
			if (iap.Type == "SpecialOffer")
				specialOffers.Add(iap);
		}

		if (specialOffers.Count == 0)
			return string.Empty;

		int numOffers = specialOffers.Count;
		int index = days % numOffers;
		
		return specialOffers[index].Id;
	}

	LevelInfo GetCurrentLevelInfo()
	{
		if (isPlayingMegaBingo)
			return GlobalDatabase.GetAsset().levelInfo_MegaBingo[zoneIndex_megaBingo];
		else
			return GlobalDatabase.GetAsset().levelInfo[zoneIndex];
	}

	/// <summary>
	/// Index 0 takes the standard cost and any other index the premium cost. The cost is multiplied
	/// by the level's multiplier and truncated; e.g. 100 × 1.5 gives 150.
	/// </summary>
	public int GetPowerupDrawCost(int index)
	{
		LevelInfo li = GetCurrentLevelInfo();

		if (index == 0)
		{
			return (int) (GlobalDatabase.GetAsset().powerupDatabase.costStandard * li.PowerupCostMultiplier);
		}

		return (int) (GlobalDatabase.GetAsset().powerupDatabase.costPremium * li.PowerupCostMultiplier);
	}

	DateTime dailyTaskStartTime;
	DateTime weeklyTaskStartTime;
	DateTime firstRunTime;
	bool firstRunTimeHasBeenSet = false;
		
	/// <summary>
	/// GetFirstRunTime is called first so the task start dates are set up before they are returned.
	/// </summary>
	public DateTime GetDailyTaskStartTime()
	{
		GetFirstRunTime();
		return dailyTaskStartTime;
	}

	public DateTime GetWeeklyTaskStartTime()
	{
		GetFirstRunTime();
		return weeklyTaskStartTime;
	}

	public TimeSpan GetTimeSinceFirstRun()
	{
		DateTime firstRun = GetFirstRunTime();
		return GameVars.bingo.GetDateTimeNow() - firstRun;
	}

	/// <summary>
	/// On first use, or when the stored year is before 2015 (such as the year-1 default),
	/// firstRunTime is set to now and both task starts to that day's midnight. Each task start is
	/// also checked and repaired on its own.
	/// </summary>
	public DateTime GetFirstRunTime()
	{
		if (!firstRunTimeHasBeenSet || firstRunTime.Year < 2015)
		{
			firstRunTime = GameVars.bingo.GetDateTimeNow();
			firstRunTimeHasBeenSet = true;
			dailyTaskStartTime = new DateTime(firstRunTime.Year, firstRunTime.Month, firstRunTime.Day);
			weeklyTaskStartTime = new DateTime(firstRunTime.Year, firstRunTime.Month, firstRunTime.Day);
		}

		if (dailyTaskStartTime.Year < 2015)
			dailyTaskStartTime = new DateTime(firstRunTime.Year, firstRunTime.Month, firstRunTime.Day);
		
		if (weeklyTaskStartTime.Year < 2015)
			weeklyTaskStartTime = new DateTime(firstRunTime.Year, firstRunTime.Month, firstRunTime.Day);

		return firstRunTime;
	}
	
	/// <summary>
	/// Treasure is saved before this chunk opens. Keys are a name plus the array index and must
	/// match the ones Load reads. DateTimes are stored as ToBinary longs.
	/// </summary>
	public void Save()
	{
		treasure.Save();

		SaveData.StartSaveChunk(saveChunkName, 0);
		
		SaveData.AddVar("saveChunkVersion", saveChunkVersion);

		for (int i = 0; i < levelAmountRevealed.Length; i ++)
		{
			SaveData.AddVar("levelAmountRevealed" + i.ToString(), levelAmountRevealed[i]);
		}
		
		for (int i = 0; i < levelsLocked.Length; i ++)
		{
			SaveData.AddVar("levelsLocked" + i.ToString(), levelsLocked[i]);
		}

		for (int i = 0; i < ownedShopItems.Length; i ++) { SaveData.AddVar("ownedShopItems" + i.ToString(), ownedShopItems[i]); }
		for (int i = 0; i < selectedShopItems.Length; i ++) { SaveData.AddVar("selectedShopItems" + i.ToString(), selectedShopItems[i]); }

		for (int i = 0; i <levelNumPuzzlePieces.Length; i ++) { SaveData.AddVar("levelNumPuzzlePieces" + i.ToString(), levelNumPuzzlePieces[i]); }
		for (int i = 0; i <levelNewPiecesToReveal.Length; i ++) { SaveData.AddVar("levelNewPiecesToReveal" + i.ToString(), levelNewPiecesToReveal[i]); }
		for (int i = 0; i <stickersCollected.Length; i ++) { SaveData.AddVar("stickersCollected" + i.ToString(), stickersCollected[i]); }
		for (int i = 0; i <dailyTaskLevels.Length; i ++) { SaveData.AddVar("dailyTaskLevels" + i.ToString(), dailyTaskLevels[i]); }
		for (int i = 0; i <weeklyTaskLevels.Length; i ++) { SaveData.AddVar("weeklyTaskLevels" + i.ToString(), weeklyTaskLevels[i]); }
		for (int i = 0; i <statsLevels.Length; i ++) { SaveData.AddVar("statsLevels" + i.ToString(), statsLevels[i]); }

		SaveData.AddVar("hasShownIngameHelp", hasShownIngameHelp);
		SaveData.AddVar("hasShownLevelSelectHelp", hasShownLevelSelectHelp);
		SaveData.AddVar("gems", gems);
		SaveData.AddVar("displayGems", displayGems);
		SaveData.AddVar("xp", xp);
		SaveData.AddVar("zoneIndex", zoneIndex);
		SaveData.AddVar("numCardsIndex", numCardsIndex);
		SaveData.AddVar("totalScore", totalScore);

		SaveData.AddVar("stickers_levelAndValue", Stickers_levelAndValue);
		SaveData.AddVar("slotMachine_levelAndValue", slotMachine_levelAndValue);
		SaveData.AddVar("stars_levelAndValue", stars_levelAndValue);
		SaveData.AddVar("treasure_levelAndValue", treasure_levelAndValue);
		SaveData.AddVar("megaBingo_levelAndValue", MegaBingo_levelAndValue);
		SaveData.AddVar("numMegaTokensCollected", numMegaTokensCollected);

		SaveData.AddVar("numGemsMined", numGemsMined);
		SaveData.AddVar("bonusDailyGems", bonusDailyGems);
		SaveData.AddVar("wheelOfFortuneBetLevel", wheelOfFortuneBetLevel);
		SaveData.AddVar("slotMachineBetLevel", slotMachineBetLevel);

		SaveData.AddVar("firstRunTime", firstRunTime.ToBinary());
		SaveData.AddVar("dailyTaskStartTime", dailyTaskStartTime.ToBinary());
		SaveData.AddVar("weeklyTaskStartTime", weeklyTaskStartTime.ToBinary());
		SaveData.AddVar("firstRunTimeHasBeenSet", firstRunTimeHasBeenSet);

		SaveData.AddVar("numNewPicturesInGallery", numNewPicturesInGallery);
		SaveData.AddVar("highestXpLevelReached", highestXpLevelReached);
		SaveData.AddVar("previousStickerGroupIndex", previousStickerGroupIndex);
		SaveData.AddVar("numDailyGemsCollected", numDailyGemsCollected);
		SaveData.AddVar("gemMineDailyStartTime", gemMineDailyStartTime.ToBinary());
		SaveData.AddVar("lastGiftSentTime", lastGiftSentTime.ToBinary());

		SaveData.AddVar("dailyBingoNumberLastDay", dailyBingoNumberLastDay);
		SaveData.AddVar("numEggsCollected", numEggsCollected);
		SaveData.AddVar("eggRandomSeed", eggRandomSeed);
		// The egg array lengths are saved before their items, so Load knows how many indexed keys
		// to read back.
		SaveData.AddVar("eggBoxIndicesLength", eggBoxIndices.Length);
		for (int i = 0; i <eggBoxIndices.Length; i ++) { SaveData.AddVar("eggBoxIndices" + i.ToString(), eggBoxIndices[i]); }
		SaveData.AddVar("eggsOpenedLength", eggsOpened.Length);
		for (int i = 0; i <eggsOpened.Length; i ++) { SaveData.AddVar("eggsOpened" + i.ToString(), eggsOpened[i]); }

		SaveData.EndSaveChunk();
	}

	/// <summary>
	/// Reads the same keys inside the same chunk name. Each GetVar call is given a default: the
	/// current value, zero, initialGems or a new object.
	/// </summary>
	public void Load()
	{
		treasure.Load();

		SaveData.StartLoadChunk(saveChunkName, 0);

		for (int i = 0; i < levelAmountRevealed.Length; i ++)
		{
			levelAmountRevealed[i] = SaveData.GetVar("levelAmountRevealed" + i.ToString(), levelAmountRevealed[i]);
		}

		for (int i = 0; i < levelsLocked.Length; i ++)
		{
			levelsLocked[i] = SaveData.GetVar("levelsLocked" + i.ToString(), levelsLocked[i]);
		}

		for (int i = 0; i < ownedShopItems.Length; i ++) { ownedShopItems[i] = SaveData.GetVar("ownedShopItems" + i.ToString(), ownedShopItems[i]); }
		for (int i = 0; i < selectedShopItems.Length; i ++) { selectedShopItems[i] = SaveData.GetVar("selectedShopItems" + i.ToString(), selectedShopItems[i]); }

		for (int i = 0; i <levelNumPuzzlePieces.Length; i ++) { levelNumPuzzlePieces[i] = SaveData.GetVar("levelNumPuzzlePieces" + i.ToString(),LevelAndValue.Zero()); }
		for (int i = 0; i <levelNewPiecesToReveal.Length; i ++) { levelNewPiecesToReveal[i] = SaveData.GetVar("levelNewPiecesToReveal" + i.ToString(), levelNewPiecesToReveal[i]); }
		for (int i = 0; i <stickersCollected.Length; i ++) { stickersCollected[i] = SaveData.GetVar("stickersCollected" + i.ToString(), stickersCollected[i]); }
		for (int i = 0; i <dailyTaskLevels.Length; i ++) { dailyTaskLevels[i] = SaveData.GetVar("dailyTaskLevels" + i.ToString(), dailyTaskLevels[i]); }
		for (int i = 0; i <weeklyTaskLevels.Length; i ++) { weeklyTaskLevels[i] = SaveData.GetVar("weeklyTaskLevels" + i.ToString(), weeklyTaskLevels[i]); }
		for (int i = 0; i <statsLevels.Length; i ++) { statsLevels[i] = SaveData.GetVar("statsLevels" + i.ToString(), statsLevels[i]); }

		hasShownIngameHelp = SaveData.GetVar("hasShownIngameHelp", hasShownIngameHelp);
		hasShownLevelSelectHelp = SaveData.GetVar("hasShownLevelSelectHelp", hasShownLevelSelectHelp);
		gems = SaveData.GetVar("gems", initialGems);
		displayGems = SaveData.GetVar("displayGems", displayGems);
		xp = SaveData.GetVar("xp", xp);
		zoneIndex = SaveData.GetVar("zoneIndex", 0);
		numCardsIndex = SaveData.GetVar("numCardsIndex", 0);
		totalScore = SaveData.GetVar("totalScore", 0);
		
		stickers_levelAndValue = SaveData.GetVar("stickers_levelAndValue", new LevelAndValue());

		slotMachine_levelAndValue = SaveData.GetVar("slotMachine_levelAndValue", new LevelAndValue());

		stars_levelAndValue = SaveData.GetVar("stars_levelAndValue", new LevelAndValue());

		treasure_levelAndValue = SaveData.GetVar("treasure_levelAndValue", new LevelAndValue());

		megaBingo_levelAndValue = SaveData.GetVar("megaBingo_levelAndValue", new LevelAndValue());
		numMegaTokensCollected = SaveData.GetVar("numMegaTokensCollected", 0);

		numGemsMined = SaveData.GetVar("numGemsMined", 0);
		bonusDailyGems = SaveData.GetVar("bonusDailyGems", 0);
		wheelOfFortuneBetLevel = SaveData.GetVar("wheelOfFortuneBetLevel", wheelOfFortuneBetLevel);
		slotMachineBetLevel = SaveData.GetVar("slotMachineBetLevel", slotMachineBetLevel);

		numNewPicturesInGallery = SaveData.GetVar("numNewPicturesInGallery", 0);
		highestXpLevelReached = SaveData.GetVar("highestXpLevelReached", 0);
		previousStickerGroupIndex = SaveData.GetVar("previousStickerGroupIndex", previousStickerGroupIndex);

		firstRunTimeHasBeenSet = SaveData.GetVar("firstRunTimeHasBeenSet", false);

		// The three times are read only if the flag was saved as true. Otherwise they keep their
		// current values, and GetFirstRunTime sets them up on its next call.
		if (firstRunTimeHasBeenSet)
		{
			long defaultTime = 0;
			firstRunTime = System.DateTime.FromBinary(SaveData.GetVar("firstRunTime", defaultTime));
			dailyTaskStartTime = System.DateTime.FromBinary(SaveData.GetVar("dailyTaskStartTime", defaultTime));
			weeklyTaskStartTime = System.DateTime.FromBinary(SaveData.GetVar("weeklyTaskStartTime", defaultTime));
		}

		numDailyGemsCollected = SaveData.GetVar("numDailyGemsCollected", numDailyGemsCollected);
		// A missing key gives year 1, which GemMine_GetDailyStartTime treats as unset and replaces
		// with today.
		gemMineDailyStartTime = System.DateTime.FromBinary(SaveData.GetVar("gemMineDailyStartTime", (long) 0));

		lastGiftSentTime = System.DateTime.FromBinary(SaveData.GetVar("lastGiftSentTime", (long) 0));

		dailyBingoNumberLastDay = SaveData.GetVar("dailyBingoNumberLastDay", 0);
		numEggsCollected = SaveData.GetVar("numEggsCollected", 0);
		eggRandomSeed = SaveData.GetVar("eggRandomSeed", 0);
		eggBoxIndices = new SerializableIntArray();
		// The array is rebuilt empty and filled by index up to the saved length, which is read
		// again on each pass of the loop.
		for (int i = 0; i <SaveData.GetVar("eggBoxIndicesLength", 0); i ++) { eggBoxIndices[i] = SaveData.GetVar("eggBoxIndices" + i.ToString(), 0); }
		eggsOpened = new SerializableBoolArray();
		for (int i = 0; i <SaveData.GetVar("eggsOpenedLength", 0); i ++) { eggsOpened[i] = SaveData.GetVar("eggsOpened" + i.ToString(), false); }

		SaveData.EndLoadChunk();
	}
}
