using UnityEngine;

/// <summary>
/// A UI_LevelAndValueBox with the whole reward track listed beside it (a UI_RewardHolder2).
/// </summary>
public class UI_LevelAndValueBox2 : UI_LevelAndValueBox
{
	[SerializeField]
	public UI_RewardHolder2 rewardHolder;

	public void InitRewardHolder(RewardGroup rewardGroup, string amountPostfix)
	{
		rewardHolder.InitFromController(rewardGroup, amountPostfix);
	}

	public void UpdateRewardHolder(LevelAndValue levelAndValue)
	{
		rewardHolder.UpdateFromController(levelAndValue);
	}
}
