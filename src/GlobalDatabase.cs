/*
 * Holds every game table in one ScriptableObject that is built at run time. GetAsset creates the
 * single instance on first use and imports the bundled JSON. LoadWWWCR fetches the same document
 * from GetDataURL, re-imports the sections its options select, and reports progress through
 * importJsonWWWState and fillAmt. Import passes each selected section to a helper or to Fill,
 * which makes one item per row and lets the row class copy its own values in. Sections that are
 * not selected keep their earlier contents, while ImportSettings runs on every import and rebuilds
 * the art and music references.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The game's data asset. GetAsset() fills it once from the data file (Resources/GameData.json)
/// through the JsonImport_* row classes; LoadWWWCR reloads the same file from a URL setting.
/// Art the editor used to set here is a blank placeholder loaded by name.
/// </summary>
public class GlobalDatabase : ScriptableObject
{
	/// <summary>
	/// One caller's animation frames (0-1 idle, 2-4 talking).
	/// </summary>
	[Serializable]
	public class CallerAnim
	{
		public Sprite[] sprites;
	}

	public const string dataFileName = "GameData";
	public const string megaBingoGameType = "MegaBingo";
	/// <summary>
	/// ImportShop loads this many frames per caller, named caller{c}_0 to caller{c}_4.
	/// </summary>
	const int numCallerFrames = 5;
	/// <summary>
	/// ImportSettings loads these as ball_text1 to ball_text90.
	/// </summary>
	const int numBallTextSprites = 90;

	public BingoGlobalDatabase bingoGlobalDatabase = new BingoGlobalDatabase();
	public PowerupDatabase powerupDatabase = new PowerupDatabase();
	public StickersDatabase stickersDatabase = new StickersDatabase();
	public Pop_TaskController taskController;
	public Pop_Buyables buyablesDatabase;

	public List<LevelInfo> levelInfo = new List<LevelInfo>();
	public List<LevelInfo> levelInfo_MegaBingo = new List<LevelInfo>();
	public List<JsonImport_XpIapLevels> xpIapLevelUpInfo = new List<JsonImport_XpIapLevels>();
	public List<JsonImport_XpIapBonuses> xpIapBonusInfo = new List<JsonImport_XpIapBonuses>();
	public List<XPUpgradeInfo> xpUpgradeInfo = new List<XPUpgradeInfo>();
	public JsonImport_IAP[] iapData = new JsonImport_IAP[0];

	/// <summary>
	/// Each group starts empty with its id already set, so it is usable before any import; an
	/// import replaces the whole group object rather than clearing it.
	/// </summary>
	public RewardGroup creatureRewardGroup = NewRewardGroup("Creatures");
	public RewardGroup megaRewardGroup = NewRewardGroup("MegaBingo");
	public RewardGroup wheelOfFortuneRewardGroup = NewRewardGroup("WheelOfFortune");
	public RewardGroup slotMachineRewardGroup = NewRewardGroup("SlotMachine");
	public RewardGroup treasureTroveRewardGroup = NewRewardGroup("TreasureTrove");

	public List<SlotMachinePayout> slotsPayouts = new List<SlotMachinePayout>();
	public List<int> slotsReels = new List<int>();

	public List<IntVector2> possiblePictureRevealSizes = new List<IntVector2>();
	public AudioClip[] uiMusicClips = new AudioClip[0];
	public CallerAnim[] bingoCallerAnims = new CallerAnim[0];

	/// <summary>
	/// Import progress for Pop_LoadServerDataOverlay: 0 idle, 1 loading (fillAmt 0..1), 2 done.
	/// </summary>
	public int importJsonWWWState;
	public float fillAmt;

	/// <summary>
	/// The one shared instance, made by CreateInstance and kept only in memory.
	/// </summary>
	private static GlobalDatabase asset;

	/// <summary>
	/// The data asset, read from the data file on first use.
	/// </summary>
	public static GlobalDatabase GetAsset()
	{
		if (asset == null)
		{
			// Set before importing: the level import looks its music up through GetAsset.
			asset = ScriptableObject.CreateInstance<GlobalDatabase>();

			TextAsset text = Resources.Load<TextAsset>(dataFileName);
			// A missing file still leaves an empty asset in place, so later calls return that
			// asset and don't try the load again.
			if (text == null)
			{
				Debug.LogError("GlobalDatabase: data file " + dataFileName + " not found");
			}
			else
			{
				asset.Import(JsonUtility.FromJson<JsonImport_GameData>(text.text), new SpreadsheetImportOptions());
			}
		}
		return asset;
	}

	/// <summary>
	/// Where LoadWWWCR reads the data: env var BINGO_DATA_URL, else the local data file as a file URL.
	/// </summary>
	public static string GetDataURL()
	{
		string url = Environment.GetEnvironmentVariable("BINGO_DATA_URL");
		if (!string.IsNullOrEmpty(url))
		{
			return url;
		}

		string dir = Environment.GetEnvironmentVariable("BINGO_DATA_DIR");
		if (string.IsNullOrEmpty(dir))
		{
			dir = Path.Combine(AppContext.BaseDirectory, "Resources");
		}
		return new Uri(Path.GetFullPath(Path.Combine(dir, dataFileName + ".json"))).AbsoluteUri;
	}

	/// <summary>
	/// Downloads the data file and imports the sheets the options select.
	/// </summary>
	public IEnumerator LoadWWWCR(SpreadsheetImportOptions options)
	{
		// State 1 with fill 0 lets the overlay show an empty bar as soon as the download begins.
		importJsonWWWState = 1;
		fillAmt = 0;

		string url = GetDataURL();
		Debug.Log("GlobalDatabase: loading " + url);
		WWW www = new WWW(url);
		while (!www.isDone)
		{
			fillAmt = www.progress;
			yield return null;
		}

		// A failure is only logged and the tables stay as they were; the state still reaches 2
		// below, so the overlay closes either way.
		if (!string.IsNullOrEmpty(www.error))
		{
			Debug.LogError("GlobalDatabase: load failed: " + www.error);
		}
		else
		{
			Import(JsonUtility.FromJson<JsonImport_GameData>(www.text), options);
			Debug.Log("GlobalDatabase: data loaded");
		}

		fillAmt = 1;
		importJsonWWWState = 2;
	}

	public AudioClip GetMusicClipByName(string clipName)
	{
		// An empty name gives null without a load; a clip missing from Resources/Music also gives
		// null.
		if (string.IsNullOrEmpty(clipName))
		{
			return null;
		}
		return Resources.Load<AudioClip>("Music/" + clipName);
	}

	static RewardGroup NewRewardGroup(string id)
	{
		RewardGroup rg = new RewardGroup();
		rg.Reset(id);
		return rg;
	}

	/// <summary>
	/// Fill first turns the rows into items, and each item is then added with AddRewardItemClone; a
	/// null sheet gives a group holding only its id.
	/// </summary>
	static RewardGroup NewRewardGroup<T>(string id, T[] rows, Action<T, RewardItem> fill)
	{
		RewardGroup rg = NewRewardGroup(id);
		foreach (RewardItem ri in Fill(rows, fill))
		{
			rg.AddRewardItemClone(ri);
		}
		return rg;
	}

	/// <summary>
	/// One new item per row, filled by the row class.
	/// </summary>
	static List<TItem> Fill<TRow, TItem>(TRow[] rows, Action<TRow, TItem> fill) where TItem : new()
	{
		List<TItem> list = new List<TItem>();
		foreach (TRow row in Rows(rows))
		{
			TItem item = new TItem();
			fill(row, item);
			list.Add(item);
		}
		return list;
	}

	static T[] Rows<T>(T[] rows)
	{
		// A null sheet reads as an empty one, so every loop over it runs zero times instead of
		// throwing.
		return rows ?? new T[0];
	}

	static Sprite Art(string path)
	{
		// Resources.Load gives null for a missing sprite, so absent art shows up as empty
		// references, not errors.
		return Resources.Load<Sprite>(path);
	}

	//----------------------------------------------------------------
	/// <summary>
	/// Replaces the selected tables with the file's sheets, through the row classes' own
	/// FillCorrespondingData methods.
	/// </summary>
	public void Import(JsonImport_GameData data, SpreadsheetImportOptions options)
	{
		// Null data changes nothing, and ImportSettings is not run either.
		if (data == null)
		{
			Debug.LogError("GlobalDatabase: data file is empty");
			return;
		}

		// Only the first Globals row is read; any further rows are ignored.
		if (options.globals && data.Globals != null && data.Globals.Length > 0)
		{
			data.Globals[0].FillCorrespondingData(this, bingoGlobalDatabase);
		}

		if (options.levels)
		{
			ImportLevels(data);
		}

		if (options.megabingo)
		{
			// Mega levels come from the same Levels sheet as the zones, picked by GameType;
			// ImportLevels takes the other rows.
			levelInfo_MegaBingo = new List<LevelInfo>();
			foreach (JsonImport_LevelInfo row in Rows(data.Levels))
			{
				if (row.GameType == megaBingoGameType)
				{
					LevelInfo li = new LevelInfo();
					row.FillCorrespondingData(li);
					levelInfo_MegaBingo.Add(li);
				}
			}
			megaRewardGroup = NewRewardGroup<JsonImport_MegaRewardItem>("MegaBingo", data.MegaRewards, (r, ri) => r.FillCorrespondingData(ri));
		}

		if (options.xp)
		{
			// Some tables use the row class itself as the item type, so each row is copied into a
			// fresh instance of its own class.
			xpIapLevelUpInfo = Fill<JsonImport_XpIapLevels, JsonImport_XpIapLevels>(data.XpLevels, (r, i) => r.FillCorrespondingData(i));
			xpIapBonusInfo = Fill<JsonImport_XpIapBonuses, JsonImport_XpIapBonuses>(data.XpBonuses, (r, i) => r.FillCorrespondingData(i));
			xpUpgradeInfo = Fill<JsonImport_XpUpgradeInfo, XPUpgradeInfo>(data.XpUpgrades, (r, i) => r.FillCorrespondingData(i));
		}

		if (options.iap)
		{
			iapData = Fill<JsonImport_IAP, JsonImport_IAP>(data.IAP, (r, i) => r.FillCorrespondingData(i)).ToArray();
		}

		if (options.powerups)
		{
			ImportPowerups(data);
		}

		if (options.stickers)
		{
			// Each StickerRewards row adds itself to the list of groups; how rows map to groups is
			// up to the row class.
			stickersDatabase.items = Fill<JsonImport_StickersItem, StickersDatabaseItem>(data.Stickers, (r, i) => r.FillCorrespondingData(i)).ToArray();

			stickersDatabase.rewardGroups = new List<RewardGroup>();
			foreach (JsonImport_StickersRewardItem row in Rows(data.StickerRewards))
			{
				row.FillCorrespondingData(stickersDatabase.rewardGroups);
			}
		}

		if (options.tasks)
		{
			// The asset is made with no references set, so the task controller, like the buyables,
			// is created on demand.
			if (taskController == null)
			{
				taskController = ScriptableObject.CreateInstance<Pop_TaskController>();
			}
			taskController.dailyTasks = Fill<JsonImport_TaskItem, Pop_TaskDef>(data.DailyTasks, (r, i) => r.FillCorrespondingData(i));
			taskController.weeklyTasks = Fill<JsonImport_TaskItem, Pop_TaskDef>(data.WeeklyTasks, (r, i) => r.FillCorrespondingData(i));
		}

		if (options.treasure)
		{
			// Treasure items go into the separate TreasureDatabase, which is skipped when it is
			// null; the reward group is set either way.
			TreasureDatabase treasureDatabase = TreasureDatabase.GetAsset();
			if (treasureDatabase != null)
			{
				treasureDatabase.treasureItems = Fill<JsonImport_TreasureItem, TreasureDatabaseItem>(data.Treasures, (r, i) => r.FillCorrespondingData(i));
			}
			treasureTroveRewardGroup = NewRewardGroup<JsonImport_TreasureRewardInfo>("TreasureTrove", data.TreasureRewards, (r, ri) => r.FillCorrespondingData(ri));
		}

		if (options.shop)
		{
			ImportShop(data);
		}

		if (options.wheelOfFortune)
		{
			bingoGlobalDatabase.wheelOfFortuneValues = Fill<JsonImport_WheelOfFortuneValueItem, JsonImport_WheelOfFortuneValueItem>(data.WheelValues, (r, i) => r.FillCorrespondingData(i));
			wheelOfFortuneRewardGroup = NewRewardGroup<JsonImport_WheelOfFortuneRewardItem>("WheelOfFortune", data.WheelRewards, (r, ri) => r.FillCorrespondingData(ri));
		}

		if (options.slots)
		{
			slotsPayouts = Fill<JsonImport_SlotsDataItem, SlotMachinePayout>(data.SlotsPayouts, (r, i) => r.FillCorrespondingData(i));
			slotsReels = new List<int>();
			foreach (JsonImport_SlotReelItem row in Rows(data.SlotsReels))
			{
				// Each reel row adds one integer, in sheet order.
				slotsReels.Add(row.GetAmt());
			}
			slotMachineRewardGroup = NewRewardGroup<JsonImport_SlotsRewardItem>("SlotMachine", data.SlotsRewards, (r, ri) => r.FillCorrespondingData(ri));
		}

		if (options.creatures)
		{
			creatureRewardGroup = NewRewardGroup<JsonImport_CreatureRewardItem>("Creatures", data.CreatureRewards, (r, ri) => r.FillCorrespondingData(ri));
		}

		// Runs whatever the options say, so every import reloads reveal sizes, music and board
		// art.
		ImportSettings(data);
	}

	/// <summary>
	/// The zones, then each picture row into its zone's names, files and reward group.
	/// </summary>
	void ImportLevels(JsonImport_GameData data)
	{
		// Zones are numbered by their position among the non-mega rows, so the first such row is
		// Zone 0 even when mega rows come before it. Pictures rows refer to zones by this index.
		levelInfo = new List<LevelInfo>();
		foreach (JsonImport_LevelInfo row in Rows(data.Levels))
		{
			if (row.GameType != megaBingoGameType)
			{
				LevelInfo li = new LevelInfo();
				row.FillCorrespondingData(li);
				li.rewardGroup.Reset("Zone " + levelInfo.Count);
				levelInfo.Add(li);
			}
		}

		foreach (JsonImport_PictureRewardInfo row in Rows(data.Pictures))
		{
			// A picture naming a zone outside 0..Count-1 is logged and dropped. The zone's reward
			// items, image names and file names are appended together, so position i in each list
			// is the same picture.
			if (row.LevelIndex < 0 || row.LevelIndex >= levelInfo.Count)
			{
				Debug.LogError("GlobalDatabase: picture " + row.PictureName + " names missing zone " + row.LevelIndex);
				continue;
			}
			LevelInfo li = levelInfo[row.LevelIndex];
			RewardItem ri = new RewardItem();
			row.FillCorrespondingData(ri);
			li.rewardGroup.AddRewardItemClone(ri);
			li.imageNames.Add(row.PictureName);
			li.fileNames.Add(row.FileName);
		}
	}

	/// <summary>
	/// Draw costs and tier ratios per draw kind (STANDARD, PREMIUM, FREE), then the power-ups.
	/// The sheet is the only source here, so Id and Type are set on each item as well.
	/// </summary>
	void ImportPowerups(JsonImport_GameData data)
	{
		foreach (JsonImport_PowerupValues row in Rows(data.PowerupValues))
		{
			// The ratios keep the order normal, unusual, rare.
			int[] ratios = new int[] { row.NormalRatio, row.UnusualRatio, row.RareRatio };
			// The type must match exactly, including case; rows of any other type are skipped.
			if (row.Type == "STANDARD")
			{
				powerupDatabase.costStandard = row.Cost;
				powerupDatabase.scarcityValuesStandard = ratios;
			}
			else if (row.Type == "PREMIUM")
			{
				powerupDatabase.costPremium = row.Cost;
				powerupDatabase.scarcityValuesPremium = ratios;
			}
			else if (row.Type == "FREE")
			{
				powerupDatabase.scarcityValuesFree = ratios;
			}
		}

		List<PowerupDatabaseItem> items = new List<PowerupDatabaseItem>();
		foreach (JsonImport_PowerupData row in Rows(data.Powerups))
		{
			PowerupDatabaseItem item = new PowerupDatabaseItem();
			item.spreadsheetID = row.Id;
			GameVars_Bingo.PowerupType type;
			// Parsing ignores case. On failure the item keeps the enum's default value (numeric 0)
			// and is still added.
			if (!Enum.TryParse(row.Type, true, out type))
			{
				Debug.LogError("GlobalDatabase: unknown powerup type " + row.Type);
			}
			item.type = type;
			// description is set after the row fill, so DisplayName replaces anything the fill put
			// there.
			row.FillCorrespondingData(item);
			item.description = row.DisplayName;
			// The icon is looked up by the row Id under Resources/Powerups.
			item.iconSprite = Art("Powerups/" + row.Id);
			items.Add(item);
		}
		powerupDatabase.items = items.ToArray();
	}

	/// <summary>
	/// The shop items (save index = row position), and one caller animation and voice per caller.
	/// </summary>
	void ImportShop(JsonImport_GameData data)
	{
		if (buyablesDatabase == null)
		{
			buyablesDatabase = ScriptableObject.CreateInstance<Pop_Buyables>();
		}

		buyablesDatabase.items = new List<Pop_BuyableDef>();
		int numCallers = 0;
		foreach (JsonImport_ShopItem row in Rows(data.ShopItems))
		{
			Pop_BuyableDef def = new Pop_BuyableDef();
			row.FillCorrespondingData(def);
			// Reordering or removing sheet rows changes which item a stored index points to.
			def.index = buyablesDatabase.items.Count;
			buyablesDatabase.items.Add(def);
			if (def.category == Pop_BuyableDef.Category.Caller)
			{
				// The caller count is the highest caller groupIndex plus one; for example,
				// groupIndex 0 and 3 give four callers, and callers 1 and 2 still get animations
				// and voice folders.
				numCallers = Math.Max(numCallers, def.groupIndex + 1);
			}
		}

		// Both caller arrays are rebuilt with the same length, so a caller index is valid in both.
		bingoCallerAnims = new CallerAnim[numCallers];
		bingoGlobalDatabase.callersSFX = new CallerSFX[numCallers];
		for (int c = 0; c < numCallers; c++)
		{
			bingoGlobalDatabase.callersSFX[c] = new CallerSFX();
			bingoGlobalDatabase.callersSFX[c].folder = "Caller" + c;
			bingoCallerAnims[c] = new CallerAnim();
			bingoCallerAnims[c].sprites = new Sprite[numCallerFrames];
			for (int f = 0; f < numCallerFrames; f++)
			{
				bingoCallerAnims[c].sprites[f] = Art("Callers/caller" + c + "_" + f);
			}
		}
	}

	/// <summary>
	/// The values the editor set on the asset: picture grids, menu music, and placeholder art
	/// and tints for the board.
	/// </summary>
	void ImportSettings(JsonImport_GameData data)
	{
		possiblePictureRevealSizes = new List<IntVector2>();
		foreach (JsonImport_GameData.RevealSize size in Rows(data.PictureRevealSizes))
		{
			possiblePictureRevealSizes.Add(new IntVector2(size.X, size.Y));
		}

		string[] music = Rows(data.UiMusic);
		uiMusicClips = new AudioClip[music.Length];
		for (int i = 0; i < music.Length; i++)
		{
			// A blank name leaves a null entry, which keeps positions aligned with the sheet.
			uiMusicClips[i] = GetMusicClipByName(music[i]);
		}

		BingoGlobalDatabase b = bingoGlobalDatabase;
		b.ballBadSprite = Art("Balls/ball_bad");
		b.ballGalleryDaubSprite = Art("Balls/ball_gallery_daub");
		b.ballBonusSprite = Art("Balls/ball_bonus");
		b.ballPlainBackgroundSprite = Art("Balls/ball_plain");
		b.ballBackgroundBonusSprite = Art("Balls/ball_back_bonus");
		b.ballBackgroundDefaultSprite = Art("Balls/ball_back_default");
		b.ballBackgroundPowerupSprites = new Sprite[] { Art("Balls/ball_back_powerup0"), Art("Balls/ball_back_powerup1"), Art("Balls/ball_back_powerup2") };
		b.ballTextSprites = new Sprite[numBallTextSprites];
		for (int i = 0; i < numBallTextSprites; i++)
		{
			// Names are 1-based, so index 0 holds ball_text1.
			b.ballTextSprites[i] = Art("Balls/ball_text" + (i + 1));
		}
		// One tint per card column (B, I, N, G, O), then repeated.
		Color[] columnTints = new Color[] { new Color(1f, 0.3f, 0.3f, 1f), new Color(1f, 0.9f, 0.2f, 1f), new Color(0.3f, 0.9f, 0.3f, 1f), new Color(0.3f, 0.6f, 1f, 1f), new Color(0.8f, 0.4f, 1f, 1f) };
		// The ten tints cycle through the five column colours; for example, entry 7 gets
		// columnTints[2].
		b.numberBallBackTints = new Color[10];
		for (int i = 0; i < b.numberBallBackTints.Length; i++)
		{
			b.numberBallBackTints[i] = columnTints[i % columnTints.Length];
		}
		b.patternTextures = new Texture[] { Resources.Load<Texture>("MegaBingo/pattern0"), Resources.Load<Texture>("MegaBingo/pattern1") };
		b.gradientSprites = new Sprite[] { Art("MegaBingo/gradient0"), Art("MegaBingo/gradient1") };
		b.rewardSpritesUI = new Sprite[] { Art("Rewards/gems"), Art("Rewards/coins"), Art("Rewards/daily_gems"), Art("Rewards/shop_item") };
	}
}
