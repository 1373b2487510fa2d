using System;

/// <summary>
/// The root of the game's data file (Resources/GameData.json): one array per spreadsheet sheet,
/// each of the sheet's row class, plus the few values the editor set on the data asset itself.
/// </summary>
[Serializable]
public class JsonImport_GameData
{
	/// <summary>
	/// A picture grid (columns x rows) that a picture's Size may use.
	/// </summary>
	[Serializable]
	public class RevealSize
	{
		public int X;
		public int Y;
	}

	public JsonImport_Globals[] Globals;
	/// <summary>
	/// Zones (GameType "Bingo") and mega bingo rooms (GameType "MegaBingo"), each in order.
	/// </summary>
	public JsonImport_LevelInfo[] Levels;
	public JsonImport_PictureRewardInfo[] Pictures;
	public JsonImport_XpIapLevels[] XpLevels;
	public JsonImport_XpIapBonuses[] XpBonuses;
	public JsonImport_XpUpgradeInfo[] XpUpgrades;
	public JsonImport_IAP[] IAP;
	public JsonImport_PowerupValues[] PowerupValues;
	public JsonImport_PowerupData[] Powerups;
	public JsonImport_StickersItem[] Stickers;
	public JsonImport_StickersRewardItem[] StickerRewards;
	public JsonImport_TaskItem[] DailyTasks;
	public JsonImport_TaskItem[] WeeklyTasks;
	public JsonImport_TreasureItem[] Treasures;
	public JsonImport_TreasureRewardInfo[] TreasureRewards;
	public JsonImport_ShopItem[] ShopItems;
	public JsonImport_WheelOfFortuneValueItem[] WheelValues;
	public JsonImport_WheelOfFortuneRewardItem[] WheelRewards;
	public JsonImport_SlotsDataItem[] SlotsPayouts;
	public JsonImport_SlotReelItem[] SlotsReels;
	public JsonImport_SlotsRewardItem[] SlotsRewards;
	public JsonImport_CreatureRewardItem[] CreatureRewards;
	public JsonImport_MegaRewardItem[] MegaRewards;

	public RevealSize[] PictureRevealSizes;
	/// <summary>
	/// Music of the menus: 0 level select, 1 gem mine and creature collection.
	/// </summary>
	public string[] UiMusic;
}
