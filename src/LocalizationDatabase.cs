using UnityEngine;

/// <summary>
/// The text translations. The game ships in one language, so a key translates to itself.
/// </summary>
public class LocalizationDatabase : ScriptableObject
{
	private static LocalizationDatabase asset;

	public static LocalizationDatabase GetAsset()
	{
		if (asset == null)
		{
			asset = ScriptableObject.CreateInstance<LocalizationDatabase>();
		}
		return asset;
	}

	public string TranslateString(string key, string language)
	{
		return key;
	}
}
