/*
 * Serializable named set of grid cells. ToString returns the name plus the cell count in
 * parentheses when cells exist.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


//Holds info about one line type (c1,c2,c3,c4)
[Serializable]
public class BingoLineDef
{
	[SerializeField]
	public string name;
	[SerializeField]
	public List<IntVector2> cells;

	public override string ToString()
	{
		string r = name;
		if (cells != null)
		{
			r = r + " (" + cells.Count + ")";
		}
		return r;
	}
}
