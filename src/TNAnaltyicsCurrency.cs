/// <summary>
/// Currencies named in analytics events. The code spells them several ways; the spellings of one
/// currency share its value.
/// </summary>
public enum TNAnaltyicsCurrency
{
	Coins = 0,
	COINS = Coins,
	Cash = Coins,
	CASH = Coins,
	Gems = 1,
	GEMS = Gems,
	Gem = Gems,
	ITEM = 2
}
