/*
 * Runs the weekly stickers screen: it shows how many of each sticker are collected and turns them
 * into score and level rewards when the add button is pressed. Pressing also sends sticker icons
 * flying onto a board. InitScreen wires the button and builds the sticker list, while Update
 * checks every frame for a week change, which resets progress, and refreshes the countdown.
 * Refresh copies saved game state into the sticker items, level box and reward holder, so it is
 * called after each change to that state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_Stickers : UI_Screen_Base
{
	[SerializeField] private AudioPlayerGroup audioGroup;
	[SerializeField] private UI_StickerCollect stickerCollectPrefab;
	
	[SerializeField] private Pop_TaskController taskController;
	[SerializeField] private UI_SelectionGroup stickersGroup;
	[SerializeField] private Button buttonAddScores;
	[SerializeField] private TextMeshProUGUI textTotalScore;
	[SerializeField] private UI_RewardHolder rewardHolder;
	[SerializeField] private UI_LevelAndValueBox levelAndValueBox;
	[SerializeField] private Pop_RewardOverlay rewardOverlayPrefab;
	[SerializeField] private Canvas canvas;

	[SerializeField] private GameObject stickerHolderGO;
	
	[SerializeField] private TextMeshProUGUI timeText;

	[SerializeField] private Transform stickerBoardCornerA;
	[SerializeField] private Transform stickerBoardCornerB;

	private List<int> scores;

	public override void InitScreen()
	{
		InitScreenBase();

		UIHelper.AddButton(buttonAddScores, AddScoresPressed);

		var rewardGroup = GetRewardGroup();
		rewardHolder.InitFromController(rewardGroup, "Points");

		buttonAddScores.interactable = true;
		// A reward group whose levels are all complete starts with the button disabled.
		if(GameVars.bingo.Stickers_levelAndValue.IsComplete(rewardGroup))
			buttonAddScores.interactable = false;

		InitStickers();
		Refresh();

		AutoPlayer.ScreenHasLoaded(this);

		TNAnalytics.LogScreen(name);
	}

	Vector3 GetStickerBoardPos()
	{
		// The two corners may be given in any order; the swaps below turn them into min and max
		// before a random world point is picked inside the rectangle.
		float xMin = stickerBoardCornerA.position.x;
		float xMax = stickerBoardCornerB.position.x;
		float yMin = stickerBoardCornerA.position.y;
		float yMax = stickerBoardCornerB.position.y;

		TNUtils.SwapFloatIfOutOfOrder(ref xMin, ref xMax);
		TNUtils.SwapFloatIfOutOfOrder(ref yMin, ref yMax);

		float x = TNRandom.RandBetweenFloat(xMin, xMax);
		float y = TNRandom.RandBetweenFloat(yMin, yMax);

		return new Vector3(x, y, 0);
	}

	RewardGroup GetRewardGroup()
	{
		int weekIndex = GameVars.bingo.GetStickerGroupIndex();
		// The current week index selects which reward group, and so which sticker set, the screen
		// uses.
		return GlobalDatabase.GetAsset().stickersDatabase.rewardGroups[weekIndex];
	}

	/// <summary>
	/// When the week index changes, both level progressions and the total score are reset and saved
	/// once, then previousStickerGroupIndex stops it repeating; the new week's rewards are shown.
	/// </summary>
	void UpdateWeekly()
	{
		int weekIndex = GameVars.bingo.GetStickerGroupIndex();
		if(GameVars.bingo.previousStickerGroupIndex != weekIndex)
		{
			Debug.Log("Stickers group index changed");
			GameVars.bingo.previousStickerGroupIndex = weekIndex;
			GameVars.bingo.SlotMachine_levelAndValue.Reset();
			GameVars.bingo.Stickers_levelAndValue.Reset();
			GameVars.bingo.totalScore = 0;
			rewardHolder.InitFromController(GetRewardGroup(), "Points");
			buttonAddScores.interactable = true;
			InitStickers();
			Refresh();
			SaveData.SaveAll();
		}
	}

	void Update()
	{
		UpdateWeekly();

		var time = GameVars.bingo.GetTimeUntilStickersEventFinishes();
		// Each part is padded to at least two digits, so 1 day 5 hours 3 minutes 9 seconds shows
		// as 01:05:03:09.
		string timeStr = time.Days.ToString("#00") + ":" + time.Hours.ToString("#00") + ":" + time.Minutes.ToString("#00") + ":" + time.Seconds.ToString("#00");
		timeText.text = "Time Left " + timeStr;

		// Keys R, S and M work only in builds where SKUHelper.IsFinal is false: R clears progress,
		// S adds 1 to 3 of each sticker and M adds 10 to 15.
		if(!SKUHelper.IsFinal() && Input.GetKeyDown(KeyCode.R))
		{
			GameVars.bingo.Stickers_levelAndValue.Reset();
			GameVars.bingo.totalScore = 0;
			Refresh();
		}
		if(!SKUHelper.IsFinal() && Input.GetKeyDown(KeyCode.S))
		{
			for(int i = 0; i < StickersDatabase.numPerGroup; ++i)
				GameVars.bingo.stickersCollected[i] += TNRandom.RandBetweenInt(1,3);
			buttonAddScores.interactable = true;
			Refresh();
		}
		if(!SKUHelper.IsFinal() && Input.GetKeyDown(KeyCode.M))
		{
			for(int i = 0; i < StickersDatabase.numPerGroup; ++i)
				GameVars.bingo.stickersCollected[i] += TNRandom.RandBetweenInt(10,15);
			buttonAddScores.interactable = true;
			Refresh();
		}

		UpdateScore();
	}

	void UpdateScore()
	{
	}

	public void AddScoresPressed(GameObject go)
	{
		// Disabled before anything else so a second press does nothing; an empty collection
		// returns with it still disabled.
		buttonAddScores.interactable = false;

		int numStickersToAddScore = GameVars.bingo.GetNumStickersToAddScore();
		if(numStickersToAddScore == 0)
			return;

		// audio
		audioGroup.Play("CollectStickers");

		// A coroutine runs synchronously up to its first yield, so it reads stickersCollected
		// before ResetCollectedStickers clears it below.
		StartCoroutine(AddScoreCollects());

		// Add score
		GameVars.bingo.totalScore += numStickersToAddScore;

		// level up and get reward
		var rewardGroup = GetRewardGroup();
		// One overlay is created for each reward the level advance returns, possibly none or
		// several.
		var rewards = GameVars.bingo.AdvanceStickerRewardItems(numStickersToAddScore, rewardGroup);
		foreach(var item in rewards)
		{
			var g = Instantiate(rewardOverlayPrefab);
			g.InitFromButton(canvas.transform, "Sticker Award!", item);
		}

		GameVars.bingo.ResetCollectedStickers();

		SaveData.SaveAll();
		Refresh();
	}

	IEnumerator AddScoreCollects()
	{
		scores = new List<int>();
		for(int i = 0; i < StickersDatabase.numPerGroup; ++i)
		{
			int amt = GameVars.bingo.stickersCollected[i];
			// At most 10 flying copies per sticker type, however many were collected.
			if(amt > 10)
				amt = 10;
			scores.Add(amt);
		}
		var wait = new WaitForSeconds(0.02f);
		// Each entry pairs a sticker type with a copy number. Counts [2,0,12] become 2 plus 10
		// entries, shuffled and spawned 0.02 seconds apart.
		List<IntVector2> toDoList = new List<IntVector2>();
		for(int y = 0; y < StickersDatabase.numPerGroup; ++y)
		{
			int amt = scores[y];
			for(int i = 0; i < amt; ++i)
			{
				toDoList.Add(new IntVector2(y,i));
			}
		}

		TNUtils.Shuffle(toDoList, 1000);
		
		foreach(var toDo in toDoList)
		{
			int x = toDo.x;
			int idx = toDo.y;

			var item =(Pop_StickerItem)(stickersGroup.GetItem(x));
			var sticker = GlobalDatabase.GetAsset().stickersDatabase.GetItem(GameVars.bingo.GetStickerGroupIndex(), x);
			var collect = Instantiate(stickerCollectPrefab);
			collect.transform.parent = stickerHolderGO.transform;
			// Each copy starts at its sticker's slot in the list and flies to a random board
			// point.
			collect.transform.position = item.transform.position;
			collect.transform.localScale = Vector3.one;

			Vector3 toPos = GetStickerBoardPos();
			collect.InitFromController(sticker.iconSprite, toPos);
			yield return wait;
		}
	}

	void Refresh()
	{
		UpdateStickers();
		UpdateRewardGroupAndValueBox();
	}

	void UpdateRewardGroupAndValueBox()
	{
		var rg = GetRewardGroup();
		var levelAndValue = GameVars.bingo.Stickers_levelAndValue;

		levelAndValueBox.InitFromController("Sticker Level", levelAndValue, rg, false);
		rewardHolder.UpdateFromController(levelAndValue);
	}

	void InitStickers()
	{
		stickersGroup.Init();
		stickersGroup.SetSelection(0);

		for(int i = 0; i < stickersGroup.NumItems(); ++i)
		{
			var item = (Pop_StickerItem)(stickersGroup.GetItem(i));
			// Stores each item's list position, which matches the sticker index used with the
			// database and stickersCollected.
			item.index = i;
		}
	}

	void UpdateStickers()
	{
		int numStickersInRewardGroup = stickersGroup.NumItems();
		for(int i = 0; i < numStickersInRewardGroup; ++i)
		{
			var item = GlobalDatabase.GetAsset().stickersDatabase.GetItem(GameVars.bingo.GetStickerGroupIndex(), i);
			var stickerItem = (Pop_StickerItem)(stickersGroup.GetItem(i));
			// The sprite and value come from the current week's database group, while the count
			// comes from saved progress at the same index.
			stickerItem.stickerImage.sprite = item.iconSprite;
			stickerItem.textValue.text = item.value.ToString() + " points";

			int amt = GameVars.bingo.stickersCollected[i];
			stickerItem.textAmt.text = amt.ToString();
		}
	}
}
