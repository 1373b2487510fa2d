/*
 * Creature rescue screen. The player spends collected footprints, four at a time, to release the
 * caged creature and add one value to a level-and-value track tied to the creature reward group.
 * Footprint buttons reflect the collected count. The fourth press subtracts four, updates the
 * track and starts InitReleasedUnicornCR, which plays timed fades and sounds and shows a reward
 * popup when a level completes. It then rebuilds the caged state. isAwardingTiles blocks presses
 * during that sequence, and outside final builds, opening the screen adds ten footprints.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using AdvancedInspector;

public class UI_CreatureCollection : UI_Screen_Base
{
	[SerializeField]
	[Group("Links")]
	AudioPlayerGroup audioGroup;
	[SerializeField]
	[Group("Links")]
	Pop_RewardOverlay rewardOverlayPrefab;

	[SerializeField]
	[Group("Links")]
	Canvas canvas;

	[SerializeField]
	[Group("Links")]
	CanvasGroup fenceCanvasGroup;
	[SerializeField]
	[Group("Links")]
	CanvasGroup buttonBoxCanvasGroup;
	[SerializeField]
	[Group("Links")]
	CanvasGroup rescuedInfoCanvasGroup;
	[SerializeField]
	[Group("Links")]
	CanvasGroup rescueMeInfoCanvasGroup;

	[SerializeField]
	[Group("Links")]
	Button backButton;
	[SerializeField]
	[Group("Links")]
	GameObject particleSystemGO;

	[SerializeField]
	[Group("Links")]
	UI_LevelAndValueBox2 levelAndValueBox;

	[SerializeField]
	[Group("Links")]
	UI_CreatureFootprint[] footprints;

	[SerializeField]
	[Group("Links")]
	UI_CreatureItem creatureItem;

	[SerializeField]
	[Group("Links")]
	GameObject creatureHolderGO;

	[SerializeField]
	[Group("Links")]
	TextMeshProUGUI numFootprintsText;
	[SerializeField]
	[Group("Links")]
	TextMeshProUGUI numFootprintsInfoText;

	List<UI_PictureRevealItem> items;

	int pictureIndex;
	int numClicked;

	/// <summary>
	/// Set for the whole release sequence and read by FootprintPressed to ignore presses.
	/// </summary>
	public bool isAwardingTiles;
	int currentCreatureIndex;

	public override void InitScreen()
	{
		InitScreenBase();

        // Non-final builds gain ten footprints on every screen init.
        if (!SKUHelper.IsFinal())
        {
			GameVars.bingo.numCreatureCollectionItemsCollected += 10;
        }

		MusicController.Inst().PlayMusic(GlobalDatabase.GetAsset().uiMusicClips[1], 0.5f);
		numClicked = 0;

		InitFootprints();
		ResetFootprints();
		particleSystemGO.SetActive(false);

		var rewardGroup = GetRewardGroup();
		var levelAndValue = GetLevelAndValue();
		levelAndValueBox.InitRewardHolder(rewardGroup, "Cock Piss");

		StartCoroutine(InitCapturedUnicornCR());

		Refresh();

		AutoPlayer.ScreenHasLoaded(this);

		TNAnalytics.LogScreen(name);
	}

	/// <summary>
	/// Moves cg.alpha linearly from 0 to 1, or from 1 to 0, over duration seconds of Time.time, one
	/// step per frame. ScaleTo maps timeNow between startTime and endTime onto the two values. The
	/// loop ends only on the frame where the result reaches or passes the target, which is then
	/// clamped exactly.
	/// </summary>
	IEnumerator FadeCanvasGroupCR(CanvasGroup cg, bool fadeIn, float duration)
    {
		float startTime = Time.time;
        float endTime = startTime + duration;

		bool hasCompleted = false;

        if(fadeIn)
        {
            while(!hasCompleted)
            {
				float timeNow = Time.time;

				float alpha = TNUtils.ScaleTo(0, 1, startTime, endTime, timeNow);
				if(alpha >= 1.0f)
                {
					alpha = 1;
					hasCompleted = true;
				}

				cg.alpha = alpha;
				yield return null;
            }
        }
        else
        {
			while(!hasCompleted)
            {
				float timeNow = Time.time;

				float alpha = TNUtils.ScaleTo(1, 0, startTime, endTime, timeNow);
				if (alpha <= 0.0f)
                {
					alpha = 0;
					hasCompleted = true;
				}

				cg.alpha = alpha;
				yield return null;
			}
        }
    }

	/// <summary>
	/// Hides the prompt, fence, creature and buttons at once, then sets up the creature for
	/// currentCreatureIndex. After half a second it fades them in one after another, each waiting
	/// for the previous fade to finish.
	/// </summary>
	IEnumerator InitCapturedUnicornCR()
    {
		//startup

        rescuedInfoCanvasGroup.alpha = 0;
		rescueMeInfoCanvasGroup.alpha = 0;

		SetFenceVisible(false);
		SetUnicornVisible(false);

		buttonBoxCanvasGroup.alpha = 0;

		creatureItem.Setup(currentCreatureIndex);

		yield return new WaitForSeconds(0.5f);

		yield return FadeCanvasGroupCR(rescueMeInfoCanvasGroup, true, 0.3f);
		yield return FadeCanvasGroupCR(fenceCanvasGroup, true, 0.5f);
		yield return FadeCanvasGroupCR(creatureItem.canvasGroup, true, 0.5f);
		yield return FadeCanvasGroupCR(buttonBoxCanvasGroup, true, 0.3f);
	}

	/// <summary>
	/// Back and the footprints are disabled for the whole sequence so the screen cannot be left, nor
	/// another release started, partway through.
	/// </summary>
	IEnumerator InitReleasedUnicornCR(bool hasCompleted)
	{
		backButton.interactable = false;
		isAwardingTiles = true;

		//startup
		buttonBoxCanvasGroup.alpha = 0;

		yield return FadeCanvasGroupCR(rescueMeInfoCanvasGroup, false, 0.3f);

		//open
		audioGroup.Play("RescuedPopup");
		yield return FadeCanvasGroupCR(rescuedInfoCanvasGroup, true, 0.3f);

		//fence go bye
		audioGroup.Play("RemoveFence");
		yield return FadeCanvasGroupCR(fenceCanvasGroup, false, 0.5f);

		//creature fade
		audioGroup.Play("RescueUnicorn");
		particleSystemGO.SetActive(true);
		yield return FadeCanvasGroupCR(creatureItem.canvasGroup, false, 3.0f);
		particleSystemGO.SetActive(false);


		// The reward item is chosen by level minus one, read after AddValueWithRewardGroup has
		// run. The level must be at least 1 and within the group's items.
		if (hasCompleted)
		{
			var levelAndValue = GetLevelAndValue();
			var rewardGroup = GetRewardGroup();
			var item = rewardGroup.items[levelAndValue.level - 1];


			var overlay = Instantiate<Pop_RewardOverlay>(rewardOverlayPrefab);
			overlay.InitFromButton(canvas.transform, "Unicorn Reward!", item);
		}

		// Redraws the footprints from the count already reduced by four, and clears numClicked.
		ResetFootprints();
		Refresh();


		//totally end
		yield return FadeCanvasGroupCR(rescuedInfoCanvasGroup, false, 0.3f);
		// Waiting on the rebuild keeps back and presses blocked until the creature is fully shown
		// again.
		yield return StartCoroutine(InitCapturedUnicornCR());

		backButton.interactable = true;
		isAwardingTiles = false;
	}


	void SetFenceVisible(bool vis)
    {
		fenceCanvasGroup.alpha = 0.0f;

		if(vis == true)
        {
			fenceCanvasGroup.alpha = 1.0f;
        }
	}

	void SetUnicornVisible(bool vis)
	{
		creatureItem.canvasGroup.alpha = 0.0f;

		if (vis == true)
		{
			creatureItem.canvasGroup.alpha = 1.0f;
		}
	}

	void InitFootprints()
    {
		int index = 0;
        foreach(var fp in footprints)
        {
			fp.index = index;
			UIHelper.AddButton(fp.button, FootprintPressed, false);

			index++;
        }
    }

	/// <summary>
	/// With four or more collected, every slot becomes selectable. With fewer, slots whose index is
	/// below the count show a locked footprint and the rest are locked and empty; for example, 2
	/// collected puts a footprint on slots 0 and 1 only. numClicked is cleared, so a partial
	/// selection is dropped.
	/// </summary>
	void ResetFootprints()
    {
		int numCollected = GameVars.bingo.numCreatureCollectionItemsCollected;

		if (numCollected >= 4)
		{
			//make sure none are selected, and they are all selectable
			foreach (var footprint in footprints)
			{
				footprint.SetIsSelectable();
			}
		}
		else
		{
			
			foreach (var footprint in footprints)
			{
				if (footprint.index < numCollected)
				{
					footprint.SetIsNotClickableHasFootprint();
				}
				else
				{
					footprint.SetIsNotClickableEmpty();
				}
				
				
			}
		}
		numClicked = 0;
	}

	/// <summary>
	/// Each press lights one footprint and disables its button, so a slot counts only once. The
	/// fourth press spends four footprints and starts the release.
	/// </summary>
	void FootprintPressed(GameObject go)
	{
		if (isAwardingTiles) return;

		var levelAndValue = GetLevelAndValue();
		var rewardGroup = GetRewardGroup();

		var fp = go.GetComponent<UI_CreatureFootprint>();
		fp.SetSelected();

		numClicked++;


		audioGroup.Play("HorseshoeClicked");

		Refresh();

		if (numClicked >= 4) 
		{
			// The count drops before the coroutine starts, so the info text and the later reset
			// already see the reduced number.
			GameVars.bingo.numCreatureCollectionItemsCollected -= 4;

			bool hasCompleted = false;
			// A true result marks a completed level, which the release sequence turns into a
			// reward popup.
			if (levelAndValue.AddValueWithRewardGroup(1, rewardGroup, true))
			{
				hasCompleted = true;
				Debug.Log(levelAndValue.level);
			}

			StartCoroutine(InitReleasedUnicornCR(hasCompleted));
		}
    }

	RewardGroup GetRewardGroup()
	{
		return GlobalDatabase.GetAsset().creatureRewardGroup;
	}
	LevelAndValue GetLevelAndValue()
	{
		return GameVars.bingo.GetCreaturesLevelAndValue();
	}

	/// <summary>
	/// Keyboard shortcuts: S resets the footprints; outside a final build R resets creature
	/// progress, A adds one footprint and Shift+A adds ten.
	/// </summary>
	void Update()
    {
        if (Input.GetKeyDown(KeyCode.S))
        {
			ResetFootprints();
		}

        if (!SKUHelper.IsFinal() && Input.GetKeyDown(KeyCode.R))
        {
			GetLevelAndValue().Reset();
        }

		if (!SKUHelper.IsFinal() && Input.GetKeyDown(KeyCode.A))
		{
			if (Input.GetKey(KeyCode.LeftShift))
			{
				GameVars.bingo.numCreatureCollectionItemsCollected += 10;

			}
			else
			{
				GameVars.bingo.numCreatureCollectionItemsCollected++;
			}
			

			// Refresh redraws the numbers, but the footprint buttons change only on the next
			// ResetFootprints.
			Refresh();
		}
	}
	void Refresh()
	{
		RefreshInfo();

		InitReveals();
		RefreshRewardGroupAndValueBox();
	}

	void RefreshRewardGroupAndValueBox()
	{
		var levelAndValue = GetLevelAndValue();
		
		var rewardGroup = GetRewardGroup();

		levelAndValueBox.InitFromController("Unicorns", levelAndValue, rewardGroup, true);

		levelAndValueBox.UpdateRewardHolder(levelAndValue);
	}

	void RefreshInfo()
	{
		numFootprintsText.text = GameVars.bingo.numCreatureCollectionItemsCollected.ToString();

		string footprintStr = string.Empty;

		// From four upward the info line is blank, the same threshold ResetFootprints uses to make
		// slots selectable.
		if (GameVars.bingo.numCreatureCollectionItemsCollected < 4)
			footprintStr = "4 Footprints needed. You have " + GameVars.bingo.numCreatureCollectionItemsCollected;

		numFootprintsInfoText.text =  footprintStr;
	}

	/// <summary>
	/// Indexes the current zone's image names by pictureIndex; both zoneIndex and pictureIndex must
	/// be in range.
	/// </summary>
	string GetImageName()
	{
		var names = GlobalDatabase.GetAsset().levelInfo[GameVars.bingo.zoneIndex].imageNames;

		return names[pictureIndex];
	}

	void InitReveals()
	{
		var rewardGroup = GetRewardGroup();
		var levelAndValue = GetLevelAndValue();

		if (levelAndValue.IsComplete(rewardGroup))
			return;
	}
}
