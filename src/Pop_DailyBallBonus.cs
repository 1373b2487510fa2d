/*
 * Daily egg bonus screen. The player opens one egg and may watch a reward ad to open a second.
 * Each opened egg fills the next slot of a numEggsInBasket-slot box, and a full box gives its own
 * reward before the board starts over. The opened flags, box slots, count and layout seed live in
 * GameVars.bingo and are saved through SaveData, so InitEggs rebuilds the same board on each
 * visit. UpdateCR drives the day's sequence, with UpdateEggOpening waiting on flags set by the egg
 * and ad callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using TMPro;
using System.Collections.Generic;

public class Pop_DailyBallBonus : UI_Screen_Base, ISuccessOrFailHandler
{
    [SerializeField]
    [AdvancedInspector.Group("ProgressLinks")]
    Pop_RewardOverlay rewardOverlayPrefab;

    [SerializeField]
    [AdvancedInspector.Group("ProgressLinks")]
    Canvas canvas;

    [SerializeField]
    Button watchVideoButton;
    [SerializeField]
    GameObject clickEggGO;
    [SerializeField]
    GameObject comeBackTomorrowGO;
    [SerializeField]
    GameObject backButtonGO;


    [SerializeField]
    int numGemsA;
    [SerializeField]
    int numGemsB;
    [SerializeField]
    int numCashA;
    [SerializeField]
    int numCashB;


    [SerializeField]
    List<DailyBonus_BingoEgg> eggs;

    [SerializeField]
    List<DailyBonus_BingoEggInBox> eggBoxEggs;



    /// <summary>
    /// UTC day index taken when the screen opens; it is stored as the last bonus day once an egg is
    /// collected.
    /// </summary>
    int currentDay;

    /// <summary>
    /// Gate checked by EggPressed; it is true only during the choosing window of UpdateEggOpening.
    /// </summary>
    bool canClickEggs;

    bool eggFinishedOpening;
    /// <summary>
    /// Set only by a successful ad callback; UpdateCR waits on it before offering the second egg.
    /// </summary>
    bool videoComplete;
    bool videoSuccessful;

    int openingEggIndex;

    RewardItem ri;

    int numEggsInBasket = 16;// this has to be updated when changing it in the basket

    public override void InitScreen()
    {
        InitScreenBase();

        UIHelper.AddButton(watchVideoButton,WatchVideoPressed);
        watchVideoButton.gameObject.SetActive(false);
        clickEggGO.SetActive(false);
        comeBackTomorrowGO.SetActive(false);

        currentDay = GameVars.bingo.GetUTCDayIndex();
        backButtonGO.SetActive(true);
        InitEggs();

        AutoPlayer.ScreenHasLoaded(this);

        TNAnalytics.LogScreen(name);

        if (GameVars.bingo.IsDailyBingoNumberAvailable())
        {
            StartCoroutine(UpdateCR());
        }
        else
        {
            comeBackTomorrowGO.SetActive(true);
        }

    }

    void InitEggs()
    {
        // The stored seed makes every egg's random setup repeat across visits until
        // ResetEverything picks a new seed.
        TNSeededRandom r = new TNSeededRandom(GameVars.bingo.eggRandomSeed);

        int index = 0;
        foreach(DailyBonus_BingoEgg e in eggs)
        {
            e.InitFromController(r, index, EggPressed, EggFinishedOpening,GameVars.bingo.eggsOpened[index]);
            index++;
        }

        // set up the collecting of the eggs
        for (int i=0;i<eggBoxEggs.Count;i++)
        {
            eggBoxEggs[i].InitFromController(i);
        }
        
        // Slot i shows the egg whose index is stored in eggBoxIndices[i], so with three eggs
        // collected, slots 0 to 2 are refilled.
        for(int i=0;i<GameVars.bingo.numEggsCollected;i++)
        {
            eggBoxEggs[i].SetCollected( eggs[GameVars.bingo.eggBoxIndices[i]]);
        }


    }

    void ResetEverything()
    {
        // Empties the opened flags, box slots and count, and draws a new seed, so the next box
        // starts empty with a new layout.
        GameVars.bingo.eggsOpened = new SerializableBoolArray();
        GameVars.bingo.numEggsCollected = 0;
        GameVars.bingo.eggBoxIndices = new SerializableIntArray();
        GameVars.bingo.eggRandomSeed = TNRandom.RandBetweenInt(0, 999999);

        InitEggs();

        SaveData.SaveAll();
    }

    void CollectNewEgg()
    {
        Debug.Log("collect new egg "+GameVars.bingo.numEggsCollected+"   "+openingEggIndex);
        // The egg goes into the first empty slot: with 5 already collected, egg 12 is stored in
        // slot 5 and the count becomes 6.
        GameVars.bingo.eggBoxIndices[GameVars.bingo.numEggsCollected] = openingEggIndex;
        eggBoxEggs[GameVars.bingo.numEggsCollected].DoReveal( eggs[openingEggIndex]);
        eggBoxEggs[GameVars.bingo.numEggsCollected].PrintSettings();
        GameVars.bingo.numEggsCollected++;

        // its done
        GameVars.bingo.dailyBingoNumberLastDay = currentDay;

        // Saving right after each collect keeps the box and day record on disk even if the screen
        // closes mid-sequence.
        SaveData.SaveAll();
    }

    IEnumerator UpdateCR()
    {
        int eggNumber = 0;

        yield return StartCoroutine(UpdateEggOpening(eggNumber++));

        videoComplete = false;
        videoSuccessful = false;

        watchVideoButton.gameObject.SetActive(true);
        clickEggGO.SetActive(false);


        // Polls every 0.1 seconds until the ad callback reports success.
        while (videoComplete==false)
        {
            yield return new WaitForSeconds(0.1f);
        }

        yield return StartCoroutine(UpdateEggOpening(eggNumber++));
        comeBackTomorrowGO.SetActive(true);
    }


    IEnumerator AllEggsCollectedCR()
    {
        StartAllEggsRewardPopup();
        yield return new WaitForSeconds(1f);

        // Waits until the box reward overlay is closed, detected by no Pop_RewardOverlay being
        // found, before the box is reset.
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            Pop_RewardOverlay o = GameObject.FindObjectOfType<Pop_RewardOverlay>();
            if (o == null)
            {
                break;
            }
        }

        ResetEverything();
    }

    IEnumerator UpdateEggOpening( int eggNumber)
    {
        watchVideoButton.gameObject.SetActive(false);

        eggFinishedOpening = false;

        canClickEggs = false;
        
        clickEggGO.SetActive(false);

        yield return new WaitForSeconds(1f);

        // choose the egg
        canClickEggs = true;
        clickEggGO.SetActive(true);
        // EggFinishedOpening, called back by the egg, ends this wait.
        while (eggFinishedOpening==false)
        {
            yield return new WaitForSeconds(0.1f);
        }

        CollectNewEgg();

        // Leaves three seconds after the box reveal starts before the reward overlay opens.
        yield return new WaitForSeconds(3);


        backButtonGO.SetActive(true);

        canClickEggs = false;
        clickEggGO.SetActive(false);

     
        ShowReward();

        yield return new WaitForSeconds(1f);
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            Pop_RewardOverlay o = GameObject.FindObjectOfType<Pop_RewardOverlay>();
            if (o == null)
            {
                break;
            }
        }


        // Once the count reaches numEggsInBasket, the box reward plays and the board resets before
        // this opening finishes.
        if (GameVars.bingo.numEggsCollected >= numEggsInBasket)
        {
            yield return StartCoroutine(AllEggsCollectedCR());
        }
    }

    public void EggFinishedOpening(DailyBonus_BingoEgg egg)
    {
        eggFinishedOpening = true;
		GameVars.bingo.eggsOpened[egg.index] = true;
    }



    public void EggPressed(DailyBonus_BingoEgg egg)
    {
        // Clicks outside the choosing window are ignored, as is a second click while an egg is
        // opening.
        if (canClickEggs == false) return;

        canClickEggs = false;
        clickEggGO.SetActive(false);

        openingEggIndex = egg.index;
        Debug.Log("opening egg index "+openingEggIndex);
        egg.PrintSettings();


        // The reward is rolled before Open so the egg can show the matching image: 0 for cherries,
        // 1 for coins.
        CalculateEggReward();

        if (ri.rewardType == RewardType.InstantCherry)
        {
            egg.SetRewardImage(0);
        }
        if (ri.rewardType == RewardType.InstantCoins)
        {
            egg.SetRewardImage(1);
        }

        egg.Open();

        backButtonGO.SetActive(false);
    }

    void WatchVideoPressed()
    {
        if (AdMediator.CanShowRewardAd() == false) return;

        watchVideoButton.gameObject.SetActive(false);
        AdMediator.ShowRewardAd(this);
    }

    void CalculateEggReward()
    {
        ri = new RewardItem();

        // A roll below 50 in the range 0 to 100 gives 20 to 30 cherries; any other roll gives 1000
        // to 1500 coins, using the bounds passed to RandBetweenInt.
        if (TNRandom.RandBetweenInt(0, 100) < 50)
        {
            ri.rewardType = RewardType.InstantCherry;
            ri.rewardValue = TNRandom.RandBetweenInt(20, 30);
        }
        else
        {
            ri.rewardType = RewardType.InstantCoins;
            ri.rewardValue = TNRandom.RandBetweenInt(1000, 1500);
        }
    }


    void ShowReward()
    {

        StartRewardPopup();
    }


    void StartAllEggsRewardPopup()
    {
        Pop_RewardOverlay ro = Instantiate(rewardOverlayPrefab);

        // A separate local reward item, so the egg reward held in the field stays unchanged.
        RewardItem ri = new RewardItem();
        ri.rewardType = RewardType.DailyCherries;
        ri.rewardValue = 1;

        ro.InitFromButton(canvas.transform, "Collected A Box Of Eggs", ri);
    }


    void StartRewardPopup()
    {
        Pop_RewardOverlay ro = Instantiate(rewardOverlayPrefab);

        ro.InitFromButton(canvas.transform, "BONUS!", ri);
    }

    public void SuccessOrFailCallback(bool success, string info)
    {
        // Success sets both flags and releases the wait in UpdateCR; failure only logs.
        if (success)
        {
            videoComplete = true;
            videoSuccessful = true;
        }
        else
        {
            Debug.LogError("BUYCONS FAILED");
        }
    }
}
