using TMPro;
using UnityEngine;

/// <summary>
/// Shows progress along a reward track: a title, the level reached, and value against the amount
/// the current level needs.
/// </summary>
public class UI_LevelAndValueBox : MonoBehaviour
{
	[SerializeField]
	public TextMeshProUGUI titleText;
	[SerializeField]
	public TextMeshProUGUI levelText;
	[SerializeField]
	public TextMeshProUGUI valueText;

	/// <summary>
	/// valueResetsPerLevel: the value counts from 0 at each level (else it is a running total and
	/// the range starts at the previous level's amount).
	/// </summary>
	public void InitFromController(string title, LevelAndValue levelAndValue, RewardGroup rewardGroup, bool valueResetsPerLevel = false)
	{
		IntVector2 minMax = GetMinMaxValues(levelAndValue, rewardGroup, valueResetsPerLevel);
		int numLevels = rewardGroup.GetNumItems();
		int shownLevel = Mathf.Min(levelAndValue.level + 1, numLevels);

		if (titleText != null)
		{
			titleText.text = title;
		}
		if (levelText != null)
		{
			levelText.text = levelAndValue.IsComplete(rewardGroup) ? "Complete" : "Level " + shownLevel + "/" + numLevels;
		}
		if (valueText != null)
		{
			valueText.text = levelAndValue.value + "/" + minMax.y;
		}
	}

	/// <summary>The value range of the current level (x = start, y = amount needed).</summary>
	public static IntVector2 GetMinMaxValues(LevelAndValue levelAndValue, RewardGroup rewardGroup, bool valueResetsPerLevel)
	{
		int numLevels = rewardGroup.GetNumItems();
		if (numLevels == 0)
		{
			return new IntVector2(0, 0);
		}
		int level = Mathf.Clamp(levelAndValue.level, 0, numLevels - 1);
		int max = rewardGroup.GetItem(level).valueNeeded;
		if (valueResetsPerLevel)
		{
			return new IntVector2(0, max);
		}
		int min = 0;
		if (levelAndValue.IsComplete(rewardGroup))
		{
			min = max;
		}
		else if (level > 0)
		{
			min = rewardGroup.GetItem(level - 1).valueNeeded;
		}
		return new IntVector2(min, max);
	}
}
