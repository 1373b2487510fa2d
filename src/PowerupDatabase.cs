/*
 * Serializable array of all powerup definitions, with linear lookups by reference, spreadsheet ID,
 * index and scarcity.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PowerupDatabase
{
	[SerializeField] public PowerupDatabaseItem[] items;
	[SerializeField] public int[] scarcityValuesStandard;
	[SerializeField] public int[] scarcityValuesPremium;
	[SerializeField] public int[] scarcityValuesFree;
	[SerializeField] public int costStandard;
	[SerializeField] public int costPremium;

	public int GetNumItems()
	{
		return items.Length;
	}

	public int GetItemIndex( PowerupDatabaseItem item )
	{
		for ( int i = 0; i < items.Length; i++ )
		{
			if ( items[i] == item )
			{
				return i;
			}
		}

		// An item that is not found gives 0, the same result as the first item.
		return 0;
	}
	/// <summary>
	/// Returns a new list of active items whose scarcity enum value equals scarcityIndex, or an
	/// empty list if none match.
	/// </summary>
	public List<PowerupDatabaseItem> GetActiveScarcityItemsList( int scarcityIndex )
	{
		List<PowerupDatabaseItem> l = new List<PowerupDatabaseItem>();

		for ( int i = 0; i < items.Length; i++ )
		{
			PowerupDatabaseItem item = items[i];
			if ( item.isActive == true )
			{
				if ( (int)item.scarcity == scarcityIndex )
				{
					l.Add( item );
				}
			}
		}
		return l;
	}

	/// <summary>
	/// Returns the first item whose ID matches exactly, or null.
	/// </summary>
	public PowerupDatabaseItem GetItemBySpreadsheetId( string id )
	{
		for ( int i = 0; i < items.Length; i++ )
		{
			PowerupDatabaseItem item = items[i];
			if ( item.spreadsheetID == id )
			{
				return item;
			}
		}
		return null;
	}

	/// <summary>
	/// Out-of-range indexes, either negative or at least Length, give null instead of throwing.
	/// </summary>
	public PowerupDatabaseItem GetItem( int index )
	{
		if ( index < 0 )
		{
			return null;
		}

		if ( index >= items.Length )
		{
			return null;
		}

		return items[index];
	}

	public PowerupDatabaseItem GetRandomItem( int category )
	{
		int index = TNRandom.RandBetweenInt( 0, items.Length - 1 );

		return items[index];
	}
}
