/// <summary>
/// The player's lifetime statistics; the value is the index into GameVars_Bingo.statsLevels,
/// so new stats go at the end.
/// </summary>
public enum GlobalStat
{
	Rounds,
	Cards,
	MissedBalls,
	Daubs,
	Stickers,
	PictureTokens,
	PowerupsUsed,
	SingleBingos,
	DoubleBingos,
	TripleBingos,
	Treasures,
	StandardDraws,
	PremuimDraws,
	CoinPacksBought,
	GemPacksBought,
	GemsSpent,
	GemsWon,
	GemsBought
}
