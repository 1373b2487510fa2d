/*
 * Player save data kept as plain serializable fields and converted to and from JSON with Unity's
 * JsonUtility. InitForGame puts an existing instance into new-game state. It clears the arrays in
 * place, so they must already be allocated at their intended lengths. It then marks three shop
 * entries as owned and selected, locks every level but the first and sets the gem counts from
 * GameVars_Bingo.initialGems. InitForGame leaves several fields as they were: userID, userName,
 * saveChunkVersion, firstRunTime, dailyTaskStartTime, weeklyTaskStartTime, gemMineDailyStartTime
 * and lastGiftSentTime.
 */
using UnityEngine;

[System.Serializable]
public class SaveState_GameVars {
    [SerializeField] public string userID;
    [SerializeField] public string userName;

    [SerializeField] public int saveChunkVersion;

    /// <summary>
    /// Index-matched arrays whose lengths are never changed here. InitForGame only overwrites their
    /// existing entries.
    /// </summary>
    [SerializeField] public int[] levelAmountRevealed;
    [SerializeField] public bool[] levelsLocked;

    [SerializeField] public bool[] ownedShopItems;
    [SerializeField] public bool[] selectedShopItems;

    [SerializeField] public LevelAndValue[] levelNumPuzzlePieces;
    [SerializeField] public int[] levelNewPiecesToReveal;

    [SerializeField] public int[] stickersCollected;

    /// <summary>
    /// These are the per-task progress arrays that the task controller reads and adds to, index by
    /// index, against its task lists.
    /// </summary>
    [SerializeField] public int[] dailyTaskLevels;
    [SerializeField] public int[] weeklyTaskLevels;

    [SerializeField] public int[] statsLevels;

    [SerializeField] public bool hasShownIngameHelp;
    [SerializeField] public bool hasShownLevelSelectHelp;

    [SerializeField] public int gems;
    [SerializeField] public int displayGems;
    [SerializeField] public int xp;
    [SerializeField] public int zoneIndex;
    [SerializeField] public int numCardsIndex;
    [SerializeField] public int totalScore;

    [SerializeField] public LevelAndValue stickers_levelAndValue;

    [SerializeField] public LevelAndValue slotMachine_levelAndValue;
    [SerializeField] public LevelAndValue stars_levelAndValue;
    [SerializeField] public LevelAndValue treasure_levelAndValue;
    [SerializeField] public int numGemsMined;
    [SerializeField] public int bonusDailyGems;
    [SerializeField] public int wheelOfFortuneBetLevel;
    /// <summary>
    /// Times are stored as long because JsonUtility does not serialize System.DateTime. Their
    /// encoding is set by the code that writes them.
    /// </summary>
    [SerializeField] public long firstRunTime;
    [SerializeField] public long dailyTaskStartTime;
    [SerializeField] public long weeklyTaskStartTime;

    /// <summary>
    /// InitForGame clears this flag but keeps firstRunTime's stored value.
    /// </summary>
    [SerializeField] public bool firstRunTimeHasBeenSet;
    [SerializeField] public int numNewPicturesInGallery;
    [SerializeField] public int highestXpLevelReached;
    [SerializeField] public int numDailyGemsCollected;
    [SerializeField] public long gemMineDailyStartTime;
    [SerializeField] public long lastGiftSentTime;

    // methods
    public void InitForGame() {
        // Each array is cleared element by element, so a null array throws a
        // NullReferenceException, and a length of zero is simply skipped.
        for ( int i = 0; i < this.levelAmountRevealed.Length; i++ ) {
            this.levelAmountRevealed[i] = 0;
        }

        for ( int i = 0; i < this.ownedShopItems.Length; i++ ) {
            this.ownedShopItems[i] = false;
        }

        for ( int i = 0; i < this.selectedShopItems.Length; i++ ) {
            this.selectedShopItems[i] = false;
        }

        for ( int i = 0; i < this.levelNumPuzzlePieces.Length; i++ ) {
            this.levelNumPuzzlePieces[i] = LevelAndValue.Zero();
        }

        for ( int i = 0; i < this.levelNewPiecesToReveal.Length; i++ ) {
            this.levelNewPiecesToReveal[i] = 0;
        }

        for ( int i = 0; i < this.stickersCollected.Length; i++ ) {
            this.stickersCollected[i] = 0;
        }

        for ( int i = 0; i < this.dailyTaskLevels.Length; i++ ) {
            this.dailyTaskLevels[i] = 0;
        }

        for ( int i = 0; i < this.weeklyTaskLevels.Length; i++ ) {
            this.weeklyTaskLevels[i] = 0;
        }

        for ( int i = 0; i < this.statsLevels.Length; i++ ) {
            this.statsLevels[i] = 0;
        }

        // ownedShopItems and selectedShopItems need at least 28 entries, or the writes at these
        // indices throw IndexOutOfRangeException.
        int index = 0;
        this.ownedShopItems[index] = true;
        this.selectedShopItems[index] = true;

        index = 21;
        this.ownedShopItems[index] = true;
        this.selectedShopItems[index] = true;

        index = 27;
        this.ownedShopItems[index] = true;
        this.selectedShopItems[index] = true;

        for ( int i = 0; i < this.levelsLocked.Length; i++ ) {
            this.levelsLocked[i] = true;
        }

        // levelsLocked must hold at least one entry for the first level to be unlocked.
        this.levelsLocked[0] = false;

        this.totalScore = 0;

        this.hasShownIngameHelp = false;
        this.hasShownLevelSelectHelp = false;

        this.zoneIndex = 0;
        this.numCardsIndex = 0;

        // gems and displayGems start equal, so the shown count matches the real one at the start
        // of a new game.
        this.gems = this.displayGems = GameVars_Bingo.initialGems;
        this.xp = 0;

        this.slotMachine_levelAndValue = new LevelAndValue();
        this.stickers_levelAndValue = new LevelAndValue();
        this.stars_levelAndValue = new LevelAndValue();
        this.treasure_levelAndValue = new LevelAndValue();
        this.numGemsMined = 0;
        this.bonusDailyGems = 0;
        this.wheelOfFortuneBetLevel = 0;
        this.highestXpLevelReached = 0;
        this.firstRunTimeHasBeenSet = false;
        this.numNewPicturesInGallery = 0;
        this.numDailyGemsCollected = 0;
    }

    public static SaveState_GameVars NewFromJson( string j ) {
        // Only public or [SerializeField] fields of serializable types take part in JsonUtility's
        // conversion. Properties are not read.
        return JsonUtility.FromJson<SaveState_GameVars>( j );
    }

    public string ToJson() {
        // Produces compact JSON, because prettyPrint defaults to false.
        return JsonUtility.ToJson( this );
    }
}
