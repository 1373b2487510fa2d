/*
 * Turns unopened chests into owned treasures one at a time and lets the player sell owned
 * treasures for coins and gems. Update starts the chest overlay whenever chests remain and none is
 * showing. StartOverlay grants a random treasure at once, and the tap handler plays the opening
 * animation. AnimComplete then hides the overlay, may show a level reward, refreshes the grid and
 * saves. Selling goes through grid buttons built by InitTreasureGroup, whose order matches
 * database indices.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using AdvancedInspector;

public class UI_Treasure : UI_Screen_Base
{
    [SerializeField, Group("ProgressLinks")]
    private Pop_RewardOverlay rewardOverlayPrefab;

    [SerializeField, Group("ProgressLinks")]
    private Canvas canvas;

    [SerializeField, Group("ProgressLinks")]
    private UI_LevelAndValueBox levelAndValueBox;

    [SerializeField, Group("ProgressLinks")]
    private UI_RewardHolder rewardHolder;

    [SerializeField, Group("Links")]
    private AudioPlayerGroup audioGroup;

    [SerializeField, Group("Links")]
    private GridLayoutGroup itemHolderGrid;

    [SerializeField, Group("Links")]
    private UI_Treasure_Selection treasureSelectionPrefab;

	[SerializeField, Group("Links")]
	private RectTransform treasureRectTransform;

	[SerializeField, Group("Links")]
	private ScrollRect treasureScrollRect;

    [SerializeField, Group("Links")]
    private TextMeshProUGUI treasureAmountText;
    
    [SerializeField, Group("NewChest")]
    private GameObject overlayGO;

    [SerializeField, Group("NewChest")]
	private Button overlayButton;

    [SerializeField, Group("NewChest")]
    private Image chestImage;

    [SerializeField, Group("NewChest")]
    private Sprite chestClosedSprite;

	[SerializeField, Group("NewChest")]
	private Sprite chestOpenSprite;

    [SerializeField, Group("NewChest")]
    private TextMeshProUGUI openChestText;

    [SerializeField, Group("NewChest")]
    private TextMeshProUGUI chestItemNameText;

    [SerializeField, Group("NewChest")]
    private Animation openChestAnim;

    [SerializeField, Group("NewChest")]
    private Image chestTreasureImage;

    private UI_SelectionGroup treasureGroup;

    private Vector3 overlayPosOn;
    private Vector3 overlayPosOff;

    /// <summary>
    /// This flag keeps only one chest overlay up at a time; StartOverlay sets it and AnimComplete
    /// clears it.
    /// </summary>
    public bool overlayIsActive;
    public bool animIsComplete;

    /// <summary>
    /// Decided when the chest is granted, but acted on only after the opening animation finishes.
    /// </summary>
    bool shouldShowRewardOverlay;
    
    public override void InitScreen()
    {
        base.InitScreenBase();

        // The group must exist before Refresh, because UpdateTreasureGroup reads its items.
        treasureGroup = new UI_SelectionGroup();
        InitTreasureGroup();
        rewardHolder.InitFromController(GetRewardGroup(), "Unique Treasures");
        Refresh();
        InitOverlay();
        AutoPlayer.ScreenHasLoaded(this);
        TNAnalytics.LogScreen(name);
    }

    private void Update()
    {
        // This is checked every frame, so several unopened chests open in turn: the next one
        // starts on the first frame after AnimComplete clears the flag.
        if (GameVars.bingo.treasure.numUnopenedChests > 0 && overlayIsActive == false)
        {
            StartOverlay();
        }
    }

    private void InitOverlay()
    {
        // The overlay stays active and is parked 3000 units above the screen instead of being
        // disabled; StartOverlay and AnimComplete only swap its position.
        overlayGO.SetActive(true);
        overlayPosOn = new Vector3(0f, 0f, 0f);
        overlayPosOff = overlayPosOn + new Vector3(0f, 3000f, 0f);
        overlayGO.transform.localPosition = overlayPosOff;
        overlayIsActive = false;
        UIHelper.AddButton(overlayButton, OpenChestPressed, true);
    }

    private int GetRandomTreasureIndex()
    {
        TreasureDatabase database = TreasureDatabase.GetAsset();
        int maxIndex = database.GetNumItems() - 1;
        return TNRandom.RandBetweenInt(0, maxIndex);
    }
    
    private void StartOverlay()
    {
        openChestAnim.Play("IdleTreasureChest");
        TreasureDatabase database = TreasureDatabase.GetAsset();
        int index = GetRandomTreasureIndex();

        // Counting before and after shows whether the treasure is a new unique one: 4 before and 5
        // after gives valueAdd 1, while a duplicate changes nothing and adds no value.
        int numUniquesBefore = CountUniques();
        GameVars.bingo.treasure.AddTreasure(index);
        int numUniquesAfter = CountUniques();

        // The treasure is added and the chest count reduced here, before the player taps; they are
        // saved only in AnimComplete.
        GameVars.bingo.treasure.numUnopenedChests--;

        shouldShowRewardOverlay = false;

        if (numUniquesAfter > numUniquesBefore)
        {
            int valueAdd = numUniquesAfter - numUniquesBefore;

            // When this returns true, the reward overlay is queued for AnimComplete rather than
            // shown now.
            if (GetLevelAndValue().AddValueWithRewardGroup(valueAdd, GetRewardGroup(), false) == true)
            {
                shouldShowRewardOverlay = true;
            }
        }

        TreasureDatabaseItem item = database.GetItem(index);
        this.chestTreasureImage.sprite = item.sprite;
       
        this.chestItemNameText.text = item.name;
        
        overlayGO.transform.localPosition = overlayPosOn;
        this.overlayButton.enabled = true;
        this.chestImage.sprite = chestClosedSprite;
        this.openChestText.text = "Tap to open the chest";
        overlayIsActive = true;
		// Both divisions are on integers, matching a grid sized for half the items per column. For
		// example, 10 items and index 7 map 3 within the range 0 to 5 onto the scroll's 0 to 1
		// range.
		float normPos = TNUtils.ScaleTo(0f, 1f, 0f, (float)(database.GetNumItems() / 2), index / 2);
        treasureScrollRect.horizontalNormalizedPosition = normPos;
    }

    private int CountUniques()
    {
        TreasureDatabase database = TreasureDatabase.GetAsset();
        int lastIndex = database.GetNumItems() - 1;
        int count = 0;

        // Counts every database index that has been owned, so the result runs from 0 up to the
        // item count.
        for (int i = 0; i <= lastIndex; i++)
        {
            if (GameVars.bingo.treasure.GetHasBeenOwned(i) == true)
            {
                count++;
            }
        }

        return count;
    }

    public void OpenChestPressed(GameObject go)
    {
        this.openChestText.text = string.Empty;
        // Disabling the button stops a second tap from restarting the animation and scheduling
        // AnimComplete twice.
        this.overlayButton.enabled = false;
        float playTime = openChestAnim["OpenTreasureChest"].length;
        // AnimComplete is timed to the clip's length rather than to an animation event.
        Invoke("AnimComplete", playTime);
        openChestAnim.Play("OpenTreasureChest");
        this.animIsComplete = false;
        audioGroup.Play("OpenChestTapped");
        // The open sound has its own fixed 5.2 second delay, separate from the clip length.
        Invoke("PlayChestOpened", 5.2f);
    }

    public void PlayChestOpened()
    {
        audioGroup.Play("OpenChest");
    }

    public void AnimComplete()
    {
        overlayGO.transform.localPosition = overlayPosOff;
        if (shouldShowRewardOverlay == true)
        {
            ShowRewardOverlay();
        }
        overlayIsActive = false;
        Refresh();
        // Saving here keeps the treasure granted in StartOverlay and any reward level it reached.
        SaveData.SaveAll();
        this.animIsComplete = true;
    }

    private void DeleteAllButtons()
    {
        // Removes buttons from any earlier init, so repeated InitScreen calls do not stack
        // duplicates.
        UI_Selectable_Base[] items = itemHolderGrid.gameObject.GetComponentsInChildren<UI_Selectable_Base>();

        foreach (UI_Selectable_Base item in items)
        {
            Destroy(item.gameObject);
        }
    }

    private void InitTreasureGroup()
    {
        DeleteAllButtons();

        UI_SelectionGroup group = treasureGroup;
        group.selectableItems = new List<UI_Selectable_Base>();
        TreasureDatabase database = TreasureDatabase.GetAsset();

        for (int i = 0; i < database.GetNumItems(); i++)
        {
            UI_Treasure_Selection selection = Instantiate(treasureSelectionPrefab);
            // Grid order is creation order, which UpdateTreasureGroup relies on to pair item i
            // with database index i.
            selection.transform.parent = itemHolderGrid.gameObject.transform;
            selection.transform.localScale = Vector3.one;
            group.selectableItems.Add(selection);
            selection.AddButton(TreasureGroupPressed);
        }

        Debug.Log("added treasure " + database.GetNumItems());

        group.Init();
        group.SetSelection(0);



        {
            int newWidth = (int) itemHolderGrid.cellSize.x + (int) itemHolderGrid.spacing.x;
            RectTransform rectTransform = itemHolderGrid.GetComponent<RectTransform>();
            // The width is one cell plus spacing for each pair of items; for example, a 200 cell,
            // 20 spacing and 10 items give 220 * 10 / 2 = 1100.
            rectTransform.SetWidth(newWidth * database.GetNumItems() / 2);
        }

    }

    private void UpdateTreasureGroup()
    {
        UI_SelectionGroup group = treasureGroup;

        TreasureDatabase database = TreasureDatabase.GetAsset();

        for (int i = 0; i < database.GetNumItems(); i++)
        {
            // Assumes the group still holds one item for each database entry, as made by
            // InitTreasureGroup.
            UI_Treasure_Selection selection = (UI_Treasure_Selection)group.GetItem(i);

            int index = i;
            selection.index = index;

            TreasureDatabaseItem item = database.GetItem(index);
            selection.SetSprite(item.sprite);
            selection.SetNameText(item.name);
            // The gem and coin values stored on the selection are what TreasureGroupPressed pays
            // out when the treasure is sold.
            selection.SetGemsAmt(item.gems);
            selection.SetCoinsAmt(item.coins);
            selection.SetNumOwned(GameVars.bingo.treasure.GetOwnedCount(index));
            selection.SetTreasureActive(GameVars.bingo.treasure.GetHasBeenOwned(index));
        }
    }
    
	private void CentreImageScroll(int index)
	{
		if (SKUHelper.IsFireTV() == false)
		{
			return;
		}
		Canvas.ForceUpdateCanvases();
		
		UI_Gallery_Selection selection = (UI_Gallery_Selection) treasureGroup.GetItem(index);
		
		Vector2 offset =
			((Vector2) treasureScrollRect.transform.InverseTransformPoint(treasureRectTransform.position)) -
			((Vector2) treasureScrollRect.transform.InverseTransformPoint(selection.transform.position));
		
		treasureRectTransform.anchoredPosition = offset;
	}

    private void Refresh()
    {
        UpdateTreasureGroup();
        int totalOwned = GameVars.bingo.treasure.GetTotalOwned();
        treasureAmountText.text = totalOwned.ToString();
        RefreshRewardGroupAndValueBox();
    }

    private void TreasureGroupPressed(GameObject go)
    {
        UI_SelectionGroup group = treasureGroup;
        UI_Treasure_Selection selected = go.GetComponentInParent<UI_Treasure_Selection>();
        // Sells one of this treasure; SetNumOwned shows the button only while at least one is
        // owned.
        GameVars.bingo.treasure.RemoveTreasure(selected.index);
        audioGroup.Play("SellItem");
        GameVars.AddCash(selected.coins);
        GameVars.bingo.AddGems(selected.gems);
        TNAnalytics.GainCurrency(TNAnalyticsCurrency.Coins, "sell_treasure", selected.coins);
        TNAnalytics.GainCurrency(TNAnalyticsCurrency.Gems, "sell_treasure", selected.gems);
        Refresh();
        SaveData.SaveAll();
    }

    private void ShowRewardOverlay()
    {
        // Levels start at 1 while reward items start at 0, so level 3 shows items[2]; this reads
        // the level already raised in StartOverlay.
        RewardItem rewardItem = GetRewardGroup().items[GetLevelAndValue().level - 1];
        Pop_RewardOverlay rewardOverlay = Instantiate(rewardOverlayPrefab);
        rewardOverlay.InitFromButton(canvas.transform, "Treasure Award!", rewardItem);
    }

    private void RefreshRewardGroupAndValueBox()
    {
        LevelAndValue levelAndValue = GetLevelAndValue();
        RewardGroup rewardDB = GetRewardGroup();
        levelAndValueBox.InitFromController("Unique Treasures", levelAndValue, rewardDB, false);
        rewardHolder.UpdateFromController(levelAndValue);
    }

    private RewardGroup GetRewardGroup()
    {
        return GlobalDatabase.GetAsset().treasureTroveRewardGroup;
    }

    private LevelAndValue GetLevelAndValue()
    {
        return GameVars.bingo.Treasure_levelAndValue;
    }
}
