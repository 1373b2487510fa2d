/*
 * Turns rows exported from a spreadsheet as JSON into the game's definition objects.
 * JsonImportClasses holds static parsers that map spreadsheet text to enums or bools, and each
 * parser falls back to a fixed default when the text is not recognised. Each serializable
 * JsonImport_ class has public fields whose names act as the keys a serializer reads. Its
 * FillCorrespondingData copies those fields into a target object, converting text through the
 * parsers where needed.
 */
using System;
using UnityEngine;

public class JsonImportClasses
{
    /// <summary>
    /// The comparison ignores case because of ToLower, so "TRUE" and "False" both parse. Any other
    /// text logs an error and returns false. A null string throws when ToLower is called.
    /// </summary>
    public static bool BoolFromSpreadsheetString(string str)
    {
        string l = str.ToLower();
        if (l == "false") return false;
        if (l == "true") return true;
        Debug.LogError("ERROR BoolFromSpreadsheetString  str=" + str);
        return false;
    }

    /// <summary>
    /// Matches against the upper-case enum names, so "RARE" gives Rare but "Rare" does not match.
    /// Unmatched text returns Normal.
    /// </summary>
    public static GameVars_Bingo.PowerupScarcity ScarcityFromSpreadsheetString(string str)
    {
        GameVars_Bingo.PowerupScarcity pc = GameVars_Bingo.PowerupScarcity.Normal;
        if (str == GameVars_Bingo.PowerupScarcity.Normal.ToString().ToUpper()) pc = GameVars_Bingo.PowerupScarcity.Normal;
        if (str == GameVars_Bingo.PowerupScarcity.Unusual.ToString().ToUpper()) pc = GameVars_Bingo.PowerupScarcity.Unusual;
        if (str == GameVars_Bingo.PowerupScarcity.Rare.ToString().ToUpper()) pc = GameVars_Bingo.PowerupScarcity.Rare;
        return pc;
    }

    /// <summary>
    /// Needs an exact, case-sensitive match with the enum member name, for example "PlayXRounds".
    /// Unknown text falls back to GetXDaubs.
    /// </summary>
    public static Pop_TaskDef.Type TaskTypeFromSpreadsheetString(string str)
    {
        Pop_TaskDef.Type t = Pop_TaskDef.Type.GetXDaubs;

        if (str == Pop_TaskDef.Type.PlayXRounds.ToString()) t = Pop_TaskDef.Type.PlayXRounds;
        if (str == Pop_TaskDef.Type.GetXDaubs.ToString()) t = Pop_TaskDef.Type.GetXDaubs;
        if (str == Pop_TaskDef.Type.GetXSingleBingos.ToString()) t = Pop_TaskDef.Type.GetXSingleBingos;
        if (str == Pop_TaskDef.Type.GetXDoubleBingos.ToString()) t = Pop_TaskDef.Type.GetXDoubleBingos;
        if (str == Pop_TaskDef.Type.GetXTripleBingos.ToString()) t = Pop_TaskDef.Type.GetXTripleBingos;
        if (str == Pop_TaskDef.Type.UseXPowerups.ToString()) t = Pop_TaskDef.Type.UseXPowerups;
        if (str == Pop_TaskDef.Type.GetXStickers.ToString()) t = Pop_TaskDef.Type.GetXStickers;
        if (str == Pop_TaskDef.Type.GetXPuzzlePieces.ToString()) t = Pop_TaskDef.Type.GetXPuzzlePieces;

        return t;
    }

    /// <summary>
    /// The spreadsheet uses short codes rather than enum names. Anything other than DAUB, CARD or
    /// CALLER becomes Dauber.
    /// </summary>
    public static Pop_BuyableDef.Category BuyableCategoryFromSpreadsheetString(string str)
    {
        Pop_BuyableDef.Category c = Pop_BuyableDef.Category.Dauber;

        if (str == "DAUB") c = Pop_BuyableDef.Category.Dauber;
        if (str == "CARD") c = Pop_BuyableDef.Category.CardSkin;
        if (str == "CALLER") c = Pop_BuyableDef.Category.Caller;

        return c;
    }

    /// <summary>
    /// The codes differ from the enum names, for example GEM maps to InstantCherry and CASH to
    /// InstantCoins. Unknown text falls back to DailyCherries.
    /// </summary>
    public static RewardType RewardTypeFromSpreadsheetString(string str)
    {
        RewardType rt = RewardType.DailyCherries;
        if (str == "GEM") rt = RewardType.InstantCherry;
        if (str == "CASH") rt = RewardType.InstantCoins;
        if (str == "DAILYGEM") rt = RewardType.DailyCherries;
        if (str == "SHOPITEM") rt = RewardType.ShopItem;
        return rt;
    }

}

[System.Serializable]
public class JsonImport_TaskItem
{
    public string TaskType;
    public int Value;
    public string RewardType;
    public int RewardValue;

