/*
 * Named, ordered list of reward tiers whose lookups return null for bad indexes instead of
 * throwing.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class RewardGroup
{
	[SerializeField] public string id;
	[SerializeField] public List<RewardItem> items;

	/// <summary>
	/// A group created with new has a null list until Reset is called.
	/// </summary>
	public void Reset( string _id )
	{
		id = _id;
		items = new List<RewardItem>();
	}

	public void AddRewardItemClone( RewardItem ri )
	{
		items.Add( ri.Clone() );
	}

	public int GetNumItems()
	{
		return items.Count;
	}

	public RewardItem GetLastItem()
	{
		// On an empty group the index is -1, so this returns null.
		return GetItem( items.Count - 1 );
	}

	public RewardItem GetItem( int index )
	{
		if ( index < 0 )
		{
			return null;
		}
		if ( index >= items.Count )
		{
			return null;
		}
		return items[index];
	}

	public override string ToString()
	{
		string str = id;
		if ( items != null )
		{
			str += "   " + items.Count.ToString();
		}
		return str;
	}
}
