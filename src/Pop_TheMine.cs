/*
 * Runs the daily gem mine screen. It shows base and bonus daily gems, the gems ready to collect
 * out of the daily total, and a countdown to the next gem. Text is refreshed each FixedUpdate
 * through UpdateText. The collect button grants the uncollected gems. The video button passes this
 * screen as the ad callback, and SuccessOrFailCallback grants the "gems_video" amount on success.
 * Progress is saved after collecting, after a video reward and when the screen is destroyed.
 */
using AdvancedInspector;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Pop_TheMine : UI_Screen_Base, ISuccessOrFailHandler
{
    [SerializeField]
    AudioPlayerGroup audioGroup;

    [SerializeField]
    TextMeshProUGUI textBaseAmount;
    [SerializeField]
    TextMeshProUGUI textBonusAmount;

    [SerializeField]
    TextMeshProUGUI textAmountToCollect;

    [SerializeField]
    TextMeshProUGUI textTimeUntilNextGem;

    [SerializeField]
    TextMeshProUGUI textDebugTime;

    [SerializeField]
    Button buttonCollect;

    [SerializeField]
    Button watchVideoButton;

    [SerializeField]
    TextMeshProUGUI watchVideoText;

    public override void InitScreen()
    {
        base.InitScreenBase();

        UIHelper.AddButton(buttonCollect, CollectPressed);

        UIHelper.AddButton(watchVideoButton, WatchVideoPressed);

        // Only the button is hidden; its label is still set below.
        if (!AdMediator.CanShowRewardAd())
        {
            watchVideoButton.gameObject.SetActive(false);
        }
        // Uses the same lookup that sets the reward in SuccessOrFailCallback, so the label and the
        // payout match.
        watchVideoText.text = "Watch a video for " + GetVideoResult();

        MusicController.Inst().PlayMusic(GlobalDatabase.GetAsset().uiMusicClips[1], 0.5f);

        AutoPlayer.ScreenHasLoaded(this);
        TNAnalytics.LogScreen(base.name);
    }

    void WatchVideoPressed(GameObject go)
    {
        // The ad check is repeated at press time, not only at init.
        if(!AdMediator.CanShowRewardAd())
        {
            return;
        }
        AdMediator.ShowRewardAd(this);
    }

    void OnDestroy()
    {
        SaveData.SaveAll();
    }

    /// <summary>
    /// With 5 gems earned since the day started and 3 already collected, 2 are added both to the
    /// collected tally (now 5) and to the gem balance. With nothing waiting, 0 is added.
    /// </summary>
    public void CollectPressed(GameObject go)
    {
        GameVars_Bingo bingo = GameVars.bingo;

        int numToCollect = NumGemsAvailableToCollect();
        bingo.GemMine_AddNumDailyGemsCollected(numToCollect);
        bingo.AddGems(numToCollect);

        // The day base moves to today only after the current gems are counted and granted.
        if (bingo.GemMine_IsOverADay())
        {
            bingo.GemMine_SetBaseToToday();
        }

        SaveData.SaveAll();
    }

    int NumGemsAvailableToCollect()
    {
        GameVars_Bingo bingo = GameVars.bingo;
        int startBaseNumGems = bingo.GemMine_GetNumGemsSinceDayStarted();
        return startBaseNumGems - bingo.GemMine_GetNumDailyGemsCollected();
    }

    void UpdateText()
    {

        GameVars_Bingo bingo = GameVars.bingo;

        //Time til next
        System.DateTime nextGemTime = bingo.GemMine_GetNextGemTime();
        System.DateTime curTime = bingo.GetDateTimeNow();

        // Only the hour, minute and second parts are shown below, so whole days in the span are
        // dropped.
        System.TimeSpan timeSpanTillNextGem = nextGemTime - curTime;


        int numGemsNotCollected = NumGemsAvailableToCollect();

        textBaseAmount.text = bingo.GemMine_GetBaseDailyGems().ToString();
        textBonusAmount.text = bingo.bonusDailyGems.ToString();
        textDebugTime.text = GameVars.bingo.GetDateTimeNow().ToString() + " / " + GameVars.bingo.GemMine_GetNextGemTime().ToString();

        if (bingo.GemMine_IsOverADay())
        {
            textTimeUntilNextGem.text = "----";
        }
        else
        {
            textTimeUntilNextGem.text = timeSpanTillNextGem.Hours.ToString("00") + ":" + timeSpanTillNextGem.Minutes.ToString("00") + ":" + timeSpanTillNextGem.Seconds.ToString("00");
        }

        // Shown as, for example, "2/24": waiting gems over gems per day, cast to int.
        textAmountToCollect.text = numGemsNotCollected.ToString() +"/" + (int)bingo.GemMine_GetNumGemsPerDay();


        System.DateTime finalTime = GameVars.bingo.GemMine_GetNextGemTime();
        System.DateTime startTime = finalTime;
        // Start of the current gem's interval, one gem-period before the next gem time; t is the
        // elapsed share of that interval.
        startTime = startTime.AddSeconds(-GameVars.bingo.GemMine_GetSecondsPerGem());

        System.DateTime currentTime = GameVars.bingo.GetDateTimeNow();

        System.TimeSpan totalTimeRange = finalTime - startTime;
        System.TimeSpan currentElapsed = currentTime - startTime;

        float totalSeconds = (float)totalTimeRange.TotalSeconds;
        float currentSeconds = (float)currentElapsed.TotalSeconds;

        float t = TNUtils.ScaleToPreLimit(0, 1, 0, totalSeconds, currentSeconds);
    }

    void FixedUpdate()
    {
        GameVars_Bingo bingo = GameVars.bingo;

        // Outside a final build, B adds 10 bonus gems, or 100 with left shift; V takes off the same
        // amounts.
        if (!SKUHelper.IsFinal() && Input.GetKeyDown(KeyCode.B))
        {
            bingo.bonusDailyGems += 10;
            if (Input.GetKey(KeyCode.LeftShift))
            {
                bingo.bonusDailyGems += 90;
            }
        }

        if (!SKUHelper.IsFinal() && Input.GetKeyDown(KeyCode.V))
        {
            bingo.bonusDailyGems -= 10;
            if (Input.GetKey(KeyCode.LeftShift))
            {
                bingo.bonusDailyGems -= 90;
            }
        }

        // Logs the mine's timing values; unlike B and V, this key has no build check.
        if (Input.GetKeyDown(KeyCode.I))
        {
            Debug.Log("Gem start time " + bingo.GemMine_GetDailyStartTime().ToString());
            Debug.Log("Gems Per Day " + bingo.GemMine_GetNumGemsPerDay());
            Debug.Log("Seconds Per Gem " + bingo.GemMine_GetSecondsPerGem());
        }

        if(bingo.GemMine_IsOverADay())
        {
            buttonCollect.interactable = true;
            textAmountToCollect.text = "Day";
        }
        else
        {
            buttonCollect.interactable = true;
        }

        UpdateText();

    }

    /// <summary>
    /// Called by AdMediator after a reward ad started from WatchVideoPressed; gems are granted and
    /// saved only on success.
    /// </summary>
    public void SuccessOrFailCallback(bool success, string info)
    {
        int videoReward = GetVideoResult();
        if (success)
        {
            Debug.LogError("GEMS ADDED " + videoReward);
            GameVars.bingo.BuyGems(videoReward);
            SaveData.SaveAll();
        }
        else
        {
            Debug.LogError("GEMS FAILED");
        }
    }

    /// <summary>
    /// Looks up the "gems_video" IAP entry on every call and returns its gem count.
    /// </summary>
    int GetVideoResult()
    {
        JsonImport_IAP importData = GameVars.GetIAPDataById("gems_video");
        return importData.Gems;

    }
}
