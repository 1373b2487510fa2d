/*
 * Fills a scrolling list with one entry per reward in a reward group and marks each entry as done,
 * current or upcoming based on level progress. InitFromController must run first: it stores the
 * group and creates the entries that UpdateFromController later fills in and scrolls to. The
 * entries are held in a selection group whose order matches the reward group's items.
 */
using UnityEngine;
using System.Collections.Generic;
using AdvancedInspector;
using UnityEngine.UI;
using TMPro;

public class UI_RewardHolder2 : MonoBehaviour
{
	[SerializeField]
	private UI_RewardHolderItem2 rewardHolderItemPrefab;

	[SerializeField]
	private GameObject itemContainerGO;

    [SerializeField]
    private ScrollRect scrollRect;
	
    private bool isVisible;
	private UI_SelectionGroup rewardSelectionGroup;
	private RewardGroup currentRewardGroup;

	private string amountPostfix;

	public void InitFromController(RewardGroup _rewardGroup, string _amountPostfix)
	{
		DeleteAllButtons();

		rewardSelectionGroup = new UI_SelectionGroup();

		currentRewardGroup = _rewardGroup;

		InitRewardItemGroup(_amountPostfix);
		SetVisibility(true);
        SetPos(0, 0);
	}

	public void ToggleVisibility()
	{
		isVisible = !isVisible;
		SetVisibility(isVisible);
	}

	public void SetVisibility(bool visible)
	{
		isVisible = visible;
	}

    private void SetPos(int current, int total)
    {
        // a is a 0..1 fraction derived from current and total. 1 - a is used because a vertical
        // normalized position of 1 is the top of a ScrollRect, so a = 0 shows the top of the list.
        float a = TNUtils.ScaleToPreLimit(0, 1, 0, total-1, current);
        scrollRect.verticalNormalizedPosition = 1.0f - a;
    }

    public void UpdateFromController(LevelAndValue levelAndValue)
	{
        UpdateRewardItemGroup(levelAndValue);
        SetPos(levelAndValue.level, currentRewardGroup.GetNumItems());
    }

	private void DeleteAllButtons()
	{
		// Destroys every selectable under the container, clearing the entries from an earlier
		// group.
		var items = itemContainerGO.GetComponentsInChildren<UI_Selectable_Base>();
		foreach (var item in items)
		{
			Destroy(item.gameObject);
		}
	}

	private void InitRewardItemGroup(string _amountPostfix)
	{
		amountPostfix = _amountPostfix;
		DeleteAllButtons();
        // Entries are added in reward order, so index i here is reward i in the cast inside
        // UpdateRewardItemGroup.
        rewardSelectionGroup.selectableItems = new List<UI_Selectable_Base>();

		for (int i = 0; i < currentRewardGroup.items.Count; i++)
        {
            var item = Instantiate(rewardHolderItemPrefab);
            item.transform.SetParent(itemContainerGO.transform);
			item.transform.localScale = Vector3.one;

			rewardSelectionGroup.selectableItems.Add(item);
		}

		rewardSelectionGroup.Init();
		rewardSelectionGroup.SetSelection(0);				
	}	

	private void UpdateRewardItemGroup(LevelAndValue levelAndValue)
	{
		var lv = levelAndValue.level;
        
		for (int i = 0; i < currentRewardGroup.items.Count; i++)
		{
			var item = (UI_RewardHolderItem2)rewardSelectionGroup.selectableItems[i];

			var rewardItem = currentRewardGroup.GetItem(i);
			item.SetImageSpriteAndText(rewardItem);
            // The displayed numbers are one-based.
            item.rewardNumbertext.text = (i + 1).ToString();

            // Example: level 2 marks rewards 0 and 1 as completed, reward 2 as current, and leaves
            // the rest with neither marker.
            if (i < lv)
            {
                item.currentImage.gameObject.SetActive(false);
                item.completedImage.gameObject.SetActive(true);
            }
            else if (i == lv)
            {
                item.currentImage.gameObject.SetActive(true);
                item.completedImage.gameObject.SetActive(false);
            }
            else
            {
                item.currentImage.gameObject.SetActive(false);
                item.completedImage.gameObject.SetActive(false);
            }
        }
	}	
}
