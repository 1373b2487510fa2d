/*
 * Stores the save as key/value text. Values are written as invariant-culture strings, with bools
 * as 1/0 and LevelAndValue as "level,value", into one shared dictionary. EndSaveChunk writes that
 * dictionary to PlayerPrefs, and StartLoadChunk fills it again from there. Saving and loading
 * share the dictionary, so chunks must be handled one at a time: Start, then AddVar or GetVar
 * calls, then End. The version arguments are neither stored nor checked.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// The player's save, kept in chunks of key/value pairs. A chunk is gathered between
/// StartSaveChunk and EndSaveChunk and stored as one PlayerPrefs string ("key=value" lines)
/// under "SaveData." + the chunk name; StartLoadChunk reads it back for GetVar.
/// </summary>
public static class SaveData
{
	const string prefsPrefix = "SaveData.";

	static string chunkName;
	static Dictionary<string, string> chunkVars = new Dictionary<string, string>();

	/// <summary>
	/// Saves the whole game.
	/// </summary>
	public static void SaveAll()
	{
		GameVars.Save();
	}

	public static bool HasChunk(string name)
	{
		return PlayerPrefs.HasKey(prefsPrefix + name);
	}

	//----------------------------------------------------------------
	public static void StartSaveChunk(string name, int version)
	{
		// Starting a chunk discards anything that was added but never ended.
		chunkName = name;
		chunkVars = new Dictionary<string, string>();
	}

	public static void AddVar(string key, int value)
	{
		// A repeated key keeps the last value given.
		chunkVars[key] = value.ToString(CultureInfo.InvariantCulture);
	}

	public static void AddVar(string key, long value)
	{
		chunkVars[key] = value.ToString(CultureInfo.InvariantCulture);
	}

	public static void AddVar(string key, bool value)
	{
		chunkVars[key] = value ? "1" : "0";
	}

	public static void AddVar(string key, LevelAndValue value)
	{
		if (value == null)
		{
			// A null value is stored as the level and value of LevelAndValue.Zero().
			value = LevelAndValue.Zero();
		}
		chunkVars[key] = value.level.ToString(CultureInfo.InvariantCulture) + "," + value.value.ToString(CultureInfo.InvariantCulture);
	}

	public static void EndSaveChunk()
	{
		StringBuilder sb = new StringBuilder();
		foreach (KeyValuePair<string, string> kv in chunkVars)
		{
			// A key containing '=' or a newline, or a value containing a newline, does not read
			// back as it was written.
			sb.Append(kv.Key).Append('=').Append(kv.Value).Append('\n');
		}
		// This updates PlayerPrefs only; it is written to disk on PlayerPrefs.Save or when the
		// application quits.
		PlayerPrefs.SetString(prefsPrefix + chunkName, sb.ToString());
		chunkName = null;
		chunkVars = new Dictionary<string, string>();
	}

	//----------------------------------------------------------------
	/// <summary>
	/// Reads a stored chunk; a chunk never saved reads as empty, so every GetVar gives its default.
	/// </summary>
	public static void StartLoadChunk(string name, int version)
	{
		chunkVars = new Dictionary<string, string>();
		string text = PlayerPrefs.GetString(prefsPrefix + name, string.Empty);
		foreach (string line in text.Split('\n'))
		{
			int eq = line.IndexOf('=');
			// eq > 0 skips blank lines, including the empty piece after the last newline, as well
			// as lines with an empty key.
			if (eq > 0)
			{
				chunkVars[line.Substring(0, eq)] = line.Substring(eq + 1);
			}
		}
	}

	public static int GetVar(string key, int defaultValue)
	{
		string s;
		int v;
		// A missing key, or text that is not an in-range whole number such as "3000000000", gives
		// the default.
		if (chunkVars.TryGetValue(key, out s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v))
		{
			return v;
		}
		return defaultValue;
	}

	public static long GetVar(string key, long defaultValue)
	{
		string s;
		long v;
		if (chunkVars.TryGetValue(key, out s) && long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v))
		{
			return v;
		}
		return defaultValue;
	}

	public static bool GetVar(string key, bool defaultValue)
	{
		string s;
		// Anything other than exactly "1" or "0" gives the default.
		if (chunkVars.TryGetValue(key, out s) && (s == "1" || s == "0"))
		{
			return s == "1";
		}
		return defaultValue;
	}

	public static LevelAndValue GetVar(string key, LevelAndValue defaultValue)
	{
		string s;
		if (chunkVars.TryGetValue(key, out s))
		{
			string[] parts = s.Split(',');
			int level, value;
			// Exactly two comma-separated ints are needed; otherwise defaultValue is returned as
			// passed, even if it is null.
			if (parts.Length == 2
				&& int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out level)
				&& int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
			{
				LevelAndValue lv = new LevelAndValue();
				lv.level = level;
				lv.value = value;
				return lv;
			}
		}
		return defaultValue;
	}

	public static void EndLoadChunk()
	{
		chunkVars = new Dictionary<string, string>();
	}
}
