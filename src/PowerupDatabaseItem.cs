/*
 * One powerup definition set in the inspector, with accessors for its in-game sprite, name and
 * localized description.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PowerupDatabaseItem
{
	[SerializeField] public string spreadsheetID;
	[SerializeField] public GameVars_Bingo.PowerupScarcity scarcity;
	[SerializeField] public GameVars_Bingo.PowerupType type;
	[SerializeField] public int value;
	[SerializeField] public Sprite iconSprite;
	[SerializeField] public Sprite gameSprite;
	[SerializeField] public int time;
	[SerializeField] public string description;
	[SerializeField] public string displayName;
	[SerializeField] public bool isActive;

	public Sprite GetGameSprite()
	{
		// Falls back to the icon when no separate game sprite is set.
		if( gameSprite!=null )
		{
			return gameSprite;
		}

		return iconSprite;
	}

	public string GetDisplayName()
	{
		return displayName;
	}

	public string GetDescription()
	{
		// The description field is a key translated into the current language, while the display
		// name is returned untranslated.
		return LocalizationDatabase.GetAsset().TranslateString( description, GameVars.currentLanguage );
	}

	public override string ToString()
	{
		return spreadsheetID + " : " + type.ToString() + " " + scarcity.ToString() + "  :  " + displayName;
	}
}
