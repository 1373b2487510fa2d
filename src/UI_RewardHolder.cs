/*
 * Builds one UI_RewardHolderItem per tier of a RewardGroup and marks the player's progress through
 * them. InitFromController must run first: it creates the rows in a new selection group and
 * selects the first. UpdateFromController then fills each row's text and icon and sets its
 * completed or current marker from the level.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;

public class UI_RewardHolder : MonoBehaviour
{
	[SerializeField] private UI_RewardHolderItem rewardHolderItemPrefab;
	[SerializeField] private GameObject itemContainerGO;

	UI_SelectionGroup rewardSelectionGroup;
	RewardGroup currentRewardGroup;
	string amountPostfix;

	public void InitFromController( RewardGroup _rewardGroup, string _amountPostfix )
	{
		this.DeleteAllButtons();
		rewardSelectionGroup = new UI_SelectionGroup();
		currentRewardGroup = _rewardGroup;

		InitRewardItemGroup( _amountPostfix );
	}

	public void UpdateFromController( LevelAndValue levelAndValue )
	{
		UpdateRewardItemGroup( levelAndValue );
	}

	void DeleteAllButtons()
	{
		UI_Selectable_Base[] children = itemContainerGO.GetComponentsInChildren<UI_Selectable_Base>();
		foreach ( UI_Selectable_Base go in children )
		{
			Destroy( go.gameObject );
		}
	}

	void InitRewardItemGroup( string _amountPostfix )
	{
		this.amountPostfix = _amountPostfix;

		this.DeleteAllButtons();

		rewardSelectionGroup.selectableItems = new System.Collections.Generic.List<UI_Selectable_Base>();
		for ( int i = 0; i < currentRewardGroup.items.Count; i++ )
		{
			UI_RewardHolderItem rewardItem = Instantiate( rewardHolderItemPrefab );
			// Assigning parent keeps the world position, so the scale is reset to one afterwards.
			rewardItem.transform.parent = itemContainerGO.transform;
			rewardItem.transform.localScale = Vector3.one;

			rewardSelectionGroup.selectableItems.Add( rewardItem );
		}

		rewardSelectionGroup.Init();
		rewardSelectionGroup.SetSelection( 0 );
	}

	void UpdateRewardItemGroup( LevelAndValue levelAndValue )
	{
		int lvl = levelAndValue.level;

		// Rows and tiers share the index i, so the group must be the one passed to
		// InitFromController. At level 2 with 4 tiers, tiers 0 and 1 are completed, 2 is current
		// and 3 is neither.
		for ( int i = 0; i < currentRewardGroup.items.Count; i++ )
		{
			UI_RewardHolderItem rewardItem = (UI_RewardHolderItem)rewardSelectionGroup.selectableItems[i];
			RewardItem ri = currentRewardGroup.GetItem( i );
			// A valueNeeded of 500 with postfix XP reads 500 XP.
			rewardItem.amtNeededText.text = ri.valueNeeded.ToString() + " " + amountPostfix;
			rewardItem.SetImageSpriteAndText( ri );

			if ( i < lvl )
			{
				rewardItem.currentImage.gameObject.SetActive( false );
				rewardItem.completedImage.gameObject.SetActive( true );
			}
			else if ( i == lvl )
			{
				rewardItem.currentImage.gameObject.SetActive( true );
				rewardItem.completedImage.gameObject.SetActive( false );
			}
			else
			{
				rewardItem.currentImage.gameObject.SetActive( false );
				rewardItem.completedImage.gameObject.SetActive( false );
			}
		}
	}
}
