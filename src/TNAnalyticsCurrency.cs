/// <summary>
/// Currencies named in analytics events.
/// </summary>
public enum TNAnalyticsCurrency
{
	Coins = 0,
	Gems = 1,
	Item = 2
}
