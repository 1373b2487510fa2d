/*
 * Plays the game's menus by itself. A single persistent instance is told of each newly shown
 * screen through ScreenHasLoaded, and on the next Update it starts one coroutine chosen by the
 * screen's runtime type. Each coroutine finds its screen object, waits GetWaitTime seconds and
 * then calls the same handlers the screen's buttons use; most of them finish by pressing the
 * generic back button. The level select and pre-level coroutines also count visits, and when
 * doSubTasks is set they open a side screen every third visit, using the maxima of 3 that Awake
 * sets. Start records startTime, and ShowStats and Stop report time since then, with ShowStats
 * scaling it by the autoplay time scale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;
using UnityEngine.UI;
using AdvancedInspector;
using QUABETO.Ads;

public class AutoPlayer : AutoPlayerBase
{
    /// <summary>
    /// subTaskCount counts level select visits against subTaskMax, and subTaskCount1 counts
    /// pre-level visits against subTaskMax1. Each is reset to 0 when it reaches its maximum.
    /// </summary>
    public int subTaskCount;
    public int subTaskCount1;
    public int subTaskMax;
    public int subTaskMax1;

    /// <summary>
    /// These are static, so they are shared by every instance and outlive scene loads.
    /// ScreenHasLoaded writes screenBase and sets state to 1, meaning a screen is waiting to be
    /// handled; Update sets state back to 0 once it has started that screen's coroutine.
    /// </summary>
    private static UI_Screen_Base screenBase;
    private static int state;
    private static DateTime startTime;

    // Use this for initialization
    void Awake()
    {
        // Only one instance is allowed. A duplicate, such as one created when the scene loads
        // again, destroys itself before it touches the statics or the counters, so the surviving
        // instance keeps its progress.
        AutoPlayer[] comps = GameObject.FindObjectsOfType<AutoPlayer>();
        if ( comps.Length > 1 )
        {
            Destroy(gameObject);
            return;
        }

        // Clears the static handoff so that a screen recorded earlier is not acted on until
        // ScreenHasLoaded reports a new one.
        screenBase = null;
        state = 0;
        DontDestroyOnLoad(gameObject);

        subTaskCount = 0;
        subTaskMax = 3;

        subTaskCount1 = 0;
        subTaskMax1 = 3;
    }

    /// <summary>
    /// Builds a tab-separated report, logs it and returns it. It has one line per GlobalStat name,
    /// then total active time, level play time and one line for each recorded XP level-up.
    /// </summary>
    public static string ShowStats()
    {
        string [] names = System.Enum.GetNames(typeof(GlobalStat));
        int count = names.Length;
        string str = string.Empty;

        Debug.Log("GLOBAL STATS");
        for ( int i = 0; i < count; ++i )
        {
            // statsLevels is indexed by the enum's position, so it must have at least as many
            // entries as GlobalStat has names.
            str += names[i] + "\t" + GameVars.bingo.statsLevels[i];
            str += "\n";
        }

        DateTime timeNow = GameVars.bingo.GetDateTimeNow();
        // The elapsed span is added to itself scale minus 1 times, which multiplies it by the
        // autoplay time scale. For example, 10 minutes at scale 4 is reported as 40 minutes. At
        // scale 1 or below the loop does not run and the real span is reported.
        TimeSpan span = timeNow - startTime;
        TimeSpan spanSingle = span;
        for ( int i=0; i < GameVars.GetTimeScale_Autoplay() - 1; ++i )
        {
            span = span.Add(spanSingle);
        }

        str += "Time Active\t" + span.ToString();
        str += "\n";
        str += "Level Time Played\t" + TNUtils.FloatToTimeString(GameVars.bingo.levelTimePlayed, TNUtils.TimeStringFormat.HoursMinutesSeconds);
        str += "\n";

        for ( int i=0; i < GameVars.bingo.xpLevelUpTimes.Length; ++i )
        {
            long durLong = GameVars.bingo.xpLevelUpTimes[i];
            // A value of zero means no level-up was recorded and is skipped. Other entries are
            // read as DateTime binary values and measured from startTime with the same time-scale
            // multiplication as above.
            if ( durLong > 0 )
            {
                DateTime tempTime = DateTime.FromBinary(durLong);
                TimeSpan tempTimeSpan = tempTime - startTime;
                TimeSpan singleTimeSpan = tempTimeSpan;
                for ( int q=0; q < GameVars.GetTimeScale_Autoplay() - 1; ++q )
                {
                    tempTimeSpan = tempTimeSpan.Add(singleTimeSpan);
                }
                str += "XP Level up " + i + "\t" + tempTimeSpan.ToString();
                str += "\n";
            }
        }

        Debug.Log(str);
        return str;
    }

    // This is called in a singular way (called when loaded)
    public static void ScreenHasLoaded(UI_Screen_Base _screenBase)
    {
        // While isActive is false, screen loads are ignored and Update never starts a coroutine
        // for them.
        if ( isActive == false )
        {
            return;
        }

        screenBase = _screenBase;
        // Nothing runs here; the next Update sees state 1 and starts the coroutine for this
        // screen.
        state = 1;
    }

    public static void Start()
    {
        // If Start is never called, startTime keeps its default of DateTime.MinValue, so ShowStats
        // and Stop report the whole span since that value.
        startTime = GameVars.bingo.GetDateTimeNow();

        Debug.Log("Autoplayer started at " + startTime.ToString());
    }

    public static void StopActivity()
    {
        // Does nothing if no instance is in the scene. Otherwise it halts whatever screen
        // coroutine is running.
        AutoPlayer ap = GameObject.FindObjectOfType<AutoPlayer>();
        if ( ap != null )
        {
            ap.StopAllCoroutines();
        }
    }

    public static void Stop()
    {
        StopActivity();

        DateTime timeNow = GameVars.bingo.GetDateTimeNow();
        TimeSpan span = timeNow - startTime;
        Debug.Log("Autoplayer Stopped");
        Debug.Log("Autoplayer ran for " + span.ToString());
    }

    // Update is called once per frame
    void Update()
    {
        if ( screenBase == null )
        {
            return;
        }

        if ( state == 1 )
        {
            // Stops the previous screen's coroutine so it cannot press buttons on a screen that is
            // no longer shown. If the screen matches none of the types below, state stays 1, and
            // coroutines are stopped on every frame until another screen is reported.
            StopAllCoroutines();

            if ( screenBase is Pop_LevelSelect )
            {
                state = 0;
                StartCoroutine(UpdateLevelSelectCR());
            }

            if ( screenBase is Pop_PreLevel )
            {
                state = 0;
                StartCoroutine(UpdatePreLevelCR());
            }

            if ( screenBase is UI_Powerups )
            {
                state = 0;
                StartCoroutine(UpdatePowerupsCR());
            }

            if ( screenBase is UI_LevelOver )
            {
                state = 0;
                StartCoroutine(UpdateLevelOverCR());
            }

            if ( screenBase is UI_Stickers )
            {
                state = 0;
                StartCoroutine(UpdateStickersCR());
            }

            if ( screenBase is UI_Treasure )
            {
                state = 0;
                StartCoroutine(UpdateTreasureCR());
            }

            if ( screenBase is Pop_DailyTasks )
            {
                state = 0;
                StartCoroutine(UpdateTasksCR());
            }

            if ( screenBase is Pop_TheMine )
            {
                state = 0;
                StartCoroutine(UpdateMineCR());
            }

            if ( screenBase is UI_PictureRevealer )
            {
                state = 0;
                StartCoroutine(UpdatePictureRevealerCR());
            }
        }
    }

    /// <summary>
    /// Spends tokens, then polls every 0.2 s until isAwardingTiles is false. The first check
    /// happens at least 0.4 s after the click, because the loop body waits before testing.
    /// </summary>
    IEnumerator UpdatePictureRevealerCR()
    {
        UI_PictureRevealer screen = GameObject.FindObjectOfType<UI_PictureRevealer>();
        yield return new WaitForSeconds(GetWaitTime());
        screen.UseTokensClicked(null);

        yield return new WaitForSeconds(0.2f);

        do
        {
            yield return new WaitForSeconds(0.2f);
        } while ( screen.isAwardingTiles == true );

        yield return new WaitForSeconds(1f);

        UI_Generic_Screen_BackButton button = GameObject.FindObjectOfType<UI_Generic_Screen_BackButton>();
        button.PopScreenPressed(null);
    }

    IEnumerator UpdateMineCR()
    {
        Pop_TheMine screen = GameObject.FindObjectOfType<Pop_TheMine>();

        yield return new WaitForSeconds(GetWaitTime());
        screen.CollectPressed(null);

        yield return new WaitForSeconds(1f);

        UI_Generic_Screen_BackButton button = GameObject.FindObjectOfType<UI_Generic_Screen_BackButton>();
        button.PopScreenPressed(null);
    }

    IEnumerator UpdateTasksCR()
    {
        Pop_DailyTasks screen = GameObject.FindObjectOfType<Pop_DailyTasks>();

        yield return new WaitForSeconds(GetWaitTime());
        screen.ClaimPressed(null);

        yield return new WaitForSeconds(1f);

        UI_Generic_Screen_BackButton button = GameObject.FindObjectOfType<UI_Generic_Screen_BackButton>();
        button.PopScreenPressed(null);
    }

    IEnumerator UpdateTreasureCR()
    {
        UI_Treasure screen = GameObject.FindObjectOfType<UI_Treasure>();

        yield return new WaitForSeconds(GetWaitTime());

        // Polls at most 10 times at 0.2 s, about 2 s in all. Once overlayIsActive is seen, the
        // index jump ends the loop after that wait. The chest is opened either way.
        for ( int i=0; i < 10; ++i )
        {
            if ( screen.overlayIsActive )
            {
                i = 99999;
            }

            yield return new WaitForSeconds(0.2f);
        }

        screen.OpenChestPressed(null);

        yield return new WaitForSeconds(1f);

        // Polls every 0.1 s until the chest animation reports that it has finished, then waits 1 s
        // before going back.
        do
        {
            yield return new WaitForSeconds(0.1f);
        } while ( screen.animIsComplete == false );

        yield return new WaitForSeconds(1f);

        UI_Generic_Screen_BackButton button = GameObject.FindObjectOfType<UI_Generic_Screen_BackButton>();
        button.PopScreenPressed(null);
    }

    IEnumerator UpdateStickersCR()
    {
        UI_Stickers screen = GameObject.FindObjectOfType<UI_Stickers>();

        yield return new WaitForSeconds(GetWaitTime());
        screen.AddScoresPressed(null);

        yield return new WaitForSeconds(1f);

        UI_Generic_Screen_BackButton button = GameObject.FindObjectOfType<UI_Generic_Screen_BackButton>();
        button.PopScreenPressed(null);
    }

    /// <summary>
    /// Only presses Next and does not use the back button; the screen that opens next is handled
    /// when it reports itself.
    /// </summary>
    IEnumerator UpdateLevelOverCR()
    {
        UI_LevelOver screen = GameObject.FindObjectOfType<UI_LevelOver>();

        yield return new WaitForSeconds(GetWaitTime());

        screen.NextPressed(null);
    }

    IEnumerator UpdatePowerupsCR()
    {
        UI_Powerups screen = GameObject.FindObjectOfType<UI_Powerups>();

        yield return new WaitForSeconds(GetWaitTime());

        int costPremium = GlobalDatabase.GetAsset().powerupDatabase.costPremium;
        int costStandard = GlobalDatabase.GetAsset().powerupDatabase.costStandard;

        // If cash covers the premium cost, one premium draw is made. Otherwise up to three
        // standard draws are made, and cash is checked again before each one, so a draw is skipped
        // once cash is below costStandard. ChooseBestDraw then picks among the draws made.
        if ( GameVars.GetCash() >= costPremium )
        {
            screen.Draw2Pressed(null);
            Debug.Log("AUTOPLAYER draw premium");

            yield return new WaitForSeconds(0.5f);
        }
        else
        {
            for ( int draw = 0; draw < 3; ++draw )
            {
                if ( GameVars.GetCash() >= costStandard )
                {
                    Debug.Log("AUTOPLAYER draw standard " + draw);
                    screen.Draw1Pressed(null);
                    yield return new WaitForSeconds(0.5f);
                }
            }

            screen.ChooseBestDraw();

            yield return new WaitForSeconds(0.5f);
        }

        bool doBuyCoins = false;
        if ( doBuyCoins == true )
        {
            bool canPlay = false;
            do
            {
                if ( screen.CanDoDraw(0) == false )
                {
                    canPlay = false;
                    GameVars.BuyCash(GetHighestCoinReward());
                    Debug.Log("bought coins for powerups " + GetHighestCoinReward());
                    GameVars.bingo.AddStat(GlobalStat.CoinPacksBought, 1);
                }
                else
                {
                    canPlay = true;
                }

                yield return new WaitForSeconds(0.1f);
            } while ( canPlay == false );

            yield return new WaitForSeconds(0.5f);
        }

        screen.PlayPressed(null);
    }

    IEnumerator UpdatePreLevelCR()
    {
        Pop_PreLevel screen = GameObject.FindObjectOfType<Pop_PreLevel>();

        yield return new WaitForSeconds(GetWaitTime());

        // Every third pre-level visit may open the picture revealer. When it does, this coroutine
        // ends there, so nothing below runs on that visit.
        if ( doSubTasks == true )
        {
            // Counts pre-level visits; with subTaskMax1 at 3, the third, sixth and later multiples
            // are the visits that may open the picture revealer.
            ++subTaskCount1;
            if ( subTaskCount1 >= subTaskMax1 )
            {
                subTaskCount1 = 0;
                if ( DoPictureRevealer(screen) )
                {
                    yield break;
                }
            }
        }

        // Four presses of each button raise the bet and the card count, up to the screen's own
        // limits.
        screen.BetMorePressed(null);
        screen.BetMorePressed(null);
        screen.BetMorePressed(null);
        screen.BetMorePressed(null);

        screen.CardsMorePressed(null);
        screen.CardsMorePressed(null);
        screen.CardsMorePressed(null);
        screen.CardsMorePressed(null);

        // Until CanPressPlay is true, buys the largest gem pack and checks again 0.1 s later, so
        // the loop ends only when the screen allows play.
        bool canPlay = false;
        do
        {
            if ( screen.CanPressPlay() == false )
            {
                canPlay = false;
                GameVars.bingo.BuyGems(GetHighestGemReward());
                Debug.Log("bought gems " + GetHighestGemReward());
                GameVars.bingo.AddStat(GlobalStat.GemPacksBought, 1);
            }
            else
            {
                canPlay = true;
            }

            yield return new WaitForSeconds(0.1f);
        } while ( canPlay == false );

        screen.PlayPressed(null);
    }

    /// <summary>
    /// Returns the largest Gems value in iapData. For example, packs of 100, 550 and 1200 give
    /// 1200. The result is 0 if the list is empty or no pack has positive gems.
    /// </summary>
    int GetHighestGemReward()
    {
        int max = 0;

        JsonImport_IAP[] purchaseInfos = GlobalDatabase.GetAsset().iapData;
        foreach ( JsonImport_IAP purchase in purchaseInfos )
        {
            if ( purchase.Gems > max )
            {
                max = purchase.Gems;
            }
        }

        return max;
    }

    /// <summary>
    /// Same search over the Coins values. The result is 0 if no pack has positive coins.
    /// </summary>
    int GetHighestCoinReward()
    {
        int max = 0;

        JsonImport_IAP[] purchaseInfos = GlobalDatabase.GetAsset().iapData;
        foreach ( JsonImport_IAP purchase in purchaseInfos )
        {
            if ( purchase.Coins > max )
            {
                max = purchase.Coins;
            }
        }

        return max;
    }

    bool DoPictureRevealer(Pop_PreLevel screen)
    {
        // Reads the pieces left to reveal for the current zone; with none, the pre-level screen
        // stays and play continues.
        int numTileReveals = GameVars.bingo.levelNewPiecesToReveal[GameVars.bingo.zoneIndex];
        if ( numTileReveals == 0 )
        {
            return false;
        }

        // Stops the coroutines before switching screens; true tells the calling coroutine to end
        // so it cannot press further buttons on the screen being left.
        StopAllCoroutines();

        screen.PicturePressed(null);
        return true;
    }

    /// <summary>
    /// Finds the button by its scene object name and opens the screen only when that button's
    /// Pop_UIItemAvailable reports it is available. DoTreasure and DoMine follow the same pattern
    /// with their own buttons.
    /// </summary>
    bool DoStickers(Pop_LevelSelect screen)
    {
        GameObject ob = GameObject.Find("UI_Button_Stickers");
        Pop_UIItemAvailable avail = ob.GetComponentInChildren<Pop_UIItemAvailable>();
        if ( avail.IsAvailable() == false )
        {
            return false;
        }

        StopAllCoroutines();
        screen.StickersPressed(null);
        return true;
    }

    bool DoTreasure(Pop_LevelSelect screen)
    {
        GameObject ob = GameObject.Find("UI_Button_Treasure");
        Pop_UIItemAvailable avail = ob.GetComponentInChildren<Pop_UIItemAvailable>();
        if ( avail.IsAvailable() == false )
        {
            return false;
        }

        StopAllCoroutines();
        screen.TreasurePressed(null);
        return true;
    }

    /// <summary>
    /// Unlike the other Do methods it returns nothing, so a caller cannot tell whether the tasks
    /// screen was opened.
    /// </summary>
    void DoTasks(Pop_LevelSelect screen)
    {
        GameObject ob = GameObject.Find("UI_Button_Tasks");
        Pop_UIItemAvailable avail = ob.GetComponentInChildren<Pop_UIItemAvailable>();
        if ( avail.IsAvailable() == false )
        {
            return;
        }

        StopAllCoroutines();
        screen.TasksPressed(null);
    }

    bool DoMine(Pop_LevelSelect screen)
    {
        GameObject ob = GameObject.Find("UI_Button_Mine");
        Pop_UIItemAvailable avail = ob.GetComponentInChildren<Pop_UIItemAvailable>();
        if ( avail.IsAvailable() == false )
        {
            return false;
        }

        StopAllCoroutines();
        screen.MinePressed(null);
        return true;
    }

    /// <summary>
    /// Fixed delay used by every screen coroutine before its first action.
    /// </summary>
    float GetWaitTime()
    {
        return 1f;
    }

    IEnumerator UpdateLevelSelectCR()
    {
        Pop_LevelSelect screen = GameObject.FindObjectOfType<Pop_LevelSelect>();

        yield return new WaitForSeconds(GetWaitTime());

        // A Do* call that opens a screen returns true and this coroutine ends, so at most the
        // first available side screen opens and the level is not pressed on that visit.
        if ( doSubTasks == true )
        {
            ++subTaskCount;
            if ( subTaskCount >= subTaskMax )
            {
                subTaskCount = 0;

                // The || short-circuits, so stickers are tried first, then treasure, then the
                // mine.
                if ( DoStickers(screen) || DoTreasure(screen) || DoMine(screen) )
                {
                    yield break;
                }
            }
        }

        // Always plays the highest level index the screen reports as available.
        int highestUnlocked = screen.GetHighestAvailableIndex();
        screen.LevelPressed(screen.levelGroup.GetItem(highestUnlocked).gameObject);
    }
}
