/*
 * Runs the higher-or-lower gamble offered when a level ends. Show opens the panel, deals a round
 * and fixes the prize at double the level's cash. Each round deals shuffled numbers to the balls,
 * reveals the first and waits for Higher or Lower; the state field gates those buttons so only one
 * guess is taken per reveal. Four correct guesses in a row pay the prize, while a wrong guess ends
 * the round and may offer one reward-ad retry, which comes back through SuccessOrFailCallback.
 * With autoPlay set, a coroutine plays rounds without input and records win statistics.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using AdvancedInspector;

public class UI_LevelOverGamble_HiLow : MonoBehaviour, ISuccessOrFailHandler
{
    [SerializeField] private AudioPlayerGroup audioGroup;

    [SerializeField] private List<UI_LevelOverGambleBall> gambleBalls;
    [SerializeField] private TextMeshProUGUI winningsText;
    [SerializeField] private TextMeshProUGUI resultsText;
    [SerializeField] private TextMeshProUGUI textPrize0;
    [SerializeField] private TextMeshProUGUI textPrize1;
    [SerializeField] private GameObject winningsGO;

    [SerializeField] private bool autoPlay;

    [SerializeField] private Button buttonHigher;
    [SerializeField] private Button buttonLower;
    [SerializeField] private Button buttonRestart;
    [SerializeField] private Button buttonQuit;
    [SerializeField] private Button buttonAnotherChance;

    /// <summary>
    /// Autoplay statistics shown in the inspector; reset in Awake and updated by AutoPlayGameCR.
    /// </summary>
    [Inspect]
    [Group("Autoplay")]
    public int numGamesPlayed;
    [Inspect]
    [Group("Autoplay")]
    public int numGamesWon;
    [Inspect]
    [Group("Autoplay")]
    public float percentGamesWon;

    private State state;
    /// <summary>
    /// Limits the ad retry to once per round; StartHighLowGame clears it.
    /// </summary>
    bool hasShownRewardAd;

    enum State
    {
        Null,
        WaitingForClick
    }

    /// <summary>
    /// Ball whose number the player guesses from; each bet compares it with the ball after it.
    /// </summary>
    private int currentBall;

    /// <summary>
    /// Set in Show, paid out by AwardPrize.
    /// </summary>
    int prizeToAward;

    /// <summary>
    /// Each ball learns its list index before any round starts.
    /// </summary>
    public void Awake()
    {
        int index = 0;
        foreach (UI_LevelOverGambleBall gb in gambleBalls)
        {
            gb.InitFromController(index);
            index++;
        }

        numGamesPlayed = 0;
        numGamesWon = 0;

        UIHelper.AddButton(buttonHigher, HigherPressed, true);
        UIHelper.AddButton(buttonLower, LowerPressed, true);
        UIHelper.AddButton(buttonRestart, RestartPressed, true);
        UIHelper.AddButton(buttonQuit, QuitPressed, true);
        UIHelper.AddButton(buttonAnotherChance, AnotherChancePressed, true);

        hasShownRewardAd = false;
        
        state = State.Null;
    }

    void AnotherChancePressed()
    {
        // The guess buttons return only when the ad reports success; if no ad can be shown, the
        // game stays at its bad-luck result.
        buttonAnotherChance.gameObject.SetActive(false);
        if (!AdMediator.CanShowRewardAd())
        {
            return;
        }

        // Set before the ad runs, so the retry button is not offered again this round whatever the
        // ad result.
        hasShownRewardAd = true;

        AdMediator.ShowRewardAd(this);
    }

    void QuitPressed()
    {
        gameObject.SetActive(false);
    }

    void RestartPressed()
    {
        StartHighLowGame();
    }

    void HigherPressed()
    {
        if (state != State.WaitingForClick)
        {
            return;
        }
        ButtonPressed(true);
    }

    void LowerPressed()
    {
        if (state != State.WaitingForClick)
        {
            return;
        }
        ButtonPressed(false);
    }

    void StartHighLowGame()
    {
        resultsText.text = "HIGHER OR LOWER";

        // Numbers 0..74 are shuffled and dealt in list order, so each ball takes the value at its
        // own position.
        List<int> allIndices = new List<int>();
        for (int i = 0; i < 75; i++)
        {
            allIndices.Add(i);
        }
        TNUtils.Shuffle(allIndices, 1000);

        int index = 0;
        foreach (UI_LevelOverGambleBall gb in gambleBalls)
        {
            gb.StartGame(allIndices[index]);
            index++;
        }

        if (autoPlay)
        {
            // Stops any earlier autoplay coroutine so only one plays rounds at a time.
            StopAllCoroutines();
            StartCoroutine(AutoPlayGameCR());
            buttonQuit.gameObject.SetActive(true);
        }
        else
        {
            currentBall = 0;
            RevealBall(currentBall);
            SetWaitingForClick(true);
            buttonAnotherChance.gameObject.SetActive(false);
            winningsGO.SetActive(false);
            buttonQuit.gameObject.SetActive(false);
        }

        // Cleared last so every new round allows one ad retry.
        hasShownRewardAd = false;
    }

    void SetWaitingForClick(bool waiting)
    {
        // The state is cleared first, so passing false blocks HigherPressed and LowerPressed until
        // a later call passes true.
        state = State.Null;
        if (waiting)
        {
            state = State.WaitingForClick;
        }

        bool canGuess = (state == State.WaitingForClick);
        buttonHigher.gameObject.SetActive(canGuess);
        buttonLower.gameObject.SetActive(canGuess);

        if (canGuess)
        {
            buttonAnotherChance.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Settles a guess for currentBall. Example: a correct guess at currentBall 3 moves it to 4,
    /// reveals ball 4 and enters the win branch, which marks every ball as winner and pays the
    /// prize.
    /// </summary>
    void ButtonPressed(bool higher)
    {
        bool success = DoBet(currentBall, higher);
        if (success)
        {
            audioGroup.Play("Gamble_Correct");
            gambleBalls[currentBall].SetCorrect();
            currentBall += 1;
            RevealBall(currentBall);

            // Four correct comparisons, ball 0 against 1 through ball 3 against 4, complete the
            // round.
            if (currentBall >= 4)
            {
                Debug.Log("WINNER!");
                SetWaitingForClick(false);
                foreach (UI_LevelOverGambleBall gb in gambleBalls)
                {
                    gb.SetWinner();
                }
                resultsText.text = "WINNER!!";
                AwardPrize();
            }
        }
        else
        {
            audioGroup.Play("Gamble_Wrong");
            gambleBalls[currentBall].SetIncorrect();

            // Only below 4 is there a ball after the current one; it gets a cross, and the retry
            // button appears if an ad is available and none was used this round.
            if (currentBall < 4)
            {
                gambleBalls[currentBall + 1].SetAsNextBall(false);

                if (AdMediator.CanShowRewardAd() && !hasShownRewardAd)
                {
                    buttonAnotherChance.gameObject.SetActive(true);
                }
            }

            SetWaitingForClick(false);
            resultsText.text = "BAD LUCK";
            buttonQuit.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Restores the round at the failed ball: it becomes current again, the ball after it shows its
    /// ghosted text instead of the cover, and guessing resumes. currentBall did not advance on the
    /// loss, so the retry bets on the same pair.
    /// </summary>
    void AwardAnotherChance()
    {
        gambleBalls[currentBall].SetCurrentBall();
        gambleBalls[currentBall + 1].SetAsNextBallWithHint();
        buttonQuit.gameObject.SetActive(false);
        resultsText.text = "HIGHER OR LOWER";
        SetWaitingForClick(true);
    }

    void RevealBall(int _ball)
    {
        gambleBalls[_ball].SetCurrentBall();
        int nextBall = _ball + 1;
        
        // The last ball has no successor to preview.
        if (nextBall < gambleBalls.Count)
        {
            gambleBalls[nextBall].SetAsNextBall(true);
        }
    }

    /// <summary>
    /// Only strict comparisons win, so equal numbers lose both bets. Example: current 20 and next
    /// 45 make higher win and lower lose. Reads _ball + 1, so _ball must not be the last index.
    /// </summary>
    bool DoBet(int _ball, bool betHigher)
    {
        bool hasWon = false;
        int currentNumber = gambleBalls[_ball].highLowNumber;
        int nextNumber = gambleBalls[_ball + 1].highLowNumber;

        if (betHigher)
        {
            if (nextNumber > currentNumber) hasWon = true;
        }
        else
        {
            if (nextNumber < currentNumber) hasWon = true;
        }

        return hasWon;
    }

    IEnumerator AutoPlayGameCR()
    {
        currentBall = 0;
        gambleBalls[0].SetCurrentBall();

        float timeBetweenGuesses = 0.001f;

        bool overallSuccess = true;

        for (int i = 0;i < 4; i++)
        {
            int ballVal = gambleBalls[currentBall].highLowNumber;
            bool betHigher = false;
            // Bets toward the larger side of 0..74: values 0..36 bet higher, 37..74 bet lower.
            if (ballVal < 37)
            {
                betHigher = true;
            }

            bool success = DoBet(currentBall, betHigher);
            if (!success)
            {
                overallSuccess = false;
                // Pushes i past the bound so the loop ends once this pass finishes its reveal
                // step.
                i = 99999;
            }

            gambleBalls[currentBall + 1].SetCurrentBall();
            currentBall++;
        }

        numGamesPlayed++;
        if (overallSuccess)
        {
            numGamesWon++;
        }
        percentGamesWon = 0f;
        if (numGamesWon > 0)
        {
            // Percentage of rounds won; for example 3 wins out of 12 played gives 100 / 12 * 3 =
            // 25.
            percentGamesWon = (100f / (float)numGamesPlayed) * (float)numGamesWon;
        }

        // Waits one frame before dealing again; StartHighLowGame then starts a fresh coroutine for
        // as long as autoPlay stays set.
        yield return null;

        StartHighLowGame();
    }

    public void Show()
    {
        gameObject.SetActive(true);
        transform.localPosition = Vector3.zero;
        StartHighLowGame();

        // The stake shown is the level's cash and the prize is twice it, so 150 becomes 300.
        prizeToAward = LevelCompleteStats.levelCash * 2;
        textPrize0.text = LevelCompleteStats.levelCash.ToString();
        textPrize1.text = prizeToAward.ToString();
    }

   

    void AwardPrize()
    {
        // Reached only from the winning branch of ButtonPressed.
        GameVars.AddCash(prizeToAward);
        winningsGO.SetActive(true);
        winningsText.text = $"YOU WON {prizeToAward}";
        buttonQuit.gameObject.SetActive(true);
    }



    void Update()
    {
        // S deals a new round whenever SKUHelper.IsFinal() returns false.
        if (!SKUHelper.IsFinal() && Input.GetKeyDown(KeyCode.S))
        {
            StartHighLowGame();
        }
    }

    /// <summary>
    /// Receives the result of the ad started in AnotherChancePressed; a failed ad leaves the round
    /// at its loss.
    /// </summary>
    public void SuccessOrFailCallback(bool success, string info)
    {
        if (!success)
        {
            return;
        }

        AwardAnotherChance();
    }
}
