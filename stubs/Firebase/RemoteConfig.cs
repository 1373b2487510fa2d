// Stand-in for Firebase Remote Config (Firebase.RemoteConfig, the older static API). There is no server to fetch
// from: a fetch succeeds with nothing new, so every value is the default the game set.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
	public static class FirebaseRemoteConfig
	{
		static readonly Dictionary<string, object> defaults = new Dictionary<string, object>();

		public static ConfigSettings Settings { get; set; } = new ConfigSettings();

		public static void SetDefaults(IDictionary<string, object> values)
		{
			defaults.Clear();
			foreach (KeyValuePair<string, object> pair in values)
			{
				defaults[pair.Key] = pair.Value;
			}
		}

		public static Task FetchAsync()
		{
			return Task.CompletedTask;
		}

		public static Task FetchAsync(TimeSpan cacheExpiration)
		{
			return Task.CompletedTask;
		}

		/// <summary>False: a fetch never brings values to activate.</summary>
		public static bool ActivateFetched()
		{
			return false;
		}

		public static ConfigValue GetValue(string key)
		{
			defaults.TryGetValue(key, out object value);
			return new ConfigValue(Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty);
		}
	}

	public sealed class ConfigSettings
	{
		public bool IsDeveloperMode { get; set; }
	}

	/// <summary>A value as text, read in the type asked for (0 / false when it doesn't read as one).</summary>
	public struct ConfigValue
	{
		readonly string text;

		internal ConfigValue(string text)
		{
			this.text = text;
		}

		public long LongValue => long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out long v) ? v : 0;

		public bool BooleanValue => string.Equals(text, "true", StringComparison.OrdinalIgnoreCase) || text == "1";
	}
}
