/*
 * Shows an XP level-up award panel after a level, with gem and cash amounts chosen by tier from
 * the xp upgrade table. Pressing its button spawns the reward overlay with both items and removes
 * the panel.
 */
using UnityEngine;
using TMPro;
using AdvancedInspector;
using System.Collections.Generic;

public class UI_XpLevelUpOverlay : MonoBehaviour 
{  
	[SerializeField] 
	UnityEngine.UI.Button		button;
	
	[SerializeField] 
	TextMeshProUGUI				xpLevelText;

	[SerializeField] 
	TextMeshProUGUI				coinsText;

	[SerializeField] 
	TextMeshProUGUI				gemsText;
	
	[SerializeField] 
	[Group("Links")]
	Pop_RewardOverlay 		rewardOverlayPrefab;
	[SerializeField] 
	[Group("Links")]
	Canvas					canvas;

	[SerializeField] 
	[Group("Links")]
	AudioPlayerGroup		audioGroup;

	/// <summary>
	/// These defaults stay in use when the upgrade table is empty.
	/// </summary>
	int numGems = 20;
	int numCash = 1000;
	void Start()
	{
		// The overlay is removed unless hasComeFromUI and xpLevelAwarded are both set.
		bool keepOverlay = true;
		if(!GameVars.hasComeFromUI)	
			keepOverlay = false;
		
		if(!LevelCompleteStats.xpLevelAwarded) 	
			keepOverlay = false;

		if(!keepOverlay)
		{
			Destroy(gameObject);
			return;
		}
		
		audioGroup.Play("Appear");

		// listen for ui button
		UIHelper.AddButton(button, ButtonPressed, true);

		// ui
		int xpLevel = GameVars.bingo.GetXPLevel();
		xpLevelText.text = "Now Level " + (xpLevel+1).ToString();
		
		int numLevels = GlobalDatabase.GetAsset().xpUpgradeInfo.Count;
		// Takes the first tier whose maxLevel is at least the player's level, or the last tier if
		// none is. For example, with maxLevels 5 and 10 and player level 12, the second tier is
		// used.
		for( int i=0; i<numLevels; i++ )
		{
			XPUpgradeInfo x = GlobalDatabase.GetAsset().xpUpgradeInfo[i];
			if(xpLevel <= x.maxLevel || i == numLevels-1 )
			{
				numGems = x.gemReward;
				numCash = x.cashReward;
				break;
			}
		}
		coinsText.text = numCash.ToString() + " Coins Awarded";
		gemsText.text = numGems.ToString() + " Gems Awarded";

		// move the thing on
		transform.localPosition = new Vector3(0,0,0);
	}

	void ButtonPressed(GameObject go)
	{	
		RewardItem item1 = new RewardItem();
		item1.rewardType = RewardType.InstantCherry;
		item1.rewardValue = numGems;
		
		RewardItem item2 = new RewardItem();
		item2.rewardType = RewardType.InstantCoins;
		item2.rewardValue = numCash;
		
		List<RewardItem> itemList = new List<RewardItem>();
		itemList.Add(item1);
		itemList.Add(item2);
		
		List<string> messageList = new List<string>();
		messageList.Add("XP Levelup Award 1");
		messageList.Add("XP Levelup Award 2");
		
		// show overlay
		Pop_RewardOverlay reward = Instantiate(rewardOverlayPrefab);
		
		// Messages and items are paired by their position in the two lists.
		reward.InitFromButton(canvas.transform, messageList, itemList);
		
		Destroy(gameObject);
	}

	void Update()
	{

	}
}