    /// <summary>
    /// taskDef.reward must already exist, because its fields are written directly instead of being
    /// replaced.
    /// </summary>
    public void FillCorrespondingData(Pop_TaskDef taskDef)
    {
        taskDef.type = JsonImportClasses.TaskTypeFromSpreadsheetString(this.TaskType);
        taskDef.value = this.Value;
        taskDef.reward.rewardType = JsonImportClasses.RewardTypeFromSpreadsheetString(this.RewardType);
        taskDef.reward.rewardValue = this.RewardValue;
    }
}


[System.Serializable]
public class JsonImport_LevelInfo
{
    public string GameType;
    public int Level;
    public string Name;
    public int XpLevel;
    public int BetCost;
    public int LineScore1;
    public int LineScore2;
    public int LineScore3;
    public int MinCards;
    public int MaxCards;
    public int MinBets;
    public int MaxBets;
    public int BetIncrement;
    public int XpMultiplier;
    public float PowerupCostMultiplier;
    public string MusicName;

    /// <summary>
    /// The spreadsheet Name goes to levelName. The music is looked up by name in GlobalDatabase
    /// rather than copied.
    /// </summary>
    public void FillCorrespondingData(LevelInfo levelInfo)
    {
        levelInfo.GameType = this.GameType;
        levelInfo.levelName = this.Name;
        levelInfo.XpLevel = this.XpLevel;
        levelInfo.BetCost = this.BetCost;
        levelInfo.LineScore1 = this.LineScore1;
        levelInfo.LineScore2 = this.LineScore2;
        levelInfo.LineScore3 = this.LineScore3;
        levelInfo.MinCards = this.MinCards;
        levelInfo.MaxCards = this.MaxCards;
        levelInfo.MinBets = this.MinBets;
        levelInfo.MaxBets = this.MaxBets;
        levelInfo.BetIncrement = this.BetIncrement;
        levelInfo.XpMultiplier = this.XpMultiplier;
        levelInfo.PowerupCostMultiplier = this.PowerupCostMultiplier;


        levelInfo.audioClip = GlobalDatabase.GetAsset().GetMusicClipByName(this.MusicName);



    }
}

[System.Serializable]
public class JsonImport_XpUpgradeInfo
{
    public int MaxLevel;
    public int GemReward;
    public int CashReward;

    public void FillCorrespondingData(XPUpgradeInfo xpUpgradeInfo)
    {
        xpUpgradeInfo.cashReward = this.CashReward;
        xpUpgradeInfo.gemReward = this.GemReward;
        xpUpgradeInfo.maxLevel = this.MaxLevel;

    }
}

[System.Serializable]
public class JsonImport_XpIapBonuses
{
    public int MaxLevel;
    public int IapBonusPercent;

    /// <summary>
    /// Copies this row's values into another instance of the same type.
    /// </summary>
    public void FillCorrespondingData(JsonImport_XpIapBonuses info)
    {
        info.MaxLevel = this.MaxLevel;
        info.IapBonusPercent = this.IapBonusPercent;

    }
}

[System.Serializable]
public class JsonImport_XpIapLevels
{
    public int XpLevel;
    public int Xp;


    /// <summary>
    /// Copies this row's values into another instance of the same type.
    /// </summary>
    public void FillCorrespondingData(JsonImport_XpIapLevels info)
    {
        info.XpLevel = this.XpLevel;
        info.Xp = this.Xp;

    }
}

[System.Serializable]
public class JsonImport_ShopItem
{
    public int Index;
    public string ItemName;
    public string ItemCategory;
    public int XpLevel;
    public int Coins;
    public string IsReward;
    public string RewardGroup;
    public string ShopSprite;
    public string GameSprite;
    public int GroupIndex;
    /// <summary>
    /// IsReward is parsed with BoolFromSpreadsheetString, so any text other than true or false, in
    /// any case, logs an error and is stored as false.
    /// </summary>
    public void FillCorrespondingData(Pop_BuyableDef buyableDef)
    {
        buyableDef.importedIndex = this.Index;
        buyableDef.displayName = this.ItemName;
        buyableDef.category = JsonImportClasses.BuyableCategoryFromSpreadsheetString(this.ItemCategory);
        buyableDef.requiredXPLevel = this.XpLevel;
        buyableDef.price = this.Coins;
        buyableDef.isReward = JsonImportClasses.BoolFromSpreadsheetString(this.IsReward);
        buyableDef.rewardGroup = this.RewardGroup;
        buyableDef.groupIndex = this.GroupIndex;

 
      // Both sprite names are looked up in this one folder through TNUtils.FindSprite.
      string folder = "/_GameAssets/_BingoPop/Textures/";

        buyableDef.shopSprite = TNUtils.FindSprite(folder, this.ShopSprite);
        buyableDef.gameSprite = TNUtils.FindSprite(folder, this.GameSprite);


    }
}
