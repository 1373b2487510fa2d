/*
 * Runs a slot machine. SlotMachinePayout describes one payout rule as an expected fruit index per
 * reel, matched either as a whole line or per matching position. UI_SlotMachine steps through the
 * Waiting, Spinning and Stopped states in Update and charges the spin cost when a spin starts.
 * Once every reel has stopped, it checks the results against the database payouts and grants
 * coins, gems or tokens scaled by the spin cost. The bet level in GameVars.bingo sets that cost
 * and is capped by maxBetLevel and by XP level; Start must size the statistics lists before any
 * check, and OnDestroy reports the session totals.
 */
using AdvancedInspector;
using DG.Tweening;
using Facebook.Unity;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;



    /// <summary>
    /// One payout rule: the fruit index expected on each reel, the amount that is multiplied by the
    /// spin cost when granted, and the reward type (0 coins, 1 gems, 2 tokens; CheckResults skips
    /// type 3).
    /// </summary>
    [Serializable]
    public class SlotMachinePayout
    {
        [SerializeField]
        public bool payPerItem;

        [SerializeField]
        public List<int> fruitIndices;

        [SerializeField]
        public int amt;

        [SerializeField]
        public int type;
        /// <summary>
        /// Defaults to fruit 0 on three reels, paying 10 of type 0.
        /// </summary>
        public SlotMachinePayout()
        {
            fruitIndices = new List<int>();
            fruitIndices.Add(0);
            fruitIndices.Add(0);
            fruitIndices.Add(0);
            
            amt = 10;
            type = 0;       
        }

        /// <summary>
        /// Counts reels whose result equals the expected fruit, for per-item rules only. Example:
        /// expected 2,2,5 and results 2,3,5 give 2. results needs at least as many entries as
        /// fruitIndices.
        /// </summary>
        public int NumMatches(List<int> results)
        {
            if (payPerItem == false)
                return 0;

            int num = 0;

            for (int i=0; i<fruitIndices.Count; i++)
            {
                if (results[i] == fruitIndices[i])
                {
                    num++;
                }                    
            }
            return num;
        }

        /// <summary>
        /// True only if every position matches; it ignores payPerItem, so the caller picks which
        /// method applies.
        /// </summary>
        public bool DoesMatch(List<int> results)
        {
            bool does = true;

            for (int i = 0; i < fruitIndices.Count; i++)
            {
                if (results[i] != fruitIndices[i])
                {
                    does = false;
                }
            }

            return does;
        }

        /// <summary>
        /// Reads three reels, giving for example "1:1:5  -&gt;  10".
        /// </summary>
        public override string ToString()
        {
            string st = fruitIndices[0] + ":" + fruitIndices[1] + ":" + fruitIndices[2];

            st += "  ->  " + amt;

            return st;
        }

    }   
    public class UI_SlotMachine : MonoBehaviour
    {

       
        [SerializeField, Group("Rewards")]
        UI_RewardHolder rewardHolder = null;

        [SerializeField, Group("Rewards")]
        UI_LevelAndValueBox levelAndValueBox = null;

        [SerializeField, Group("Rewards")]
        Pop_RewardOverlay rewardOverlayPrefab = null;


        [SerializeField, Group("Rewards")]
        Canvas canvas = null;


        [SerializeField, Group("Bet")]
        TextMeshProUGUI text_bet_cost;

        [SerializeField, Group("Bet")]        
        TextMeshProUGUI text_next_unlock;


        [SerializeField, Group("Bet")]
        Button button_betLess;

        [SerializeField, Group("Bet")]
        Button button_betMore;

        /// <summary>
        /// Upper bound for GameVars.bingo.slotMachineBetLevel, applied by BetMorePressed and
        /// UpdateBet.
        /// </summary>
        [SerializeField, Group("Bet")]
        int maxBetLevel;

        
        [SerializeField, Group("AutoPlay")]
        Button buttonRealAutoplay;


        [SerializeField, Group("AutoPlay")]
        GameObject autoPlayTick;


        [SerializeField, Group("AutoPlay")]
        GameObject autoPlayCross;

        [SerializeField] AudioPlayerGroup audioGroup = null;
        [SerializeField] Slots_PayoutBox payoutBox = null;

        [SerializeField] TextMeshProUGUI buttonSpinAmountText = null;
        [SerializeField] Button buttonSpin = null;
        [SerializeField] Button buttonAutoplay = null;

        [SerializeField] List<UI_SlotMachineSlot> slots = null;

        [SerializeField] Image payoutLineImage = null;
        [SerializeField]
        public Sprite[] fruitSprites = null;

        [SerializeField]
        public Sprite[] payoutSprites = null;

        /// <summary>
        /// Rebuilt after every spin; resultFruitIndices is the list the payouts are matched
        /// against.
        /// </summary>
        public List<int> resultIndices = null;
        public List<int> resultFruitIndices = null;
        /// <summary>
        /// Waiting accepts a spin, Spinning waits for every reel to stop, and Stopped lasts one
        /// frame before returning to Waiting.
        /// </summary>
        enum State
        {
            Waiting,
            Spinning,
            Stopped
        }

        /// <summary>
        /// Batch mode toggled by buttonAutoplay: while set, Update runs 100 unanimated spins per
        /// frame. Separate from realAutoPlayActive, which presses spin normally whenever the
        /// machine is waiting.
        /// </summary>
        bool isAutoplaying = false;


        /// <summary>
        /// Session totals, reset in Start and sent to analytics in OnDestroy.
        /// </summary>
        float session_startTime;
        int slotSession_time;
        int slotSession_numPlays;
        int slotSession_coinsSpent;
        int slotSession_coinsWon;
        int slotSession_gemsWon;
        int slotSession_tokensWon;
        
        void InitRealAutoplay()
        {
            realAutoPlayActive = false;
            SetRealAutoPlayIcons();
            UIHelper.AddButton(buttonRealAutoplay, RealAutoPlayPressed);
        }

        void RealAutoPlayPressed(GameObject go)
        {
            realAutoPlayActive = !realAutoPlayActive;
            SetRealAutoPlayIcons();
        }

        void SetRealAutoPlayIcons()
        {
            autoPlayTick.SetActive(realAutoPlayActive);
            autoPlayCross.SetActive(!realAutoPlayActive);
        }

        State state = State.Waiting;

        /// <summary>
        /// Running statistics: totalCost is recomputed from the game count, totalsReceived holds
        /// value per reward type, numPayouts counts hits per payout index, and percentagePayouts
        /// relates the two.
        /// </summary>
        public int numGamesPlayed;
        public int totalCost;
        public List<int> totalsReceived;
        public List<float> percentagePayouts;
        public List<int> numPayouts;

        /// <summary>
        /// Walks the database payouts with payoutIndex tracking the position, which also indexes
        /// numPayouts and payoutBox.lineBoxes. Within one type, each match assigns the amount, so
        /// the last matching payout in list order decides it. Amounts are multiplied by the spin
        /// cost when granted: at bet level 2 the cost is 14, so a coin payout of 3 grants 42 coins.
        /// </summary>
        void CheckResults(List<int> results)
        {
            numGamesPlayed++;
            totalCost = numGamesPlayed * GetSpinCost();


            int numTokens = 0;
            int numGems = 0;
            int numCoins = 0;
            List<int> payoutsReceived = new List<int>();

            int payoutIndex = 0;
            foreach (SlotMachinePayout payout in GlobalDatabase.GetAsset().slotsPayouts)
            {
                if (payout.type != 3)
                {
                    if (payout.payPerItem == true)
                    {


                        int numMatches = payout.NumMatches(results);
                        if (numMatches != 0)
                        {
                            int value = payout.amt * numMatches;

                            totalsReceived[payout.type] += payout.amt * GetSpinCost();
                            numPayouts[payoutIndex] += numMatches;
                            if (payout.type == 0)
                            {
                                numCoins = payout.amt * numMatches;
                            }
                            if (payout.type == 1)
                            {
                                numGems = payout.amt * numMatches;
                            }
                            if (payout.type == 2)
                            {
                                numTokens = payout.amt * numMatches;
                            }

                            payoutsReceived.Add(payoutIndex);
                        }
                    }
                    else
                    {
                        if (payout.DoesMatch(results))
                        {
                            if (payout.type == 0)
                            {
                                numCoins = payout.amt;
                            }

                            if (payout.type == 1)
                            {
                                numGems = payout.amt;
                            }
                            if (payout.type == 2)
                            {
                                numTokens = payout.amt;
                            }
                            payoutsReceived.Add(payoutIndex);

                            totalsReceived[payout.type] += payout.amt * GetSpinCost();
                            numPayouts[payoutIndex] ++;
                        }
                    }
                }
                payoutIndex++;
            }


            // Any nonzero reward plays the win sound and pulses the payout line; otherwise the
            // lose sound plays.
            if ((numTokens == 0) && (numGems == 0) && (numCoins == 0))
            {
                audioGroup.Play("Lose");
            }
            else
            {
                audioGroup.Play("Win");
                GotWin();
            }
                
            
            // Flashes the line box of each payout that matched.
            foreach (int index in payoutsReceived)
            {
                payoutBox.lineBoxes[index].GotWin();
            }

            slotSession_coinsWon += numCoins * GetSpinCost();
            slotSession_gemsWon += numGems * GetSpinCost();
            slotSession_tokensWon += numTokens * GetSpinCost();

            GameVars.AddCash(numCoins * GetSpinCost());
            GameVars.bingo.AddGems(numGems * GetSpinCost());
           
            // Tokens go into the slot machine's level-and-value with its reward group. When that
            // call returns true, outside batch autoplay, an overlay shows the group's item at
            // level - 1.
            if(numTokens != 0)
            {
                bool added = GameVars.bingo.SlotMachine_levelAndValue.AddValueWithRewardGroup(numTokens * GetSpinCost(), GetRewardGroup());

                if (added)
                {
                    if (isAutoplaying == false)
                    {
                        RewardItem item = GetRewardGroup().items[GameVars.bingo.SlotMachine_levelAndValue.level - 1];
                        Pop_RewardOverlay ro = Instantiate(rewardOverlayPrefab);
                        ro.InitFromButton(canvas.transform, "Slots Award!", item);
                    }
                }
               

                // Refreshes so the token box and payout lines show the new value.
                Refresh();
            }

            

            // Percentage of the spin cost returned per reward type: with totalCost 200 and
            // totalsReceived[0] at 50, entry 0 becomes 25.
            for(int i =0; i<6; i++)
            {
                percentagePayouts[i] = (100f / totalCost) * totalsReceived[i];
            }
        }

        /// <summary>
        /// Hides the banner that Start may show, and reports the session length, rounded to whole
        /// seconds, with the session totals.
        /// </summary>
        void OnDestroy()
        {
            AdmobSplashscreenHandler.Admob_ShowBanner(false);
            float endTime = Time.time;

            float diff = endTime - session_startTime;

            slotSession_time = Mathf.RoundToInt(diff);

            Debug.Log("slotSession_time " + slotSession_time);
            Debug.Log("slotSession_numPlays " + slotSession_numPlays);
            Debug.Log("slotSession_coinsSpent " + slotSession_coinsSpent);
            Debug.Log("slotSession_coinsWon " + slotSession_coinsWon);
            Debug.Log("slotSession_gemsWon " + slotSession_gemsWon);
            Debug.Log("slotSession_tokensWon " + slotSession_tokensWon);
            TNAnalytics.LogEvents("SlotMachine", new TNAnalyticsParam("lenght_seconds", slotSession_time.ToString()),
                                                 new TNAnalyticsParam("num_plays", slotSession_numPlays.ToString()),
                                                 new TNAnalyticsParam("coins_spent", slotSession_coinsSpent.ToString()),
                                                 new TNAnalyticsParam("coins_won", slotSession_coinsWon.ToString()),
                                                 new TNAnalyticsParam("gems_won", slotSession_gemsWon.ToString()),
                                                 new TNAnalyticsParam("tokens_won", slotSession_tokensWon.ToString()));
        }

        /// <summary>
        /// Two sequences run at once on the payout line: a fade to full and back over one second,
        /// and a scale pulse to 1.1 and back.
        /// </summary>
        public void GotWin()
        {
            Sequence s2 = DOTween.Sequence();
            Sequence s = DOTween.Sequence();

            s2.Append(payoutLineImage.DOFade(1, 0.5f));
            s2.Append(payoutLineImage.DOFade(0, 0.5f));

            s.Append(payoutLineImage.transform.DOScale(1.1f, 0.5f));
            s.Append(payoutLineImage.transform.DOScale(1f, 0.5f));
            
        }
        /// <summary>
        /// Order matters: the statistics lists are sized before any spin, the fruit sprites are
        /// loaded before InitPayouts and InitSlots hand them on, and the payout line is faded out
        /// so it appears only on a win.
        /// </summary>
        void Start()
        {
            {
                session_startTime = Time.time;
                slotSession_time = 0;
                slotSession_numPlays = 0;
                slotSession_coinsSpent = 0;
                slotSession_coinsWon = 0;
                slotSession_gemsWon = 0;
                slotSession_tokensWon = 0;

            }

            

            totalsReceived = new List<int>();
            numPayouts = new List<int>();

            
            percentagePayouts = new List<float>();
            // numPayouts needs an entry per payout index used in CheckResults; totalsReceived
            // needs one per reward type.
            for(int i = 0; i < 10; i++)
            {
                numPayouts.Add(0);
            }
            for (int i = 0; i < 8; i++)
            {
                percentagePayouts.Add(0);
            }
            for (int i = 0; i < 8; i++)
            {
                totalsReceived.Add(0);
            }
            numGamesPlayed = 0;
            totalCost = 0;


            
            // Copies six icons from the current sticker group into fruitSprites, so the array must
            // already hold at least six entries.
            int numToLoad = 6;
            for (int i = 0; i < numToLoad; i++)
            {
                fruitSprites[i] = GlobalDatabase.GetAsset().stickersDatabase.GetItem(GameVars.bingo.GetStickerGroupIndex(), i).iconSprite;  
            }
            
            isAutoplaying = false;
            InitPayouts();
            InitSlots();
            state = State.Waiting;
            UIHelper.AddButton(buttonSpin, SpinPressed, false);
            UIHelper.AddButton(buttonAutoplay, AutoPlayPressed);


            RewardGroup rg = GetRewardGroup();

            rewardHolder.InitFromController(rg, "Points");
         


            InitBet();
            Refresh();

            InitRealAutoplay();
            payoutLineImage.DOFade(0, 0);

            // The banner is shown only when the remote config flag is true.
            if (FirebaseHelper.GetRemoteConfigValue("show_bannerad_slotmachine").BooleanValue == true)
            {
                AdmobSplashscreenHandler.Admob_ShowBanner(true);
            }
        }

        

        /// <summary>
        /// Payout lines are initialized again because their displayed amounts depend on the spin
        /// cost.
        /// </summary>
        void Refresh()
        {
            UpdateRewardGroupAndValueBox();
            UpdateBet();
            buttonSpinAmountText.text = GetSpinCost().ToString();
            InitPayouts();
        }

        /// <summary>
        /// The cost grows by 2 per bet level: level 0 costs 10 and level 5 costs 20.
        /// </summary>
        int GetSpinCost()
        {
            return 10 + (GameVars.bingo.slotMachineBetLevel * 2);
        }

        

        void UpdateRewardGroupAndValueBox()
        {         
            LevelAndValue lav = GameVars.bingo.SlotMachine_levelAndValue;
            RewardGroup rg =  GetRewardGroup();            
            levelAndValueBox.InitFromController("Token Level", lav, rg);
            rewardHolder.UpdateFromController(lav);            
        }




        RewardGroup GetRewardGroup()
        {
            return GlobalDatabase.GetAsset().slotMachineRewardGroup;
        }

        void AutoPlayPressed(GameObject go)
        {
            isAutoplaying = !isAutoplaying;
        }

        /// <summary>
        /// Ignored unless the machine is waiting and the player can pay; real autoplay calls it
        /// with null.
        /// </summary>
        void SpinPressed(GameObject go)
        {
            if (state != State.Waiting)
                return;

            if (GameVars.GetCash() < GetSpinCost())
                return;

            StartSpin();
        }

        /// <summary>
        /// Runs each frame so the button follows cash and state changes.
        /// </summary>
        void UpdateSpinButton()

        {
            if(state != State.Waiting)
            {
                buttonSpin.interactable = false;
                return;
            }


            if(GameVars.GetCash() < GetSpinCost())
            {
                buttonSpin.interactable = false;
                return;
            }


            buttonSpin.interactable = true;
        }

        /// <summary>
        /// When the sticker group index differs from the stored one, the token level, sticker level
        /// and total score are reset and saved. Storing the new index first stops the reset from
        /// repeating on the next frame.
        /// </summary>
        void UpdateWeekly()
        {
            int groupIndex = GameVars.bingo.GetStickerGroupIndex();
            if (GameVars.bingo.previousStickerGroupIndex != groupIndex)
            {
                Debug.Log("Slots group index changed");
                GameVars.bingo.previousStickerGroupIndex = groupIndex;
                GameVars.bingo.SlotMachine_levelAndValue.Reset();
                GameVars.bingo.Stickers_levelAndValue.Reset();
                GameVars.bingo.totalScore = 0;

                Refresh();
                SaveData.SaveAll();

            }
        }
        void Update()
        {
            // Runs first, so a group change resets progress before any spin this frame.
            UpdateWeekly();
            UpdateSpinButton();
            if (Input.GetKeyDown(KeyCode.X))
            {
                Refresh();
            }

            if(isAutoplaying == true)
            {
                // Batch mode picks random reel results directly, charges and scores each spin 100
                // times per frame, then returns before the normal state machine.
                for (int i = 0; i < 100; i++)
                {
                    foreach (UI_SlotMachineSlot slot in slots)
                    {
                        slot.PickRandom();
                    }
                    GameVars.SpendCash(GetSpinCost());
                    state = State.Stopped;
                    resultIndices = new List<int>();
                    resultFruitIndices = new List<int>();
                    foreach (UI_SlotMachineSlot slot in slots)
                    {
                        resultIndices.Add(slot.GetResultIndex());
                        resultFruitIndices.Add(slot.GetResultFruitIndex());
                    }
                    CheckResults(resultFruitIndices);
                }
                return;
            }


            if (state == State.Waiting)
            {
                if (realAutoPlayActive == true)
                {
                    SpinPressed(null);

                    // A state still at Waiting means SpinPressed refused the spin because cash was
                    // short, so real autoplay turns itself off.
                    if (state == State.Waiting)
                    {
                        realAutoPlayActive = false;
                        SetRealAutoPlayIcons();
                    }
                }
            }
            else if (state == State.Spinning)
            {
                // Results are read only once every reel reports stopped.
                bool allStopped = true;
                foreach (UI_SlotMachineSlot slot in slots)
                {
                    if (slot.HasStopped() == false)
                    {
                        allStopped = false;
                    }
                }

                if (allStopped == true)
                {                
                    // Set before scoring so the next frame moves back to Waiting.
                    state = State.Stopped;

                    resultIndices = new List<int>();
                    resultFruitIndices = new List<int>();
                    foreach (UI_SlotMachineSlot slot in slots)
                    {
                        resultIndices.Add(slot.GetResultIndex());
                        resultFruitIndices.Add(slot.GetResultFruitIndex());

                    }
                    
                    CheckResults(resultFruitIndices);
                }
            }
            else if (state == State.Stopped)
            {
                state = State.Waiting;
            }

           

        }

        /// <summary>
        /// Reels start 0.3 seconds apart (0, 0.3, 0.6 and so on), and the cost is charged when the
        /// spin starts, not when results arrive.
        /// </summary>
        void StartSpin()
        {
            slotSession_numPlays++;
            audioGroup.Play("ClickedSpin");
            float tm = 0;
            foreach (UI_SlotMachineSlot slot in slots)
            {
                slot.StartSpin(tm);
                tm += 0.3f;
            }
            state = State.Spinning;
            GameVars.SpendCash(GetSpinCost());
            slotSession_coinsSpent += GetSpinCost();
        }

        /// <summary>
        /// Every reel gets the same spin timings, its own index, and the shared list of reel data
        /// from the database.
        /// </summary>
        void InitSlots()
        {
            List<int> reels = GlobalDatabase.GetAsset().slotsReels;

            int i = 0;
            foreach (UI_SlotMachineSlot slot in slots)
            {
                slot.spinTimeA = 0.3f;
                slot.spinTimeB = 0.5f;
                slot.spinDecelA = 10;
                slot.spinDecelB = 20;
                slot.InitFromController(i, reels, fruitSprites);
                i++;
            }
        }

      

        /// <summary>
        /// Only line boxes with a matching payout entry are initialized; any extra boxes are left
        /// as they are.
        /// </summary>
        void InitPayouts()
        {
            int i = 0;
            foreach (Slots_PayoutLineBox line in payoutBox.lineBoxes)
            {
                if (i < GlobalDatabase.GetAsset().slotsPayouts.Count)
                {
                    line.InitFromData(GetSpinCost(), fruitSprites, payoutSprites, GlobalDatabase.GetAsset().slotsPayouts[i]);
                }
                i++;
            }
        }

        void InitBet()
        {
            UIHelper.AddButton(button_betLess, BetLessPressed);
            UIHelper.AddButton(button_betMore, BetMorePressed);

        }

        /// <summary>
        /// Bet less is disabled at level 0 and bet more at maxBetLevel, and bet more stays locked
        /// until the XP level reaches the next unlock level. Example: at bet level 1 it needs XP
        /// level 10, and the hint reads "xp level 11", one-based.
        /// </summary>
        void UpdateBet()
        {
            int minBetLevel = 0;
            int betAmount = GetSpinCost();
            text_bet_cost.text = betAmount.ToString();
            button_betLess.interactable = true;
            button_betMore.interactable = true;
            if (GameVars.bingo.slotMachineBetLevel == minBetLevel)
            {
                button_betLess.interactable = false;
            }
            if (GameVars.bingo.slotMachineBetLevel == maxBetLevel)
            {
                button_betMore.interactable = false;
            }

            int xpLevel = GameVars.bingo.GetXPLevel();
            int nextLevel = GetNextXpUnlockLevel();

            if (button_betMore.interactable == true)
            {
                if (xpLevel >= nextLevel)
                {
                    button_betMore.interactable = true;
                }
                else
                {
                    button_betMore.interactable = false;
                }
            }

            text_next_unlock.text = string.Empty;

            if(nextLevel != -1)
            {
                if(xpLevel < nextLevel)
                {
                    text_next_unlock.text = "unlock next bet at xp level " + (nextLevel + 1);
                }
            }           
        }


        /// <summary>
        /// (bet level + 1) times 5: level 0 unlocks at XP level 5, level 2 at 15.
        /// </summary>
        int GetNextXpUnlockLevel()
        {
            return (GameVars.bingo.slotMachineBetLevel + 1)* 5;
        }

      

        /// <summary>
        /// Both bet handlers clamp to the range 0 to maxBetLevel, then refresh the cost, payouts
        /// and buttons.
        /// </summary>
        void BetLessPressed(GameObject go)
        {
            GameVars.bingo.slotMachineBetLevel--;
            if (GameVars.bingo.slotMachineBetLevel < 0)
            {
                GameVars.bingo.slotMachineBetLevel = 0;
            }
            Refresh();
        }
        void BetMorePressed(GameObject go)
        {
            GameVars.bingo.slotMachineBetLevel++;
            if (GameVars.bingo.slotMachineBetLevel > maxBetLevel)
            {
                GameVars.bingo.slotMachineBetLevel = maxBetLevel;
            }
            Refresh();
        }

        /// <summary>
        /// Toggled by the real autoplay button; while true, Update presses spin each time the
        /// machine returns to Waiting.
        /// </summary>
        bool realAutoPlayActive = false;

    }
