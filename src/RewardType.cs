/// <summary>
/// What a reward item pays; InstantCherry is the gem reward. The value order indexes reward
/// sprite arrays.
/// </summary>
public enum RewardType
{
	InstantCherry,
	InstantCoins,
	DailyCherries,
	ShopItem
}
