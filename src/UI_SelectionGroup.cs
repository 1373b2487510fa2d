using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An ordered list of selectable items with one selected at a time. Init numbers the items;
/// SetSelection marks one and unmarks the rest.
/// </summary>
[System.Serializable]
public class UI_SelectionGroup
{
	[SerializeField]
	public List<UI_Selectable_Base> selectableItems = new List<UI_Selectable_Base>();

	public void Init()
	{
		if (selectableItems == null)
		{
			selectableItems = new List<UI_Selectable_Base>();
		}
		for (int i = 0; i < selectableItems.Count; i++)
		{
			selectableItems[i].index = i;
		}
	}

	public int NumItems()
	{
		return selectableItems == null ? 0 : selectableItems.Count;
	}

	public UI_Selectable_Base GetItem(int index)
	{
		return selectableItems[index];
	}

	public void SetSelection(int index)
	{
		for (int i = 0; i < NumItems(); i++)
		{
			selectableItems[i].SetSelected(i == index);
		}
	}
}
