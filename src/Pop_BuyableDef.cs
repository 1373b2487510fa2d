using UnityEngine;

/// <summary>
/// One shop item (dauber, card skin or caller); index is its slot in the saved shop arrays.
/// </summary>
[System.Serializable]
public class Pop_BuyableDef
{
	public enum Category
	{
		Dauber,
		CardSkin,
		Caller
	}

	public int index;
	public int importedIndex;
	public string displayName;
	public Category category;
	public int requiredXPLevel;
	public int price;
	public bool isReward;
	public string rewardGroup;
	public int groupIndex;
	public Sprite shopSprite;
	public Sprite gameSprite;
}
