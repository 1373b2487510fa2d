using System.Text;
using UnityEngine;

/// <summary>
/// The game's global state: the bingo progress (GameVars_Bingo), the coins ("cash"), and the
/// flags the screens pass between them. The player's save is loaded the first time anything
/// touches this class (or a new game is started and saved when there is no save).
/// </summary>
public static class GameVars
{
	/// <summary>
	/// Coins a new game starts with.
	/// </summary>
	public const int initialCash = 1000;

	/// <summary>
	/// Time scale used while the autoplayer runs.
	/// </summary>
	const int autoplayTimeScale = 4;

	const string saveChunkName = "GameVars";

	public static GameVars_Bingo bingo = new GameVars_Bingo();

	static int cash;

	public static bool hasComeFromUI;
	public static bool isReplay;
	public static bool adsRemoved;
	public static int adCounter;
	public static int currentLevelIndex;
	public static int difficultyIndex;
	public static int schemeIndex;
	public static int levelScore;
	public static int score;
	public static string currentLanguage = "English";
	public static AppVersionControlJson serverAppVersionControlItem;

	static GameVars()
	{
		Load();
	}

	//----------------------------------------------------------------
	// Cash
	//----------------------------------------------------------------
	public static int GetCash()
	{
		return cash;
	}

	public static void AddCash(int amt)
	{
		cash += amt;
	}

	public static void SpendCash(int amt)
	{
		cash -= amt;
	}

	/// <summary>
	/// Coins from a purchase or a rewarded video.
	/// </summary>
	public static void BuyCash(int amt)
	{
		cash += amt;
	}

	//----------------------------------------------------------------
	// Save, load, new game
	//----------------------------------------------------------------
	/// <summary>
	/// Loads the player's save into a fresh GameVars_Bingo, or starts a new game and saves it when
	/// the save folder holds none.
	/// </summary>
	public static void Load()
	{
		bingo = new GameVars_Bingo();

		if (!SaveData.HasChunk(saveChunkName))
		{
			NewGame();
			return;
		}

		bingo.Load();

		SaveData.StartLoadChunk(saveChunkName, 0);
		cash = SaveData.GetVar("cash", initialCash);
		adsRemoved = SaveData.GetVar("adsRemoved", false);
		SaveData.EndLoadChunk();

		Debug.Log("GameVars: save loaded");
	}

	/// <summary>
	/// Starts a new game (GameVars_Bingo.InitForGame) and saves it.
	/// </summary>
	public static void NewGame()
	{
		bingo = new GameVars_Bingo();
		bingo.InitForGame();
		cash = initialCash;
		adsRemoved = false;
		Save();

		Debug.Log("GameVars: new game");
	}

	public static void Save()
	{
		bingo.Save();

		SaveData.StartSaveChunk(saveChunkName, 0);
		SaveData.AddVar("cash", cash);
		SaveData.AddVar("adsRemoved", adsRemoved);
		SaveData.EndSaveChunk();

		PlayerPrefs.Save();
	}

	//----------------------------------------------------------------
	// Helpers
	//----------------------------------------------------------------
	/// <summary>
	/// Makes text from other players safe to show: drops control characters and the angle
	/// brackets of rich-text tags. Null gives an empty string.
	/// </summary>
	public static string SanitizeString(string s)
	{
		if (s == null)
		{
			return string.Empty;
		}

		StringBuilder sb = new StringBuilder(s.Length);
		foreach (char c in s)
		{
			if (char.IsControl(c) || c == '<' || c == '>')
			{
				continue;
			}
			sb.Append(c);
		}
		return sb.ToString().Trim();
	}

	/// <summary>
	/// Normal speed, or the autoplay speed while the autoplayer runs.
	/// </summary>
	public static void SetTimeScale()
	{
		Time.timeScale = AutoPlayerBase.isActive ? GetTimeScale_Autoplay() : 1;
	}

	public static int GetTimeScale_Autoplay()
	{
		return autoplayTimeScale;
	}

	/// <summary>
	/// The IAP table row with this id, or null.
	/// </summary>
	public static JsonImport_IAP GetIAPDataById(string id)
	{
		foreach (JsonImport_IAP iap in GlobalDatabase.GetAsset().iapData)
		{
			if (iap.Id == id)
			{
				return iap;
			}
		}
		return null;
	}
}
