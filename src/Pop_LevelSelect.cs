/*
 * Runs the level select map: wires each menu button to a scene change or overlay and builds one
 * item per zone. Each refresh recomputes which zones the player's XP level unlocks, plus their
 * badges, picture tints and connecting lines. Zone data comes from GlobalDatabase level info by
 * index and progress from GameVars.bingo, so item i, level info i and zone index i must agree. The
 * horizontal scroll position is written to GameVars every frame and restored on init.
 * GetPositionOnLine maps an XP amount to a point along one zone's connecting line.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;


public class Pop_LevelSelect : UI_Screen_Base {
	[SerializeField]
	private Canvas canvas;

	[SerializeField]
	private Pop_LoadServerDataOverlay loadServerDataPrefab;

    [SerializeField]
    private Pop_FacebookLikeOverlay facebookLikeOverlayPrefab;

    [SerializeField]
    private Button buttonOptions;

    [SerializeField]
    public UI_SelectionGroup levelGroup;
 
    [SerializeField] Button buttonShop;
	[SerializeField] Button buttonTasks;
    [SerializeField] Button buttonSpin;
	[SerializeField] Button buttonTreasure;
	[SerializeField] Button buttonStickers;
	[SerializeField] Button buttonMine;
	[SerializeField] Button buttonGallery;
	[SerializeField] Button buttonGifts;
	[SerializeField] Button buttonSlots;
    [SerializeField] Button buttonFacebookLike;
	[SerializeField] Button buttonSpecialOffer;
	[SerializeField] Button buttonHighScores;
    [SerializeField] Button buttonMegaBingo;

    [SerializeField] Button buttonDailyBonus;

    [SerializeField]
    GameObject firstTimeOverlayGO;


    [SerializeField]
    private ScrollRect  levelsScrollRect;

    
    

	/// <summary>
	/// Order matters: the group must be initialised and handlers attached before
	/// UpdateLevelSelectGroup reads the items and assigns their zone indices, and the scroll
	/// position is restored only after the items are filled.
	/// </summary>
	public override void InitScreen() {
		InitScreenBase();
        GameVars.SetTimeScale();


		UIHelper.AddButton(buttonOptions, OptionsPressed);
        UIHelper.AddButton(buttonShop, ShopPressed);
		UIHelper.AddButton(buttonTasks, TasksPressed);
        UIHelper.AddButton(buttonSpin, SpinPressed);
		UIHelper.AddButton(buttonTreasure, TreasurePressed);
		UIHelper.AddButton(buttonStickers, StickersPressed);
		UIHelper.AddButton(buttonMine, MinePressed);
		UIHelper.AddButton(buttonGallery, GalleryPressed);
        UIHelper.AddButton(buttonFacebookLike, FacebookLikePressed);
		UIHelper.AddButton(buttonSpecialOffer, SpecialOfferPressed);
		UIHelper.AddButton(buttonHighScores, HighScoresPressed);
        UIHelper.AddButton(buttonMegaBingo, MegaBingoPressed);
		UIHelper.AddButton(buttonGifts, GiftsPressed);
		UIHelper.AddButton(buttonSlots, SlotsPressed);
        UIHelper.AddButton(buttonDailyBonus, DailyBonusPressed);

        MusicController.Inst().PlayMusic(GlobalDatabase.GetAsset().uiMusicClips[0], 0.5f);

      



        InitLevelSelectGroup ();
        UpdateLevelSelectGroup();

        levelsScrollRect.horizontalNormalizedPosition = GameVars.bingo.lastLevelSelectScrollPosition;

        AutoPlayer.ScreenHasLoaded(this);

        TNAnalytics.LogScreen(name);


        // The help overlay is hidden by default and shown once; the flag flips at once so later
        // visits skip it.
        firstTimeOverlayGO.SetActive(false);

        if (!GameVars.bingo.hasShownLevelSelectHelp) {
            firstTimeOverlayGO.SetActive(true);
            GameVars.bingo.hasShownLevelSelectHelp = true;
        }

	}



    private void OnDestroy() {
      
    }

	/// <summary>
	/// After an overlay changes game state, the map recomputes availability and badges.
	/// </summary>
	public override void OverlayUpdated() {
		Refresh();
	}

	void Update() {


        // Saved every frame so InitScreen can restore the same scroll offset when the screen is
        // rebuilt.
        GameVars.bingo.lastLevelSelectScrollPosition = levelsScrollRect.horizontalNormalizedPosition;

        UpdateMarkers();

	}

	void ShowLoadServerDataPopup() {
		var overlay = Instantiate(loadServerDataPrefab);
		overlay.InitFromController(this, canvas.transform);
	}


	void Refresh() {
        
        UpdateLevelSelectGroup();
     
        
	
	}

   

    /// <summary>
    /// Selection starts at item 0. Each item gets two handlers: LevelPressed on its own button and
    /// PicturePressed on its picture button.
    /// </summary>
    void InitLevelSelectGroup() {

        levelGroup.Init();
        levelGroup.SetSelection(0);

        for (int i = 0; i < levelGroup.NumItems(); i++) {
            Pop_LevelSelectItem item = (Pop_LevelSelectItem)levelGroup.GetItem(i);
            item.AddButton(LevelPressed, null);
            UIHelper.AddButton(item.pictureButton, PicturePressed);

        }

    }

    /// <summary>
    /// Returns the last zone whose requirement is met after scanning all items, or 0 if none
    /// qualifies. Example: zone XpLevel values 1, 5, 10 and player level 4 give requirements 0, 4,
    /// 9, so zones 0 and 1 are open and 1 is returned.
    /// </summary>
    public int GetHighestAvailableIndex() {
        int  playerXP = GameVars.bingo.GetXPLevel();
        int   maxIndex = 0;
        for (int i = 0; i < levelGroup.NumItems(); i++) {
                       
            // The minus one opens a zone one level before its listed XpLevel; the label in
            // UpdateLevelSelectGroup adds the one back for display.
            int  requiredXP = GetLevelXpValue(i) - 1;
            bool isAvailable = playerXP >= requiredXP;
            
            if( isAvailable ) {
                maxIndex = i;               
            }
        }

        return maxIndex;
    }

    int   GetLevelXpValue( int levelIndex ) {
        LevelInfo  info = GlobalDatabase.GetAsset().levelInfo[levelIndex];
        return info.XpLevel;
    }


    void   UpdateLevelSelectGroup() {

        int   playerXP = GameVars.bingo.GetXPLevel();

        int   numItems = levelGroup.NumItems();
        for (int i = 0; i < numItems; i++) {


            Pop_LevelSelectItem item = (Pop_LevelSelectItem) levelGroup.GetItem(i);
            int  requiredXP = GetLevelXpValue(i) - 1;
            
            bool  isAvailable = playerXP >= requiredXP;
            // zoneIndex and isAvailable are stored on the item here, and the press handlers read
            // them back.
            item.isAvailable = isAvailable;
            item.zoneIndex = i;
            item.SetLockedActive(!isAvailable);

            
            item.SetOwnedActive(isAvailable);

            item.puzzlePieceGO.SetActive( isAvailable );

            RewardGroup rewardGroup = GetRewardGroup(i);
            LevelAndValue   levelAndValue = GetLevelAndValue(i);

            // The badge shows the count of new pieces to reveal, but is forced to 0 once the
            // zone's puzzle is complete for its reward group.
            item.itemAvailable.ShowExternal( GameVars.bingo.levelNewPiecesToReveal[i] );
            if (GameVars.bingo.levelNumPuzzlePieces [i].IsComplete( rewardGroup )) {
                item.itemAvailable.ShowExternal (0);

            }
            item.xpRequiredText.text = ( requiredXP+1).ToString();
            item.levelNameText.text = GlobalDatabase.GetAsset().levelInfo[i].levelName;

            int  currentLevel = levelAndValue.level;
            // Five picture slots: those below currentLevel turn white, the rest grey. Example:
            // level 3 whitens slots 0 to 2 and greys 3 and 4. pictureImages must hold at least
            // five images.
            for (int l = 0; l < 5; l++) {
                Color c = Color.grey;
                if (currentLevel > l) {
                    c = Color.white;
                }
                item.pictureImages [l].color = c;
            }


           
            


            // Every item but the last draws a line to its successor; the last item's line is
            // disabled.
            if (i <numItems-1) {
                item.lineRenderer.enabled = true;
                int nextIndex = i + 1;
                Pop_LevelSelectItem  nextItem = (Pop_LevelSelectItem)levelGroup.GetItem(nextIndex  );

                var  thisItemPos = RectTransformUtility.WorldToScreenPoint(null, item.transform.localPosition);
                var   nextItemPos = RectTransformUtility.WorldToScreenPoint(null, nextItem.transform.localPosition);

                List<Vector2> positions = new List<Vector2>();

                var  diff = new Vector2(nextItemPos.x -thisItemPos.x , nextItemPos.y - thisItemPos.y  );

                // The line is an elbow relative to this item: across halfway, down or up the full
                // drop, then across to the end. Example: diff (200, -80) gives points (0,0),
                // (100,0), (100,-80), (200,-80).
                positions.Add(new Vector2(Mathf.Lerp(0, diff.x, 0), Mathf.Lerp(0, diff.y, 0)));
                positions.Add(new Vector2(Mathf.Lerp(0, diff.x, 0.5f), Mathf.Lerp(0, diff.y, 0)));
                positions.Add(new Vector2(Mathf.Lerp(0, diff.x, 0.5f), Mathf.Lerp(0, diff.y, 1)));
                positions.Add(new Vector2(Mathf.Lerp(0, diff.x, 1f), Mathf.Lerp(0, diff.y, 1)));

                item.lineRenderer.Points = positions.ToArray();
                


            } else {
                item.lineRenderer.enabled = false;
            }
        }
    }

    /// <summary>
    /// Temporarily swaps GameVars.bingo.xp for the given xp to get its level, and restores the
    /// saved value before returning. It finds the zone whose band holds that level, converts the
    /// band ends to XP thresholds, and turns xp into a fraction of that band squeezed into 0.16 to
    /// 0.84 along the zone's line. t returns the zone item's transform, because the point is
    /// relative to that item.
    /// </summary>
    public Vector2 GetPositionOnLine( int xp, out Transform  t ) {

        GlobalDatabase  database = GlobalDatabase.GetAsset();
        GameVars_Bingo  gameVars = GameVars.bingo;

        const float COMPLETION_MIN = 0.16f;
        const float COMPLETION_MAX = 0.84f;
        int numItems = levelGroup.NumItems();
        int saveXP = GameVars.bingo.xp;
        GameVars.bingo.xp = xp;
        int level = GameVars.bingo.GetXPLevel();
        
        int index = -1;

        int xpMin = 0;
        int xpMax = 0;

        // Picks the zone whose XP band holds the level. Past the last zone, the fallback below
        // takes the last zone, with min and max the same value.
        for (int i = 0; i < database.levelInfo.Count - 1; i++ ) {
            LevelInfo  other = database.levelInfo[i];
            LevelInfo   next = database.levelInfo[i + 1];
            if (level >= other.GetXpLevelIndex() && level < next.GetXpLevelIndex() ) {
                index = i;
                xpMin = other.GetXpLevelIndex();
                xpMax = next.GetXpLevelIndex();

            }
        }
        if (index == -1) {
            index = database.levelInfo.Count - 1;
            LevelInfo other = database.levelInfo[database.levelInfo.Count -1];
            xpMin = xpMax = other.GetXpLevelIndex();
        }

        int minPos = gameVars.GetXpForXpLevel(xpMin);
        int maxPos = gameVars.GetXpForXpLevel(xpMax);

        // Example: thresholds 1000 and 2000 with xp 1500 give 0.5, which stays 0.5 within the 0.16
        // to 0.84 band; xp 1000 gives 0.16. In the last-zone fallback both thresholds are equal.
        float completionPercentage = TNUtils.ScaleTo(0, 1, minPos, maxPos, gameVars.xp);
        completionPercentage = TNUtils.ScaleTo(COMPLETION_MIN, COMPLETION_MAX, 0, 1, completionPercentage);

        GameVars.bingo.xp = saveXP;

        Pop_LevelSelectItem  item = (Pop_LevelSelectItem)levelGroup.GetItem(index);

        Vector2  pp = GetPosOnLine(item, completionPercentage);
        t = item.transform;
        return pp;


    }


    void   UpdateMarkers() {
       

    }

    Vector2 GetPosOnLine( Pop_LevelSelectItem item , float t ) {
        return item.lineRenderer.GetPositionAlongLine(t);
    }

    RewardGroup  GetRewardGroup( int  zoneIndex ) {
        return GlobalDatabase.GetAsset().levelInfo[zoneIndex].rewardGroup;
    }

    LevelAndValue   GetLevelAndValue( int zoneIndex ) {
        return GameVars.bingo.GetNumPuzzlePiecesLevelAndValue(zoneIndex);
    }

    /// <summary>
    /// The picture button is a child of the item, so the item is found up the hierarchy. This path
    /// opens the picture revealer without checking isAvailable, and the zone index is saved before
    /// the scene change.
    /// </summary>
    void PicturePressed(GameObject go) {

        var item = go.GetComponentInParent<Pop_LevelSelectItem>();

        Debug.Log("Pressed picture " + item.zoneIndex + "   Available:" + item.isAvailable);

        GameVars.bingo.zoneIndex = item.zoneIndex;
        SaveData.SaveAll();

		GameVars.hasComeFromUI = true;
        GlobalUIController.StartScreen("pop_scene_picture_revealer", 0.3f, true);



    }

	public void LevelPressed(GameObject go) {

		 var item =go.GetComponent<Pop_LevelSelectItem>();

        Debug.Log("Pressed Level " + item.zoneIndex + "   Available:" + item.isAvailable);
		// Locked zones only log; available ones store the zone, save and open the pre-level scene.
		if (item.isAvailable) {
            GameVars.bingo.zoneIndex = item.zoneIndex;
			SaveData.SaveAll ();
			GameVars.hasComeFromUI = true;

			GlobalUIController.StartScreen ("pop_scene_pre_level", 0.3f, true);
		}
	}

    void DailyBonusPressed(GameObject go) {
        GlobalUIController.StartScreen("pop_scene_daily_ball_bonus", 0.3f, true);

    }

    void SlotsPressed(GameObject go) {
        GlobalUIController.StartScreen("pop_scene_slot_machine", 0.3f, true);
    }

	void GiftsPressed( GameObject go) {
		GlobalUIController.StartScreen("pop_scene_gifts",0.3f,true);
	}

	void GalleryPressed( GameObject go) {

		GlobalUIController.StartScreen("pop_scene_gallery",0.3f,true);
	}

	public void  MinePressed( GameObject go) {

		GlobalUIController.StartScreen("pop_scene_the_mine",0.3f,true );
	}
	public	void  StickersPressed( GameObject go) {

		GlobalUIController.StartScreen("pop_scene_stickers", 0.3f,true );
	}
	public	void  TreasurePressed( GameObject go) {

		GlobalUIController.StartScreen("pop_scene_treasure", 0.3f,true );
	}

    void SpinPressed(GameObject go) {

		GlobalUIController.StartScreen("pop_scene_wheeloffortune", 0.3f,true );
        
    }

    public void   TasksPressed(GameObject go) {

		GlobalUIController.StartScreen("pop_scene_daily_tasks", 0.3f,true );

	}



	void ShopPressed(GameObject go) {
        GlobalUIController.StartScreen("pop_scene_shop", 0.3f, true);
    }



    void QuitToTitleScreenPressed(GameObject go) {
        GlobalUIController.PopScreen(0.3f);
    }
   


    void MegaBingoPressed() {
        GlobalUIController.StartScreen("pop_scene_pre_level_megabingo", 0.3f, true);

    }

    void HighScoresPressed(GameObject go) {
		GlobalUIController.StartScreen( "pop_scene_score_table",0.3f,true);
	}

	/// <summary>
	/// These two open overlays on top of this screen instead of switching scenes.
	/// </summary>
	void SpecialOfferPressed(GameObject go) {
		StartOverlay("pop_scene_buy_special_offer");
	}

    void OptionsPressed(GameObject go) {
        StartOverlay("pop_scene_controls_overlay");
    }

    /// <summary>
    /// Logs the press, then spawns the like prompt under the canvas.
    /// </summary>
    void FacebookLikePressed(GameObject go) {

        TNAnalytics.LogEvent("Facebook", "LikeButtonPressed", "true");
        var overlay = Instantiate(facebookLikeOverlayPrefab);
        overlay.InitFromController(this, canvas.transform);
    }


    /// <summary>
    /// Static, so these persist across instances of this screen: the native size is captured on the
    /// first TestPressed call, and scaler cycles through divisors 1 to 7.
    /// </summary>
    static int scaler = 0;
    static bool gotNative = false;
    static int nativeW = 0;
    static int nativeH = 0;

    /// <summary>
    /// Each call divides the native size by the next divisor and sets fullscreen at that size.
    /// Example: native 1920×1080 with scaler 3 becomes 640×360, and after 7 the divisor wraps back
    /// to 1.
    /// </summary>
    void TestPressed(GameObject go) {
        

        if (!gotNative) {
            gotNative = true;
            nativeW = Screen.width;
            nativeH = Screen.height;
        }

        scaler++;
        if (scaler >= 8) {
            scaler = 1;
        }


        int newW = nativeW / scaler;
        int newH = nativeH / scaler;
        Screen.SetResolution(newW, newH, true);

        Debug.Log(scaler + "  " + nativeW + "," + nativeH + "    " + newW + "," + newH);

    }




}
