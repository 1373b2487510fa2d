/*
 * Runs the end-of-level results screen. InitScreen wires the buttons, hides the gamble button when
 * no cash was won, and starts DoItCR. DoItCR first waits for any XP level-up or reward overlay to
 * close, then shows the pot, builds one stat box per non-zero result through StartStatBoxes, and
 * finally swaps the pot for the progression panel. Both the Next button and the progression panel
 * lead to NextPressed, which may show an interstitial ad, saves, and returns to level select.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using AdvancedInspector;

public class UI_LevelOver : UI_Screen_Base
{
	[SerializeField, Group("new")]
	private ParticleSystem potParticleSystem;

	[SerializeField, Group("new")]
	private GameObject potGO;

	[SerializeField, Group("new")]
	private GameObject progressionInfoGO;

	[SerializeField, Group("new")]
	private Button progressionInfoButton;

	[SerializeField, Group("new")]
	private TextMeshProUGUI progressionInfoText;

	[SerializeField, Group("new")]
	private AudioPlayerGroup audioGroup;

	[SerializeField, Group("new")]
	public GameObject dealOutCentre;
	
	[SerializeField, Group("new")]
	public float dealOutRadiusX;
	
	[SerializeField, Group("new")]
	public float dealOutRadiusY;
	
	[SerializeField, Group("new")]
	public float rotAngMultiplier;
	
	[SerializeField, Group("new")]
	public float degreesPerCard0;
	
	[SerializeField, Group("new")]
	public float degreesPerCard1;
			
	[SerializeField]
	Pop_TaskController taskController;

	[SerializeField]
	UI_LevelOverGamble_HiLow gambleOverlay;
    
    [SerializeField]
    Button buttonNext;
    
    [SerializeField]
    Button buttonGamble;
        
    [SerializeField]
    UI_LevelOverStat statsBoxPrefab;
    
    [SerializeField]
    public HorizontalLayoutGroup layoutGroup;
    
    [SerializeField]
    int gridItemWidth;

    /// <summary>
    /// Filled by StartStatBoxes in display order, and null until DoItCR reaches that call, so
    /// SetScrollWidth only works afterwards.
    /// </summary>
    List<UI_LevelOverStat> statsBoxes;


    public override void InitScreen()
	{
		InitScreenBase();
		
		// When the screen is opened without coming through the UI flow, the stats are reset and
		// then filled with the fixed sample values below, so every box type has something to show.
		if(GameVars.hasComeFromUI == false)
		{
            LevelCompleteStats.Reset();
            
            //testing
            LevelCompleteStats.levelCash = 50;
            LevelCompleteStats.newLevelUnlocked = true;
            LevelCompleteStats.levelGalleryTokens = 3;
            LevelCompleteStats.levelCollectedStickers = 10;
            LevelCompleteStats.levelCollectedStickersScore = 12345;
            LevelCompleteStats.levelSingleLines = 3;
            LevelCompleteStats.levelDoubleLines = 2;
            LevelCompleteStats.levelTripleLines = 10;
            LevelCompleteStats.treasureCollectedInLevel = true;
            LevelCompleteStats.levelLottoPrize = 100;
            LevelCompleteStats.levelGems = 50;
            LevelCompleteStats.levelMegaTokens = 23;
        } 

        UIHelper.AddButton(buttonNext,              NextPressed,            true);
        UIHelper.AddButton(progressionInfoButton,   NextPressed,            true);
        UIHelper.AddButton(buttonGamble,            GamblePressed,          true);

        // Gambling needs cash to stake, so the button is hidden when none was won.
        if(LevelCompleteStats.levelCash == 0)
        {
            buttonGamble.gameObject.SetActive(false);
        }
        
        // Kept disabled until DoItCR has faded in the progression panel; otherwise a tap could
        // leave mid-animation.
        progressionInfoButton.enabled = false;
    
        StartCoroutine(DoItCR());
        
        AutoPlayer.ScreenHasLoaded(this);
        
        TNAnalytics.LogScreen(name);
    }

    private void GamblePressed()
    {
        // Hidden before the overlay opens so the gamble can only be started once per screen.
        buttonGamble.gameObject.SetActive(false);
        gambleOverlay.Show();
    }

    void TestShowAd()
    {
        // Each press of Next counts as a round here. The counter only advances when ads can be
        // shown and have not been removed.
        if (SKUHelper.CanShowAds() == false)
            return;

        if (GameVars.adsRemoved)
            return;

        int numRoundsBetweenAds = GlobalDatabase.GetAsset().bingoGlobalDatabase.RoundsBetweenAds;
        // The remote config value replaces the database value and is the one compared below.
        numRoundsBetweenAds = (int)FirebaseHelper.GetRemoteConfigValue("ad_frequency").LongValue;
        Debug.Log("Getting ad rounds from firebase Remote Config : " + numRoundsBetweenAds);

        GameVars.adCounter++;
        
        // With a frequency of 3 the counter goes 1, 2, 3, so the third round shows the ad and
        // resets it to 0. A value of 0 or below shows an ad every round.
        if (GameVars.adCounter >= numRoundsBetweenAds)
        {
            Debug.Log("Showing ad");
            GameVars.adCounter = 0;
            AdmobSplashscreenHandler.Admob_Interstitial();
        }
    }

    void CheckTasks()
    {
    }

    void SetScrollWidth()
    {
        RectTransform rt = layoutGroup.GetComponent<RectTransform>();
        // The width grows in steps of one item, e.g. 120 × 4 boxes = 480.
        rt.SetWidth(gridItemWidth * statsBoxes.Count);
    }
    
    IEnumerator DoItCR()
    {
        progressionInfoButton.enabled = false;
        // A zero-duration tween hides both objects at once, so they can grow in from nothing
        // later.
        progressionInfoGO.transform.DOScale(0, 0);
        potGO.transform.DOScale(0, 0);
        
        yield return new WaitForSeconds(1.0f);

        bool carryOn = false;

        // Polls every 0.2 s until neither an XP level-up overlay nor a reward overlay is present
        // in the scene, so the results never play underneath them.
        do
        {
            carryOn = true;

            UI_XpLevelUpOverlay xpLevelUpScreen = FindObjectOfType<UI_XpLevelUpOverlay>();
            
            var rewardScreen = FindObjectOfType<Pop_RewardOverlay>();

            if (xpLevelUpScreen != null || rewardScreen != null)
            {
                yield return new WaitForSeconds(0.2f);
            }
            else
            {
                carryOn = false;
            }

        } while (carryOn);


        float originalScale = 1;
        potGO.transform.DOScale(originalScale, 0.3f).SetEase(Ease.InCubic);
        audioGroup.Play("PotAppear");
        
        yield return new WaitForSeconds(0.6f);

        // Waits for the boxes' own timing plus 2 s before shrinking the pot. If StartStatBoxes
        // returns 3, the wait is 5 s; with no boxes it is just 2 s.
        float time = StartStatBoxes(0.5f);
        time += 2;

        yield return new WaitForSeconds(time);
        
        potGO.transform.DOScale(0, 0.4f).SetEase(Ease.InOutCubic);
        audioGroup.Play("PotAppear");

        yield return new WaitForSeconds(0.5f);

        // The panel can only be tapped from this point, after the pot has gone.
        progressionInfoButton.enabled = true;
        progressionInfoGO.transform.DOScale(originalScale, 0.4f).SetEase(Ease.InCubic);
        audioGroup.Play("WellDoneAppear");
    }
    
    /// <summary>
    /// Creates a box only for each result that is non-zero, in a fixed order of type codes 0–10.
    /// Each box gets its type, its value and its 1-based position.
    /// </summary>
    float StartStatBoxes(float perUnitTime)
    {
        Debug.Log("level cash " + LevelCompleteStats.levelCash);
            
        statsBoxes = new List<UI_LevelOverStat>();
        
        UI_LevelOverStat go;
            
        if (LevelCompleteStats.levelGems != 0)
        {
            go = Instantiate(statsBoxPrefab);
            statsBoxes.Add(go);
            go.SetupFromController(0,LevelCompleteStats.levelGems, statsBoxes.Count);
        }

        if (LevelCompleteStats.levelSingleLines != 0)
        {
            go = Instantiate(statsBoxPrefab);
            statsBoxes.Add(go);
            go.SetupFromController(1,LevelCompleteStats.levelSingleLines, statsBoxes.Count);
        }

        if (LevelCompleteStats.levelDoubleLines != 0)
        {
            go = Instantiate(statsBoxPrefab);
            statsBoxes.Add(go);
            go.SetupFromController(2,LevelCompleteStats.levelDoubleLines, statsBoxes.Count);
        }

        if (LevelCompleteStats.levelTripleLines != 0)
        {
            go = Instantiate(statsBoxPrefab);
            statsBoxes.Add(go);
            go.SetupFromController(3,LevelCompleteStats.levelTripleLines, statsBoxes.Count);
        }

        if (LevelCompleteStats.levelCash != 0)
        {
            go = Instantiate(statsBoxPrefab);
            statsBoxes.Add(go);
            go.SetupFromController(4,LevelCompleteStats.levelCash, statsBoxes.Count);
        }
        
        if (LevelCompleteStats.levelXP != 0)
        {
            go = Instantiate(statsBoxPrefab);
            statsBoxes.Add(go);
            go.SetupFromController(5,LevelCompleteStats.levelXP, statsBoxes.Count);
        }
        
        // The flag becomes the value 1 so treasure can use the same numeric setup as the other
        // results.
        int treasureFound = 0;

        if (LevelCompleteStats.treasureCollectedInLevel)
            treasureFound = 1;
        
        if (treasureFound != 0)
        {
            go = Instantiate(statsBoxPrefab);
            statsBoxes.Add(go);
            go.SetupFromController(6,treasureFound, statsBoxes.Count);
        }

        if (LevelCompleteStats.levelGalleryTokens != 0)
        {
            go = Instantiate(statsBoxPrefab);
            statsBoxes.Add(go);
            go.SetupFromController(7,LevelCompleteStats.levelGalleryTokens, statsBoxes.Count);
        }

        if (LevelCompleteStats.levelCollectedStickers != 0)
        {
            go = Instantiate(statsBoxPrefab);
            statsBoxes.Add(go);
            go.SetupFromController(8,LevelCompleteStats.levelCollectedStickers, statsBoxes.Count);
            // The sticker box shows the level-over sprite of the first item in the current sticker
            // group, instead of the prefab's default image.
            var stick = GlobalDatabase.GetAsset().stickersDatabase.GetItem(GameVars.bingo.GetStickerGroupIndex(),0);
            go.SetImageSprite(stick.levelOverSprite);
        }

        if (LevelCompleteStats.levelLottoPrize != 0)
        {
            go = Instantiate(statsBoxPrefab);
            statsBoxes.Add(go);
            go.SetupFromController(9,LevelCompleteStats.levelLottoPrize, statsBoxes.Count);
        }

        if (LevelCompleteStats.levelMegaTokens != 0)
        {
            go = Instantiate(statsBoxPrefab);
            statsBoxes.Add(go);
            go.SetupFromController(10,LevelCompleteStats.levelMegaTokens, statsBoxes.Count);
        }
        
        float totalTime = 0;
        
        // Arrange receives the 0-based index and the final count, so every box is set up before
        // any layout happens.
        for (int i = 0; i < statsBoxes.Count; i++)
        {
            statsBoxes[i].Arrange(i, statsBoxes.Count);
            // totalTime is overwritten on each pass, so the method returns the value from the last
            // box only, or 0 when no box was created.
            totalTime = statsBoxes[i].StartFromController(perUnitTime);
        }

        return totalTime;
    }

    private void Update()
    {
    }

    public void NextPressed(GameObject go)
	{
        // Ad check, saving and clearing the replay flag all happen before the screen stack
        // changes.
        TestShowAd();

        SaveData.SaveAll();

        GameVars.isReplay = false;

        // The stack is reset to the title screen before level select opens, so going back from
        // level select does not return here.
        GlobalUIController.ResetStack("UI_TitleScreen");
        GlobalUIController.StartScreen("pop_scene_level_select", 0.3f, false);
	}

	public void PulsePot()
	{
		Sequence sequence = DOTween.Sequence();
		float start = 1f;
		// Grows the pot by 10 % over 0.2 s, then brings it back to full size over 0.25 s, one
		// after the other in a single sequence.
		sequence.Append(potGO.transform.DOScale(start * 1.1f, 0.2f).SetEase(Ease.InOutQuint));
		sequence.Append(potGO.transform.DOScale(start * 1f, 0.25f).SetEase(Ease.InOutQuint));

		// Stopping first restarts the particle effect even if it is still playing from an earlier
		// pulse.
		potParticleSystem.Stop();
		potParticleSystem.Play();
		
		audioGroup.Play("ItemAppear");
		audioGroup.Play("PulsePot");
	}
}
