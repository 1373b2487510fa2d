/*
 * Shows an in-level bingo offer of extra play time, bought either by watching a reward video or
 * through an in-app purchase. Every frame, Update shows the open button only while the level is in
 * play, goalState is 0, countdownTimer is at most 20, the offer has not been pressed, and this
 * panel's state is still 0. ShowOffer fills in the texts, fades the panel in and sets state to 1.
 * Choosing an option hides the panel, tells LevelController_Bingo, and starts the ad or purchase
 * with this object as the handler. SuccessOrFailCallback then grants the seconds, or 0 on failure.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;


public class HUDMoreBallsOffer : MonoBehaviour, ISuccessOrFailHandler
{

    [SerializeField]
    GameObject mainGO;
    [SerializeField]
    Button watchVideoButton;
    [SerializeField]
    Button buyBallsButton;
    [SerializeField]
    Button closeButton;
    [SerializeField]
    Button openButton;
    [SerializeField]
    TextMeshProUGUI watchVideoText;
    [SerializeField]
    TextMeshProUGUI buyBallsText;
    [SerializeField]
    GameObject watchVideoGO;
    [SerializeField]
    GameObject buyBallsGO;
    [SerializeField]
    GameObject timerGO;
    [SerializeField]
    Image fillBar;




    /// <summary>
    /// 0 means the offer can still be opened, 1 means it has been shown, and 10 means it was
    /// closed. Only Start sets it back to 0, so the open button does not return after the offer has
    /// been shown or closed.
    /// </summary>
    int state;
    float timer;
    float maxTime;

    void Start()
    {
        mainGO.SetActive(false);
        UIHelper.AddButton(watchVideoButton, WatchButtonPressed);
        UIHelper.AddButton(buyBallsButton, BuyBallsPressed);
        UIHelper.AddButton(closeButton, ClosePressed);
        UIHelper.AddButton(openButton, OpenPressed);


        watchVideoGO.SetActive(false);
        buyBallsGO.SetActive(false);
        timerGO.SetActive(false);
        fillBar.fillAmount = 0f;
        state = 0;
        timer = 0f;
        maxTime = 10f;



    }

    void OpenPressed()
    {
        // Only the level controller is told here. This panel becomes visible when its public
        // ShowOffer is called.
        LevelController_Bingo.Inst().StartShowOffer();

    }

    void ClosePressed()
    {
        state = 10;
        mainGO.SetActive(false);

        // Closing sets state 10, so UpdateShowButton keeps the open button hidden from then on.
        LevelController_Bingo.Inst().AddMoreTimeFromOfferClosed();
    }

    void WatchButtonPressed()
    {
        AddBallsPressed(0, GameVars.bingo.GetMoreTimeNumber_Video());
    }

    void BuyBallsPressed()
    {
        AddBallsPressed(1, GameVars.bingo.GetMoreTimeNumber_Purchase());
    }

    /// <summary>
    /// type 0 is video and type 1 is purchase. The controller is told the intended amount before
    /// the outcome is known. The actual time is granted later in SuccessOrFailCallback.
    /// </summary>
    void AddBallsPressed(int type, int amt)
    {
        mainGO.SetActive(false);

        LevelController_Bingo.Inst().AddMoreTimeFromOfferPressed(type, amt);

        if (type == 0)
        {
            AdMediator.ShowRewardAd(this);
        }
        else if (type == 1)
        {
            IAP.Inst().BuyProductID("extratime_1", this);
        }

    }

    public void SuccessOrFailCallback(bool success, string info)
    {
        if (success)
        {

			Debug.Log("More Time Offer Success");

			// Only an info value of "iap" counts as a purchase. Any other info on success grants
			// the video amount.
			if (info == "iap")
            {
                LevelController_Bingo.Inst().AddMoreTimeFromOffer(GameVars.bingo.GetMoreTimeNumber_Purchase());
            }
            else
            {
                LevelController_Bingo.Inst().AddMoreTimeFromOffer(GameVars.bingo.GetMoreTimeNumber_Video());
            }
        }
        else
        {

			Debug.Log("More Time Offer Failed");
			// A failure still reports back to the controller, with 0 seconds.
			LevelController_Bingo.Inst().AddMoreTimeFromOffer(0);
        }
    }


    public void ShowOffer()
    {
        openButton.gameObject.SetActive(false);

        Debug.Log("showing offer");
        mainGO.SetActive(true);

        // Both amounts come from GameVars, the same source SuccessOrFailCallback uses when it
        // grants time, so the texts match what is given.
        int videoSeconds = GameVars.bingo.GetMoreTimeNumber_Video();
        int purchaseSeconds = GameVars.bingo.GetMoreTimeNumber_Purchase();
        string price = IAP.GetPriceString("extratime_1");

        watchVideoText.text = "Watch a video for " + videoSeconds + " more seconds of play?";
        buyBallsText.text = "Buy " + purchaseSeconds + " more seconds play for " + price;


        buyBallsGO.SetActive(true);
        watchVideoGO.SetActive(false);

        // The purchase option is always shown. The video option appears only if a reward ad can be
        // shown right now.
        if (AdMediator.CanShowRewardAd())
        {
            watchVideoGO.SetActive(true);
        }

        timer = 0f;
        state = 1;

        Sequence mySequence = DOTween.Sequence();
        CanvasGroup cg = mainGO.GetComponent<CanvasGroup>();

        // The instant fade to 0 hides the panel, and the following 3-second linear fade brings it
        // back in. This needs a CanvasGroup on mainGO.
        mySequence.Append(cg.DOFade(0f, 0f).SetEase(Ease.Linear));
        mySequence.Append(cg.DOFade(1f, 3f).SetEase(Ease.Linear));
       
        
    }



    void UpdateShowButton()
    {
        bool show = true;

        if (LevelController_Bingo.Inst().state != LevelController_Bingo.State.InPlay)
        {
            show = false;
        }

        if (LevelController_Bingo.Inst().goalState != 0)
        {
            show = false;
        }

        // The button appears only once countdownTimer has dropped to 20 or below.
        if (LevelController_Bingo.Inst().countdownTimer > 20f)
        {
            show = false;
        }

        if (LevelController_Bingo.Inst().moreTimeOfferBeenPressed)
        {
            show = false;
        }

        // Because of this check, the button disappears for good once ShowOffer (state 1) or
        // ClosePressed (state 10) has run.
        if (state != 0)
        {
            show = false;
        }

        openButton.gameObject.SetActiveCached(show);
    }


    void Update()
    {
        UpdateShowButton();


    }


}
