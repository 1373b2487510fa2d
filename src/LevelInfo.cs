using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One bingo zone (or mega bingo room): its costs, line scores and music, and for a zone its
/// five pictures (names, files and the picture-token reward group).
/// </summary>
[System.Serializable]
public class LevelInfo
{
	public string GameType;
	public string levelName;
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
	public AudioClip audioClip;

	public List<string> imageNames = new List<string>();
	public List<string> fileNames = new List<string>();
	public RewardGroup rewardGroup = new RewardGroup();

	/// <summary>
	/// XpLevel in the data is the shown (1-based) level; this is the 0-based player level.
	/// </summary>
	public int GetXpLevelIndex()
	{
		return XpLevel - 1;
	}
}
