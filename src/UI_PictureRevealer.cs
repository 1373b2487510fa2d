/*
 * Drives the picture-reveal screen: it shows the current zone's picture under a tile grid, shows
 * the token count, and spends tokens one at a time to uncover tiles and add progress. Setup picks
 * the picture from the zone's level progress and has the reveal box rebuild its grid. Refresh
 * redraws the picture, the token text, the revealed tiles and the reward list. Progress and tokens
 * live in GameVars.bingo, indexed by the current zone. While the token coroutine runs,
 * isAwardingTiles is true and the use button is disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AdvancedInspector;
using TMPro;
using UnityEngine.UI;

public class UI_PictureRevealer : UI_Screen_Base
{
	#region inspector

	[SerializeField, Group("Settings")]
	public float perImageTime;

	[SerializeField, Group("Settings")]
	public float revealSpeed;

	[SerializeField, Group("Settings")]
	public AnimationCurve scaleCurve;

	[SerializeField, Group("Settings")]
	public List<IntVector2> possibleSizes;

	[SerializeField, Group("Links")]
	private UI_PictureRevealBox revealerBox;

	[SerializeField, Group("Links")]
	private Pop_RewardOverlay rewardOverlayPrefab;

	[SerializeField, Group("Links")]
	private Canvas canvas;

	[SerializeField, Group("Links")]
	private UI_LevelAndValueBox levelAndValueBox;

	[SerializeField, Group("Links")]
	private UI_RewardHolder rewardHolder;

	[SerializeField, Group("Links")]
	private Button useTokensButton;

	[SerializeField, Group("Links")]
	private Button backButton;

	[SerializeField, Group("Links")]
	private TextMeshProUGUI textPictureName;

	[SerializeField, Group("Links")]
	private TextMeshProUGUI textNumTokensOnButton;

	[SerializeField, Group("Links")]
	private PictureRevealerSharer pictureRevealerSharer;

    #endregion

    private List<UI_PictureRevealItem> items;
	private int pictureIndex;

    public bool isAwardingTiles;

    public override void InitScreen()
	{
		InitScreenBase();

        // Outside a final build, each opening of the screen grants 10 extra tokens.
        if (!SKUHelper.IsFinal())
        {
            GameVars.bingo.levelNewPiecesToReveal[GameVars.bingo.zoneIndex] += 10;
        }

        UIHelper.AddButton(useTokensButton, UseTokensClicked, true);

        pictureRevealerSharer.InitFromController();


        Setup();

		AutoPlayer.ScreenHasLoaded(this);
        isAwardingTiles = false;
        TNAnalytics.LogScreen(name);
	}

	/// <summary>
	/// Returns the first entry in possibleSizes whose width times height equals size, or (0,0) when
	/// none matches. It is used only as a check here; the reveal box sizes the grid itself.
	/// </summary>
	private IntVector2 GetDimensionsFromSize(int size)
	{
		foreach (var v in possibleSizes)
		{
			int val = v.x * v.y;
			if (val == size)
			{
				return v;
			}
		}
		return new IntVector2(0, 0);
	}

	private void Setup()
	{
		var rewardGroup = GetRewardGroup();
		var levelAndValue = GetLevelAndValue();
		// A completed group keeps showing the last picture, at index level - 1, and does not
		// rebuild the grid. Otherwise the picture at index level is shown, and the grid gets one
		// tile per point that picture needs.
		if (levelAndValue.IsComplete(rewardGroup))
		{
			pictureIndex = levelAndValue.level - 1;
		}
		else
		{
			pictureIndex = levelAndValue.level;

			int val = rewardGroup.GetItem(levelAndValue.level).valueNeeded;
			if (GetDimensionsFromSize(val).x == 0)
			{
				Debug.LogError("Incorrect dimensions " + val);
			}

			revealerBox.SetupPic(pictureIndex, val);
		}

		// Passing true enables the button only while the group is still incomplete.
		SetUseButtonInteractable(true);
		rewardHolder.InitFromController(rewardGroup, "Tokens");
		Refresh();
	}

	private RewardGroup GetRewardGroup()
	{
		return GlobalDatabase.GetAsset().levelInfo[GameVars.bingo.zoneIndex].rewardGroup;
	}

	private LevelAndValue GetLevelAndValue()
	{
		// Builds the progress table on first use if it does not exist yet.
		if (GameVars.bingo.levelNumPuzzlePieces[0] == null)
		{
			GameVars.bingo.InitLevelNumPuzzlePieces();
		}

		return GameVars.bingo.levelNumPuzzlePieces[GameVars.bingo.zoneIndex];
	}

	private void Update()
	{
		// Debug keys outside a final build: R resets progress, A adds 3 tokens, Shift+A adds 30.
		if (!SKUHelper.IsFinal() && Input.GetKeyDown(KeyCode.R))
		{
			GetLevelAndValue().Reset();
			Setup();
		}

		if (!SKUHelper.IsFinal() && Input.GetKeyDown(KeyCode.A))
		{
			if (Input.GetKey(KeyCode.LeftShift))
			{
				GameVars.bingo.levelNewPiecesToReveal[GameVars.bingo.zoneIndex] += 30;
			}
			else
			{
				GameVars.bingo.levelNewPiecesToReveal[GameVars.bingo.zoneIndex] += 3;
			}
			Refresh();
		}
	}

	private void Refresh()
	{
		// The order matters: RefreshInfo loads the texture for pictureIndex, then InitReveals
		// reapplies the tile states from the saved value.
		RefreshInfo();
		InitReveals();
		RefreshRewardGroupAndValueBox();
	}

	private void RefreshRewardGroupAndValueBox()
	{
		LevelAndValue lv = GetLevelAndValue();
		RewardGroup rg = GetRewardGroup();
		levelAndValueBox.InitFromController("Picture", lv, rg, true);
		rewardHolder.UpdateFromController(lv);
	}

	private void RefreshInfo()
	{
		revealerBox.SetImage(pictureIndex);
		textPictureName.text = GetImageName();

		int numTokens = GameVars.bingo.levelNewPiecesToReveal[GameVars.bingo.zoneIndex];
		textNumTokensOnButton.text = numTokens.ToString();
	}

	private string GetImageName()
	{
		return GlobalDatabase.GetAsset().levelInfo[GameVars.bingo.zoneIndex].imageNames[pictureIndex];
	}

	private void InitReveals()
	{
		var rewardGroup = GetRewardGroup();
		var levelAndValue = GetLevelAndValue();

		// A completed group keeps its old grid, so the saved value is not applied to it.
		if (levelAndValue.IsComplete(rewardGroup))
		{
			return;
		}

		int value = levelAndValue.value;
		// value is the number of points earned toward the current picture, so that many tiles in
		// the shuffled order start uncovered.
		revealerBox.SetInitialReveals(value);
	}

	/// <summary>
	/// Zero tokens does nothing. The progress and the spent tokens are saved when the coroutine ends.
	/// </summary>
	public void UseTokensClicked(GameObject go)
	{
		int numToReveal = GameVars.bingo.levelNewPiecesToReveal[GameVars.bingo.zoneIndex];
		if (numToReveal == 0)
		{
			return;
		}

		SetUseButtonInteractable(false);
		StartCoroutine(UseTokensCR(numToReveal));
	}

	private IEnumerator UseTokensCR(int numToReveal)
	{
        isAwardingTiles = true;
        for (int i = 0; i < numToReveal; i++)
		{
			// Each step takes the first still-covered tile in the box's fixed shuffled order.
			// Uncovered tiles therefore stay a prefix of that order, matching what
			// SetInitialReveals rebuilds later. If no covered tile is left, the point is still
			// added without an animation.
			var itemsToDo = new List<UI_PictureRevealItem>();
			var itemsOrder = revealerBox.GetItemsOrder();
			foreach (var item in itemsOrder)
			{
				if (!item.uncovered)
				{
					itemsToDo.Add(item);
				}
			}

			if (itemsToDo.Count > 0)
			{
				var itemToDo = itemsToDo[0];
				itemToDo.StartReveal(this);
			}

			var lv = GetLevelAndValue();
			var rg = GetRewardGroup();
			bool hasCompleted = false;
			// Adds one point per token; true means this point finished a picture, which also
			// advances lv.level. The token is spent with its point, so any save holds both.
			if (lv.AddValueWithRewardGroup(1, rg, true))
			{
				hasCompleted = true;
			}
			GameVars.bingo.levelNewPiecesToReveal[GameVars.bingo.zoneIndex]--;

			RefreshInfo();
			RefreshRewardGroupAndValueBox();

			yield return new WaitForSeconds(0.1f);
			// On completion, lv.level has already moved on, so level - 1 is the picture just
			// finished. An extra second passes before the overlay appears.
			if (hasCompleted)
			{
				yield return new WaitForSeconds(1.0f);
				// Example: finishing the first picture moves level from 0 to 1, so rg.items[0] is
				// the reward shown and picture 0 is passed to the sharer.
				var ri = rg.items[lv.level - 1];
				var overlay = Instantiate(rewardOverlayPrefab);
				overlay.InitFromButton(canvas.transform, "Revealed A Picture!", ri);

				pictureRevealerSharer.InitPicture(lv.level - 1);

				Pop_RewardOverlay testOverlay = FindObjectOfType<Pop_RewardOverlay>();
				if (testOverlay != null && testOverlay.isActiveAndEnabled)
				{
					yield return new WaitForSeconds(0.1f);
				}

				// Setup rebuilds the grid for the next picture, so any tokens left in this loop
				// reveal tiles on the new grid.
				Setup();
			}
		}

		// Tokens are spent one per step, so leaving in the middle of the loop keeps only the
		// unspent ones.
		GameVars.bingo.levelNewPiecesToReveal[GameVars.bingo.zoneIndex] = 0;
		// Saving happens once, after the loop, so the progress from every step is written
		// together.
		SaveData.SaveAll();
		RefreshInfo();
		RefreshRewardGroupAndValueBox();

		// The button comes back on only if the group is still incomplete.
		SetUseButtonInteractable(true);

        isAwardingTiles = false;
    }

	/// <summary>
	/// Disabling always applies; enabling is overridden to false once the reward group is complete.
	/// </summary>
	private void SetUseButtonInteractable(bool interactable)
	{
		useTokensButton.interactable = interactable;
		if (interactable)
		{
			var rg = GetRewardGroup();
			var lv = GetLevelAndValue();
			if (lv.IsComplete(rg))
			{
				useTokensButton.interactable = false;
			}
		}
	}
}
