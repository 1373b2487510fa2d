/*
 * Turns every analytics call into one "Analytics: " line in Unity's log. Nothing else is done with
 * the data, so callers get no result back.
 */
using UnityEngine;

/// <summary>
/// Analytics: each screen, event and currency change is written to the log ("Analytics: ...").
/// </summary>
public static class TNAnalytics
{
	public static void LogScreen(string screenName)
	{
		Write("screen " + screenName);
	}

	public static void LogEvent(string category, string action, string label)
	{
		Write("event " + category + " " + action + " " + label);
	}

	public static void LogEvents(string eventName, params TNAnalyticsParam[] parameters)
	{
		// Each parameter is written through its ToString, separated by ", "; with no parameters
		// the line ends after the event name and a space.
		Write("event " + eventName + " " + string.Join(", ", (object[])parameters));
	}

	public static void GainCurrency(TNAnalyticsCurrency currency, string source, int amount)
	{
		Write("gain " + amount + " " + CurrencyName(currency) + " from " + source);
	}

	public static void SpendCurrency(TNAnalyticsCurrency currency, string sink, int amount)
	{
		Write("spend " + amount + " " + CurrencyName(currency) + " on " + sink);
	}

	static string CurrencyName(TNAnalyticsCurrency currency)
	{
		switch (currency)
		{
			case TNAnalyticsCurrency.Coins:
				return "coins";
			case TNAnalyticsCurrency.Gems:
				return "gems";
			default:
				// Any currency other than Coins or Gems is written as "item".
				return "item";
		}
	}

	static void Write(string message)
	{
		Debug.Log("Analytics: " + message);
	}
}
