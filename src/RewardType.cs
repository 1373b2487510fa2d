/// <summary>
/// What a reward item pays. A gem reward stands under three names in the code (InstantCherry,
/// MegaCherries, InstantGems); they are one value, so every gem reward pays and shows as gems.
/// The value order indexes reward sprite arrays.
/// </summary>
public enum RewardType
{
	InstantCherry,
	MegaCherries = InstantCherry,
	InstantGems = InstantCherry,
	InstantCoins,
	DailyCherries,
	ShopItem
}
