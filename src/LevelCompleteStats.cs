/// <summary>
/// The results of the round just played, filled by the level controller and shown by the
/// level-over screen.
/// </summary>
public static class LevelCompleteStats
{
	/// <summary>
	/// These fields are static and last for the whole session, so the previous round's values stay
	/// until Reset runs.
	/// </summary>
	public static bool success;
	public static bool shouldAutoReplay;
	public static bool shouldShowAd;
	public static bool newLevelUnlocked;
	public static bool xpLevelAwarded;
	public static bool treasureCollectedInLevel;

	public static int levelCash;
	public static int levelGems;
	public static int levelXP;
	public static int levelSingleLines;
	public static int levelDoubleLines;
	public static int levelTripleLines;
	public static int levelGalleryTokens;
	public static int levelMegaTokens;
	public static int levelCollectedStickers;
	public static int levelCollectedStickersScore;
	public static int levelLottoPrize;
	public static int levelScore;
	public static float levelTime;
	public static int difficultyLevel;

	/// <summary>
	/// Sets every field back to false or zero; a new field must be added here too, or it carries
	/// over from one round to the next.
	/// </summary>
	public static void Reset()
	{
		success = false;
		shouldAutoReplay = false;
		shouldShowAd = false;
		newLevelUnlocked = false;
		xpLevelAwarded = false;
		treasureCollectedInLevel = false;

		levelCash = 0;
		levelGems = 0;
		levelXP = 0;
		levelSingleLines = 0;
		levelDoubleLines = 0;
		levelTripleLines = 0;
		levelGalleryTokens = 0;
		levelMegaTokens = 0;
		levelCollectedStickers = 0;
		levelCollectedStickersScore = 0;
		levelLottoPrize = 0;
		levelScore = 0;
		levelTime = 0;
		difficultyLevel = 0;
	}
}
