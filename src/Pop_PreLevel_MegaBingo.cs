/*
 * Pre-level screen for mega bingo. It clones one row per levelInfo_MegaBingo entry into a
 * scrolling list, each row with its play cost and line wins and locked by XP level, and it shows
 * progress along the shared mega reward track. Collected tokens are spent by a coroutine that adds
 * one unit of progress per token and shows a reward overlay whenever a level completes. Refresh
 * rebuilds every label from GameVars.bingo, and playing a row spends gems, records its zone index
 * and saves.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using System.Collections.Generic;
using UnityEngine.Purchasing.Security;
using UnityEngine.UI;
using System.Resources;
using DG.Tweening;
using UnityEngine.UI.Extensions;

public class Pop_PreLevel_MegaBingo : UI_Screen_Base
{
	[SerializeField] [AdvancedInspector.Group("Links")] Pop_PreLevel_MegaBingo_LevelItem levelItemToClone;
	[SerializeField] [AdvancedInspector.Group("Links")] GameObject contentHolderGO;
	[SerializeField] [AdvancedInspector.Group("Links")] ScrollRect scrollRect;

	[SerializeField] [AdvancedInspector.Group("Rewards")] Pop_RewardOverlay rewardOverlayPrefab;
	[SerializeField] [AdvancedInspector.Group("Rewards")] Canvas canvas;
	[SerializeField] [AdvancedInspector.Group("Rewards")] UI_LevelAndValueBox2 levelAndValueBox;

	[SerializeField] [AdvancedInspector.Group("MegaTokens")]  Button useTokensButton;
	[SerializeField] [AdvancedInspector.Group("MegaTokens")]  TextMeshProUGUI textNumTokensOnButton;

	/// <summary>
	/// Filled by InitPlay; UpdatePlay and UpdateBonuses iterate it, so InitPlay must run before the
	/// first Refresh or UpdateBonuses.
	/// </summary>
	List<Pop_PreLevel_MegaBingo_LevelItem> levelItems;

	/// <summary>
	/// Set for as long as UseTokensCR runs, so that a second click cannot start an overlapping
	/// coroutine.
	/// </summary>
	bool isAwardingTiles;

	public override void InitScreen()
	{
		// Non-final builds add 2000 gems and 500 tokens every time this screen initialises.
		if (!SKUHelper.IsFinal ()) {
			GameVars.bingo.AddGems (2000);
			GameVars.bingo.numMegaTokensCollected += 500;
		}

		// Mega bingo always plays with index 3, which is four cards.
		GameVars.bingo.numCardsIndex = 3;

		GameVars.bingo.isPlayingMegaBingo = true;

		InitScreenBase ();
	
		InitPlay ();
		UpdateBonuses();


		UIHelper.AddButton (useTokensButton, UseTokensClicked, true);

		RewardGroup rewardGroup = GetRewardGroup ();
		LevelAndValue levelAndValue = GetLevelAndValue ();

		levelAndValueBox.InitRewardHolder (rewardGroup,string.Empty);

		Refresh ();

		GameVars.bingo.amtSpentForLevel_Gems = 0;

		AutoPlayer.ScreenHasLoaded (this);
		TNAnalytics.LogScreen (this.name);

		// Starts the level list scrolled fully to the left.
		this.scrollRect.horizontalNormalizedPosition = 0f;

		this.isAwardingTiles = false;
	}

	public void UseTokensClicked(GameObject go)
	{
		int numTokens = GameVars.bingo.numMegaTokensCollected;
		// With no tokens there is nothing to award, and while they are being awarded the same
		// tokens are not awarded again, so no coroutine starts.
		if (numTokens == 0 || this.isAwardingTiles) {
			return;
		}
			
		// The count is taken at the click, so tokens gained later are not spent. StartCoroutine
		// runs the body up to its first yield, so when no level completes every token is applied
		// before this Refresh.
		StartCoroutine( this.UseTokensCR(numTokens));

		Refresh ();
		SaveData.SaveAll ();
	}

	IEnumerator UseTokensCR(int numToReveal)
	{
		this.isAwardingTiles = true;
		LevelAndValue lv =  GetLevelAndValue ();
		RewardGroup rg = GetRewardGroup ();
		for(int i =0; i < numToReveal; i++){
			bool hasCompleted = false;
			// A true result is treated as a completed level.
			if (lv.AddValueWithRewardGroup (1, rg, true)) {
				hasCompleted = true;
			}
			GameVars.bingo.numMegaTokensCollected -= 1;

			if (hasCompleted) {
				yield return new WaitForSeconds (0.5f);

				// The reward is read from the item at level − 1, so a level value of 1 shows
				// items[0].
				RewardItem ri = rg.items [lv.level - 1];
				Pop_RewardOverlay overlay = Instantiate (this.rewardOverlayPrefab); 
				overlay.InitFromButton (canvas.transform, "MegaBingo Reward", ri);

				// Any active reward overlay, including the one just made, adds only a 0.1 second
				// pause; the loop does not wait for the overlay to close.
				var testOverlay = FindObjectOfType<Pop_RewardOverlay> ();
				if (testOverlay != null && testOverlay.isActiveAndEnabled) {
					yield return new WaitForSeconds (0.1f);
				}

				Refresh ();
			}
		}

		// Each token was taken off as it was added, so tokens gained meanwhile stay and leaving
		// early keeps no token that was already counted.
		Refresh ();
		this.isAwardingTiles = false;
        SaveData.SaveAll ();
	}


	// Update is called once per frame
	void Update ()
	{	
		// Keyboard shortcuts of non-final builds reset progress or add 100 tokens, or 1000 with
		// Left Shift.
		if (!SKUHelper.IsFinal () && Input.GetKeyDown (KeyCode.R)) {
			// Debug reset of the mega reward progress.
			GetLevelAndValue ().Reset ();
			Refresh ();
		}

		if (!SKUHelper.IsFinal () && Input.GetKeyDown (KeyCode.A)) {
			if (Input.GetKey (KeyCode.LeftShift)) {
				GameVars.bingo.numMegaTokensCollected += 1000;
			} else {
				GameVars.bingo.numMegaTokensCollected += 100;
			}
			Refresh ();
		}
	}

	RewardGroup GetRewardGroup()
	{
		return GlobalDatabase.GetAsset().megaRewardGroup;
	}

	LevelAndValue GetLevelAndValue()
	{
		return GameVars.bingo.MegaBingo_levelAndValue;
	}


	LevelInfo GetLevelInfo(int levelIndex)
	{
		return GlobalDatabase.GetAsset().levelInfo_MegaBingo[levelIndex];
	}

	void Refresh()
	{
		UpdatePlay ();
		UpdateBonuses ();
		UpdateRewardGroupAndValueBox ();
		textNumTokensOnButton.text = GameVars.bingo.numMegaTokensCollected.ToString ();
	}

	void UpdateRewardGroupAndValueBox()
	{
		LevelAndValue lv =  GetLevelAndValue ();
		RewardGroup rg = GetRewardGroup ();

		// The value box is re-initialised on every Refresh before its holder is updated with the
		// current progress.
		levelAndValueBox.InitFromController ("MegaTokens", lv, rg, true);

		levelAndValueBox.UpdateRewardHolder (lv);
	}


	void InitPlay()
	{
		int index = 0;

		this.levelItems = new List<Pop_PreLevel_MegaBingo_LevelItem>();

		// The running index follows the order of levelInfo_MegaBingo, and the background, cost,
		// wins and zone index all use it.
		foreach (LevelInfo levelInfo in GlobalDatabase.GetAsset().levelInfo_MegaBingo) {
			Pop_PreLevel_MegaBingo_LevelItem item = Instantiate (levelItemToClone);
			// Scale is reset after parenting, so each clone keeps unit scale under the content
			// holder.
			item.transform.SetParent( contentHolderGO.transform );
			item.transform.localScale = Vector3.one;

			levelItems.Add (item);

			item.backgroundGradientImage.sprite = GameVars.bingo.GetGradientSprite (index);
			item.backgroundPatternRawImage.texture = GameVars.bingo.GetPatternTexture (index);

			item.xpLevelRequired = levelInfo.XpLevel;
			item.index = index;
			item.text_levelName.text = GetLevelInfo(index).levelName;
			item.xpLevelText.text = item.xpLevelRequired.ToString();

			// An item unlocks one XP level early: one that requires XP 5 is playable at XP level
			// 4.
			bool locked = GameVars.bingo.GetXPLevel () < item.xpLevelRequired - 1;
			item.lockedGO.SetActive (locked);
			if (!locked) {
				// Locked items get no play handler, so their button does nothing.
				UIHelper.AddButton (item.button_play, PlayPressed, true);
			}

			index++;
		}
	}

	void UpdatePlay()
	{
		foreach (Pop_PreLevel_MegaBingo_LevelItem item in levelItems) {
			item.text_play_cost.text = GameVars.bingo.GetPlayCost_MegaBingo (item.index).ToString ();
		}
	}

	public void PlayPressed(GameObject go)
	{
		// One handler serves every row: the clicked button's parent item supplies the level index.
		Pop_PreLevel_MegaBingo_LevelItem lvlItem = go.GetComponentInParent<Pop_PreLevel_MegaBingo_LevelItem>();
		int cost = GameVars.bingo.GetPlayCost_MegaBingo (lvlItem.index);
		Debug.Log ("playing " + lvlItem.index);
		if (GameVars.bingo.GetGems () < cost) {
			StartOverlay ("pop_scene_buy_gems_overlay");
			return;
		}

		// The zone index is recorded only after the gem check passes, so a failed attempt leaves
		// the previous choice in place.
		GameVars.bingo.zoneIndex_megaBingo = lvlItem.index;
		GameVars.bingo.SpendGems (cost );

		TNAnalytics.SpendCurrency(TNAnalyticsCurrency.Gems,"play_game", cost);

		GameVars.bingo.amtSpentForLevel_Gems += cost;

		GameVars.hasComeFromUI = true;

		SaveData.SaveAll ();

		GlobalUIController.StartScreen ("pop_scene_powerups");
	}



	void UpdateBonuses()
	{		
		foreach (Pop_PreLevel_MegaBingo_LevelItem item in this.levelItems) {
			LevelInfo levelInfo = GetLevelInfo (item.index);

			// Wins for lines 1, 2 and 3 go to bonus4, bonus3 and bonus2 respectively.
			int line1Score = GameVars.bingo.GetWinAmount_MegaBingo (item.index, 1);
			int line2Score = GameVars.bingo.GetWinAmount_MegaBingo (item.index, 2);
			int line3Score = GameVars.bingo.GetWinAmount_MegaBingo (item.index, 3);
		
			item.text_bonus2.text = line3Score.ToString();
			item.text_bonus3.text = line2Score.ToString();
			item.text_bonus4.text = line1Score.ToString();
		}
	}
}
