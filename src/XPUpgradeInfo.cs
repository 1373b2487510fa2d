/// <summary>
/// One tier of the XP level-up award: the gems and coins paid for levels up to maxLevel.
/// </summary>
[System.Serializable]
public class XPUpgradeInfo
{
	public int maxLevel;
	public int gemReward;
	public int cashReward;
}
