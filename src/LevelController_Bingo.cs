/*
 * Runs one bingo round. Start picks the active card set, either from GameVars or from the
 * inspector quick-start settings, prepares every collaborator and starts a 3-2-1 countdown
 * coroutine. That coroutine opens the ball hole and switches state to InPlay. FixedUpdate then
 * drives the caller animation, autoplay, helping hands, cards and the round timer until an end
 * condition sets goalState to 1. Accept and reject calls come from the HUD, the keyboard, autoplay
 * or the helping hands. They judge the ball sitting in the hole against the cards, add coins, XP
 * and powerups, or take time off. goalState 1 runs SetLevelCompleted once to commit gems, cash,
 * XP, stickers, stats, tasks and analytics into GameVars, then waits three seconds before loading
 * the level-over screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// Scene-wide controller; cards, balls and HUD objects reach it through Inst() and call back into
/// the public accept, reject, offer and audio methods.
/// </summary>
public class LevelController_Bingo : MonoBehaviour
{
	[SerializeField][AdvancedInspector.Group("Links")] private Pop_Buyables buyablesDatabase;
	[SerializeField][AdvancedInspector.Group("Links")] private Pop_TaskController taskController;
    [SerializeField][AdvancedInspector.Group("Links")] private GameObject keyPanelGO;

    [SerializeField][AdvancedInspector.Group("Links")] public AudioPlayerGroup audioGroup;
	[SerializeField][AdvancedInspector.Group("Links")] private Camera cameraGO;
	[SerializeField][AdvancedInspector.Group("Links")] public LottoCard lottoCard;
	[SerializeField][AdvancedInspector.Group("Links")] private ScreenShakeScript screenShake;
	[SerializeField][AdvancedInspector.Group("Links")] public BingoBallsHolder ballsHolder;
	[SerializeField][AdvancedInspector.Group("Links")] public AllNumbersBox allNumbersBox;

	/// <summary>
	/// One array per card-count option: bingoCards1 is used when numCardsIndex is 0, up to
	/// bingoCards4 when it is 3.
	/// </summary>
	[SerializeField][AdvancedInspector.Group("Links")] public BingoCard[] bingoCards1;
	[SerializeField][AdvancedInspector.Group("Links")] public BingoCard[] bingoCards2;
	[SerializeField][AdvancedInspector.Group("Links")] public BingoCard[] bingoCards3;
	[SerializeField][AdvancedInspector.Group("Links")] public BingoCard[] bingoCards4;
	/// <summary>
	/// Indexed by numCardsIndex; Start activates only the holder whose index matches and hides the
	/// rest.
	/// </summary>
	[SerializeField][AdvancedInspector.Group("Links")] public GameObject[] bingoCardHolders;

	[SerializeField][AdvancedInspector.Group("Links")] public BingoInfo bingoInfo;
	[SerializeField][AdvancedInspector.Group("Links")] public Pop_TimerRing timerRing;

	[SerializeField][AdvancedInspector.Group("Links")] public Pop_BingoCardXpPopup bingoCardXpPopupPrefab;
	[SerializeField][AdvancedInspector.Group("Links")] public Pop_BingoPowerupPopup powerupPopupExtraTimePrefab;
	[SerializeField][AdvancedInspector.Group("Links")] public Pop_BingoPowerupPopup powerupPopupCashPrefab;
	[SerializeField][AdvancedInspector.Group("Links")] public Pop_BingoPowerupPopup powerupPopupFreeNumberPrefab;
	[SerializeField][AdvancedInspector.Group("Links")] public Pop_BingoPowerupPopup powerupPopupBonusLinePrefab;
	[SerializeField][AdvancedInspector.Group("Links")] public Pop_BingoPowerupPopup powerupPopupHelpingHandPrefab;
	[SerializeField][AdvancedInspector.Group("Links")] public Pop_BingoPowerupPopup powerupPopupGemPrefab;
	[SerializeField][AdvancedInspector.Group("Links")] public Pop_BingoPowerupPopup powerupPopupColumnIndicatorPrefab;
	[SerializeField][AdvancedInspector.Group("Links")] public Pop_BingoPowerupPopup powerupPopupXPPrefab;
	[SerializeField][AdvancedInspector.Group("Links")] public Pop_BingoPowerupPopup powerupPopupDaubPrefab;
	[SerializeField][AdvancedInspector.Group("Links")] public GameObject failParticleSystem;
	[SerializeField][AdvancedInspector.Group("Links")] public GameObject successParticleSystem;
	[SerializeField][AdvancedInspector.Group("Links")] public GameObject powerupParticleSystem;
    [SerializeField][AdvancedInspector.Group("Links")] public GameObject keyParticleSystem;

    [SerializeField][AdvancedInspector.Group("Caller")] public SpriteRenderer callerSpriteRenderer;

    [SerializeField][AdvancedInspector.Group("Countdown")] public CountdownNumber[] pregameCountdownSpriteGOs;
	[SerializeField][AdvancedInspector.Group("Countdown")] public GameObject pregameCountdownGO;

	/// <summary>
	/// The quick-start settings are only applied when the scene is entered with
	/// GameVars.hasComeFromUI false, so a level can be launched directly in the editor.
	/// </summary>
	[SerializeField][AdvancedInspector.Group("Settings")][Range(0,19)] int quickStart_zoneIndex = 0;
	[SerializeField][AdvancedInspector.Group("Settings")][Range(0,19)] int quickStart_betLevelIndex = 0;
	[SerializeField][AdvancedInspector.Group("Settings")][Range(0,3)] int quickStart_numCardsIndex = 0;
	[SerializeField][AdvancedInspector.Group("Settings")] bool quickStart_megaBingo = false;

	/// <summary>
	/// Cards in play this round, copied in Start from the array that matches the card count; its
	/// Count scales coin and XP rewards.
	/// </summary>
	[SerializeField][AdvancedInspector.ReadOnly] public List<BingoCard> bingoCards;
	/// <summary>
	/// Per-round sticker counts indexed by sticker index, sized to StickersDatabase.numPerGroup;
	/// added into GameVars.bingo.stickersCollected at completion.
	/// </summary>
	List<int> collectedStickers;

	int numCardsIndex;

	/// <summary>
	/// Round phase: 0 while playing, 1 to request the end, 10 while waiting before the results
	/// screen, 11 once that screen has been started.
	/// </summary>
	[HideInInspector] public int goalState;
	float goalTimer;
	/// <summary>
	/// Seconds spent in the InPlay state only, reported as LevelCompleteStats.levelTime.
	/// </summary>
	float levelTimer;

	/// <summary>
	/// Bonus balls accepted this round; at five or more the chest is revealed and a treasure is
	/// awarded at completion.
	/// </summary>
	int numBonusesCollected;

	/// <summary>
	/// Time.time at Start, used to add wall-clock play time to GameVars.bingo.levelTimePlayed.
	/// </summary>
	float levelStartedTime;
	float preGameTimer;

	List<float> reactionTimes;
	int reactionTimeIndex;
	float lastReactionTime;

	Texture createdCoverTexture;
	List<int> lowResMap;
	float powerupTimer;

	public int screenshot_difficulty;
	public int screenshot_level;
	public int screenshot_depthIndex;
	public int screenshot_colorIndex;
	public int screenshot_backgroundIndex;
	public int screenshot_edgeTypeIndex;
	public float screenshot_completeDensity;
	bool showColumnIndicators;

	#region reaction time
	private void InitReactionTimeTest()
	{
	}

	public void ReactionTime_BallAdded()
	{
	}

	private void ReactionTime_BallAccepted()
	{
	}

	private void ReactionTime_BallRejected()
	{
	}

	private void EndReactionTimeTest()
	{
	}

	public enum ReactionMode
	{
		Slow,
		Medium,
		Fast,
		Immediate,
		AIPlayer
	}

	#endregion reaction time

	int numTurns;

	/// <summary>
	/// Remaining round time in seconds. Start sets it from the per-card-count level time. Powerups
	/// and the extra-time offer add to it, and fouls subtract seconds_lost_foul.
	/// </summary>
	[HideInInspector] public float countdownTimer;
	[HideInInspector] public float countdownTimerMax;

	/// <summary>
	/// Countdown until the pregame coroutine finishes, InPlay during the round, WaitingForExtraTime
	/// while the more-time offer is open.
	/// </summary>
	public State state = State.Countdown;
	public enum State
	{
		Countdown,
		InPlay,
		WaitingForExtraTime
	}

	float addPickupTimer;

	GameObject combinedMeshGO;
	bool useCulling;

	/// <summary>
	/// Per-round totals, reset by InitLevelStats and committed to GameVars in SetLevelCompleted.
	/// </summary>
	[AdvancedInspector.ReadOnly] public int levelDaubs;
	[AdvancedInspector.ReadOnly] public int levelGems;
	[AdvancedInspector.ReadOnly] public int levelXP;
	[AdvancedInspector.ReadOnly] public int levelCash;
	[AdvancedInspector.ReadOnly] public int levelLines;
	[AdvancedInspector.ReadOnly] public int levelPowerupsUsed;
	[AdvancedInspector.ReadOnly] public int levelGalleryTokens;
	[AdvancedInspector.ReadOnly] public int levelMegaTokens;
	[AdvancedInspector.ReadOnly] public int numMisses;
	
	/// <summary>
	/// Picks the min/max pair that matches the number of active cards and returns a random time
	/// between them. A card count outside 1 to 4 leaves both bounds at 0.
	/// </summary>
	private float GetAIReactionTime()
	{
		float minTime = 0;
		float maxTime = 0;
		int numCards = bingoCards.Count;
		
		if (numCards == 1)
		{
			minTime	= GlobalDatabase.GetAsset().bingoGlobalDatabase.AutoPlayMinTime1;
			maxTime	= GlobalDatabase.GetAsset().bingoGlobalDatabase.AutoPlayMaxTime1;
		}
		else if (numCards == 2)
		{
			minTime	= GlobalDatabase.GetAsset().bingoGlobalDatabase.AutoPlayMinTime2;
			maxTime	= GlobalDatabase.GetAsset().bingoGlobalDatabase.AutoPlayMaxTime2;
		}
		else if (numCards == 3)
		{
			minTime	= GlobalDatabase.GetAsset().bingoGlobalDatabase.AutoPlayMinTime3;
			maxTime	= GlobalDatabase.GetAsset().bingoGlobalDatabase.AutoPlayMaxTime3;
		}
		else if (numCards == 4)
		{
			minTime	= GlobalDatabase.GetAsset().bingoGlobalDatabase.AutoPlayMinTime4;
			maxTime	= GlobalDatabase.GetAsset().bingoGlobalDatabase.AutoPlayMaxTime4;
		}
	
		return TNRandom.RandBetweenFloat(minTime,maxTime);
	}

	/// <summary>
	/// Column indicators suppress AI mistakes entirely. Otherwise AutoPlayerMistake acts as a
	/// percentage: with a setting of 10, a roll of 0 to 9 counts as a mistake.
	/// </summary>
	private bool GetMadeMistake()
	{
		if (showColumnIndicators)
		{
			return false;
		}
		
		int pc = (int)GlobalDatabase.GetAsset().bingoGlobalDatabase.AutoPlayerMistake;
		
		int randNum = TNRandom.RandBetweenInt(0,100);

		if (randNum < pc)
		{
			return true;
		}
		
		return false;
	}
	
	#region initialization
	/// <summary>
	/// Cached lookup. Unity's overloaded == makes a destroyed instance compare equal to null, so
	/// after a scene reload the new controller is found again.
	/// </summary>
	static LevelController_Bingo instance = null;

	public static LevelController_Bingo Inst()
	{
		if (instance == null)
		{
			instance = FindObjectOfType<LevelController_Bingo>();
		}
		return instance;
	}

	public IList GetTypeIds()
	{
		return new List<string>();
	}

	void Awake()
	{
	}

	public void CleanupAfterScreesnhot()
	{
	}

	/// <summary>
	/// In play mode, mr.material gives a per-renderer copy so the shared asset is untouched. In
	/// edit mode, sharedMaterial is used so the editor does not create leaked material instances.
	/// </summary>
	void SetMaterialTexture(MeshRenderer mr, Texture t)
	{
		if (Application.isPlaying)
		{
			mr.material.SetTexture("_MainTex",t);
		}
		else
		{
			mr.sharedMaterial.SetTexture("_MainTex",t);
		}
	}

	/// <summary>
	/// Order matters here: callerIndex must be set before InitCaller and PlayGetReadySFX, and
	/// InitHelp must run before StartCountdownTimer so the countdown waits for the help overlay.
	/// </summary>
	public void Start()
	{
		Input.multiTouchEnabled = false;

		levelTimer = 0;

		// Quick-start path. In a mega quick start only GameVars.bingo.numCardsIndex becomes 3; the
		// local numCardsIndex keeps the inspector value, and card selection below reads the local
		// value while the level time reads GameVars.
		if (!GameVars.hasComeFromUI)
		{
			GameVars.bingo.isPlayingMegaBingo = quickStart_megaBingo;
			GameVars.bingo.zoneIndex = quickStart_zoneIndex;
			numCardsIndex = GameVars.bingo.numCardsIndex = quickStart_numCardsIndex;
			if (quickStart_megaBingo)
			{
				GameVars.bingo.numCardsIndex = 3;
			}
			GameVars.bingo.betLevel = quickStart_betLevelIndex;
			// Quick start gets a one-entry powerup list holding 0.
			GameVars.bingo.levelPowerups = new List<int>();
			GameVars.bingo.levelPowerups.Add(0);
		}
		else
		{
			numCardsIndex = GameVars.bingo.numCardsIndex;
			GameVars.schemeIndex = 0;


			// Analytics use the mega zone index instead of the normal zone when playing Mega
			// Bingo.
			TNAnalytics.LogEvent("join_group","group_id",GetLevelIndex().ToString());

			TNAnalytics.LogScreen("PlayBingo_" + GetLevelIndex().ToString());
			TNAnalytics.LogScreen("PlayBingo");
		}

		numTurns = 0;
		showColumnIndicators = false;

		goalState = 0;
		state = State.Countdown;

		// Detaches the camera so later positioning is no longer relative to its former parent.
		cameraGO.transform.SetParent(null);
		SetCameraPos("levelstart",true);

		for (int c=0;c<bingoCardHolders.Length;c++)
		{
			bingoCardHolders[c].SetActive(numCardsIndex == c);
		}

		bingoCards = new List<BingoCard>();

		// Defaults to the one-card set, so an index outside 0 to 3 still yields a valid card list.
		BingoCard[] bs = bingoCards1;
		if (numCardsIndex == 0) bs = bingoCards1; 
		if (numCardsIndex == 1) bs = bingoCards2; 
		if (numCardsIndex == 2) bs = bingoCards3; 
		if (numCardsIndex == 3) bs = bingoCards4; 

		foreach (BingoCard b in bs)
		{
			bingoCards.Add(b);
		}

		ballsHolder.InitFromController(GlobalDatabase.GetAsset().bingoGlobalDatabase.holeClosedTime);

		for (int c=0;c<bingoCards.Count;c++)
		{
			// Each card receives its position in bingoCards as its card index.
			bingoCards[c].InitFromController(c, 0);
		}

		bingoInfo.InitFromController();
		ballsHolder.RemoveBallSelection();

		lottoCard.InitFromController();

		InitCollectedStickers();

		numBonusesCollected = 0;

		// Round length comes from the per-card-count setting; an index outside 0 to 3 leaves it at
		// 0 seconds.
		float tt = 0;

		if (GameVars.bingo.numCardsIndex == 0) tt = GlobalDatabase.GetAsset().bingoGlobalDatabase.levelTime1;
		if (GameVars.bingo.numCardsIndex == 1) tt = GlobalDatabase.GetAsset().bingoGlobalDatabase.levelTime2;
		if (GameVars.bingo.numCardsIndex == 2) tt = GlobalDatabase.GetAsset().bingoGlobalDatabase.levelTime3;
		if (GameVars.bingo.numCardsIndex == 3) tt = GlobalDatabase.GetAsset().bingoGlobalDatabase.levelTime4;

		// countdownTimerMax keeps the starting length; extra time can push countdownTimer above
		// it.
		countdownTimer = countdownTimerMax = tt;

		HUDControllerScript.Script.hud_bingo.InitForLevel();
		doneSecondStart = false;
		moreTimeOfferBeenPressed = false;

		audioGroup.Play("GameStart");
			
		// Mega Bingo always plays the music of the first normal level.
		if (!GameVars.bingo.isPlayingMegaBingo)
		{
			MusicController.Inst().PlayMusic(GlobalDatabase.GetAsset().levelInfo[GameVars.bingo.zoneIndex].audioClip,0.5f);
		}
		else
		{
			MusicController.Inst().PlayMusic(GlobalDatabase.GetAsset().levelInfo[0].audioClip,0.5f);
		}

		levelStartedTime = Time.time;

		InitLevelStats();

		InitHelpingHands();
		InitHelp();

		powerupTimer = 0;

		// The hole stays closed during the countdown; DoCountdownTimerCR opens it when play
		// starts.
		ballsHolder.OpenBallHole(false);

		preGameTimer = 3;
		// Does nothing if InitHelp queued the help overlay; UpdateHelp starts the countdown
		// coroutine after the overlay closes.
		StartCountdownTimer();

		// Kept so UpdateTickAudio can change the tick volume as time runs low.
		clockAudioPlayer = audioGroup.Play("Clock_Tick");

		GameVars.bingo.callerIndex = buyablesDatabase.GetSelectedCaller().groupIndex;
		InitCaller();
		PlayGetReadySFX();
		InitAutoPlay();
		InitReactionTimeTest();

        keyPanelGO.SetActive(true);

        // The key panel is shown for normal rounds and hidden for Mega Bingo.
        if (GameVars.bingo.isPlayingMegaBingo)
        {
            keyPanelGO.SetActive(false);
        }
	}

	void OnDestroy()
	{
	}
	#endregion

	void InitCaller()
	{
		callerSpriteRenderer.sprite = buyablesDatabase.GetSelectedCaller().gameSprite;

		callerTimer = 0;
		callerState = 0;
		callerTimer1 = 0;
	}

	/// <summary>
	/// Caller animation phase: 0 idle, 1 reading a number, 2 announcing another ball type.
	/// callerTimer paces sprite swaps and callerTimer1 limits how long phases 1 and 2 last.
	/// </summary>
	int callerState;
	float callerTimer;
	float callerTimer1;

	/// <summary>
	/// Idle swaps between sprites 0 and 1 every 0.3 to 0.6 seconds. Reading a number flicks among
	/// sprites 2 to 4 every 0.05 to 0.1 seconds. Both non-idle phases fall back to idle after
	/// callerTimer1 expires.
	/// </summary>
	void UpdateCaller()
	{
		if (callerState == 0)
		{
			callerTimer -= Time.deltaTime;

			if (callerTimer <= 0)
			{
				callerTimer = TNRandom.RandBetweenFloat(0.3f, 0.6f);
				int r = TNRandom.RandBetweenInt(0,1);
				callerSpriteRenderer.sprite = GlobalDatabase.GetAsset().bingoCallerAnims[GameVars.bingo.callerIndex].sprites[r];
			}
		}
		else if (callerState == 1)
		{
			callerTimer -= Time.deltaTime;
			if (callerTimer <= 0)
			{
				callerTimer = TNRandom.RandBetweenFloat(0.05f, 0.1f);
				int r = TNRandom.RandBetweenInt(2,4);
				callerSpriteRenderer.sprite = GlobalDatabase.GetAsset().bingoCallerAnims[GameVars.bingo.callerIndex].sprites[r];
			}

			callerTimer1 -= Time.deltaTime;
			if (callerTimer1 <= 0)
			{
				callerState = 0;
			}
		}
		else if (callerState == 2)
		{
			callerTimer1 -= Time.deltaTime;
			if (callerTimer1 <= 0)
			{
				callerState = 0;
			}

			callerSpriteRenderer.sprite = GlobalDatabase.GetAsset().bingoCallerAnims[GameVars.bingo.callerIndex].sprites[0];
		}
	}
	

	/// <summary>
	/// Holds sprite 0 for 0.4 to 0.5 seconds; zeroing callerTimer makes idle animation resume with
	/// an immediate swap afterwards.
	/// </summary>
	void CallerReadOtherBall()
	{
		callerState = 2;
		callerTimer1 = TNRandom.RandBetweenFloat(0.4f,0.5f);
		callerTimer = 0;
	}

	/// <summary>
	/// Zeroing callerTimer makes the first update in phase 1 swap the sprite at once instead of
	/// waiting out the idle delay.
	/// </summary>
	void CallerReadNumber()
	{
		callerState = 1;
		callerTimer1 = TNRandom.RandBetweenFloat(0.4f,0.5f);
		callerTimer = 0;
	}


	#region methods

	void SetCameraPos(string positionID, bool immediate)
	{
	}

	/// <summary>
	/// Destroy is deferred and only allowed in play mode; DestroyImmediate is needed when this runs
	/// in the editor.
	/// </summary>
	void DoDestroy(Object o)
	{
		if (Application.isPlaying)
		{
			Destroy(o);
		}
		else
		{
			DestroyImmediate(o);
		}
	}

	void UpdateOrientation()
	{
	}

	#endregion

	/// <summary>
	/// Accept and reject are only valid while the round is running and a ball sits in the hole,
	/// which blocks input after the end has been requested.
	/// </summary>
	bool CanPressButton()
	{
		if (goalState != 0)
		{
			return false;
		}

		if (!bingoInfo.IsBallInHole())
		{
			return false;
		}

		return true;
	}


	/// <summary>
	/// Only moves from 0 to 1, so repeated presses cannot restart the completion sequence.
	/// </summary>
	public void DoWinPressed()
	{
		if (goalState == 0)
		{
			goalState = 1;
		}
	}

	/// <summary>
	/// Coins scale with card count: for example, 5 per card with 3 cards adds 15 to levelCash.
	/// </summary>
	void GetCoinsForCorrectBall()
	{
		int coins = GlobalDatabase.GetAsset().bingoGlobalDatabase.CoinsPerCorrectBallPerCard * bingoCards.Count;
		levelCash += coins;
	}

	/// <summary>
	/// Accepting rewards powerup and gallery-token balls, penalises bad balls, and for number or
	/// bonus balls marks every card that holds the ball. After any outcome the ball is cleared from
	/// the hole, marked collected and the holder is told to continue.
	/// </summary>
	public void DoAcceptPressed()
	{
		if (!CanPressButton())
		{
			return;
		}

		BingoBall ball = bingoInfo.GetCurrentBall();
		if (ball == null)
		{
			return;
		}
		
		ReactionTime_BallAccepted();

		if (ball.type == BingoBall.Type.Bad)
		{
			LoseTime();
		}
		else if (ball.type == BingoBall.Type.Powerup)
		{
			GetPowerupBonus(ball.powerupIndex);
			GetCoinsForCorrectBall();
		}
		else if (ball.type == BingoBall.Type.GalleryToken)
		{
			GetGalleryTokens(ball.numTokens);
			GetCoinsForCorrectBall();
		}
		else
		{
			// With several matching cards, each card is checked and earns XP, but CollectBall and
			// the coin reward run only for the first match.
			bool soundPlayed = false;
			int numCardsWithoutNumber = 0;

			for (int c=0;c<bingoCards.Count;c++)
			{
				// For a bonus ball GetCardNumber ignores the card index, so every card finds the
				// same bonus entry and GetNumber runs once per card.
				BingoCardNumber cn = GetCardNumber(c, ball);
				if (cn != null)
				{
					GetNumber(cn);
					cn.SetChecked(true);
					if (!soundPlayed)
					{
						soundPlayed = true;
						CollectBall(ball,cn);
						GetCoinsForCorrectBall();
					}
				}
				else
				{
					numCardsWithoutNumber++;
				}
			}

			// Only a ball that matched no card is a miss.
			if (numCardsWithoutNumber == bingoCards.Count)
			{
				LoseTime();
				numMisses++;
			}
		}
		// The current ball must be cleared before the holder is notified, or CanPressButton would
		// still see a ball to judge.
		bingoInfo.SetCurrentBall(null);
		ball.SetCollected();
		ballsHolder.BallHasBeenAcceptedOrRejected();
	}

	/// <summary>
	/// levelDaubs counts accepted balls, not card marks. A bonus ball plays the key sound until the
	/// fifth, which reveals the chest instead.
	/// </summary>
	void CollectBall(BingoBall ball, BingoCardNumber cardNumber)
	{
		levelDaubs ++;

		if (ball.type == BingoBall.Type.Number)
		{
			audioGroup.Play("Accept_Number");
		}
		else if (ball.type == BingoBall.Type.Bonus)
		{
			numBonusesCollected++;
			if (numBonusesCollected >= 5)
			{
				bingoInfo.chestRevealGO.SetActive(true);
				audioGroup.Play("Unlock_Treasure");
			}
			else
			{
				audioGroup.Play("Accept_Key");
			}
		}
	}

	/// <summary>
	/// Rejecting is correct for bad balls and for number or bonus balls that no card holds;
	/// rejecting powerup or gallery-token balls, or a ball a card needs, costs time and counts a
	/// miss.
	/// </summary>
	public void DoRejectPressed()
	{
        LevelInfo levelInfo = GetLevelInfo();

		if (!CanPressButton())
		{
			return;
		}
		
		ReactionTime_BallRejected();
		
		bool cardNumberFound = false;
		BingoBall ball = bingoInfo.GetCurrentBall();
		if (ball == null)
		{
			return;
		}

		if (ball.type == BingoBall.Type.Bad)
		{
			GetCoinsForCorrectBall();
		}
		else if (ball.type == BingoBall.Type.Powerup)
		{
			LoseTime();
			numMisses ++;
		}
		else if (ball.type == BingoBall.Type.GalleryToken)
		{
			LoseTime();
			numMisses ++;
		}
		else
		{
			for (int c=0;c<bingoCards.Count;c++)
			{
				BingoCardNumber cn = GetCardNumber(c, ball);

				if (cn != null)
				{
					cardNumberFound = true;
				}
			}
		}

		// A rejected ball is sent off the hole rather than marked collected as on the accept path.
		bingoInfo.StartBallMovingOff();

		bingoInfo.SetCurrentBall(null);
		ballsHolder.BallHasBeenAcceptedOrRejected();

		// Only a correctly rejected number ball earns coins here; a correctly rejected bonus ball
		// gets XP below but no coins.
		if (ball.type == BingoBall.Type.Number && !cardNumberFound)
		{
			GetCoinsForCorrectBall();
		}

		if (cardNumberFound)
		{
			LoseTime();
			numMisses ++;

			if (ball.type == BingoBall.Type.Number)
			{
				// A wrongly rejected number ball is put back into play so the player can still
				// daub it.
				BingoBall bb = ballsHolder.FindNumberBall(ball.ballIndex);
				if (bb != null)
				{
					bb.BringBackOn();
				}
			}
		}

		else if (ball.type != BingoBall.Type.Powerup && ball.type != BingoBall.Type.GalleryToken)
		{
			int xp = GlobalDatabase.GetAsset().bingoGlobalDatabase.xp_per_daub;
			int m = levelInfo.XpMultiplier;
			
			int numCards = bingoCards.Count;
			if (numCards > 4) numCards = 4;
			
			int xpToGive = xp * numCards * m;
			
			levelXP += xpToGive;
			
			Pop_BingoCardXpPopup xpPopup = Instantiate(bingoCardXpPopupPrefab);
			xpPopup.transform.position = ballsHolder.holeTransform.position;
			xpPopup.InitFromController(xpToGive);
		}
	}

	void RecycleBall(BingoBall ball)
	{
	}

	/// <summary>
	/// Returns null for ball types other than Number and Bonus. A number is looked up on the given
	/// card, while a bonus is looked up on bingoInfo whatever the card index.
	/// </summary>
	BingoCardNumber GetCardNumber(int cardIndex, BingoBall ball)
	{
		BingoCardNumber retVal = null;

		if (ball.type == BingoBall.Type.Number)
		{
			retVal = bingoCards[cardIndex].GetNumberByBallIndex(ball.ballIndex);
		}

		if (ball.type == BingoBall.Type.Bonus)
		{
			retVal = bingoInfo.GetBonusByBallIndex(ball.ballIndex);
		}

		return retVal;
	}

	/// <summary>
	/// Plays the caller's bingo call for the given line count; numLinesComplete 1 selects clip
	/// index 0. It returns 0, and line gems are worked out in SetLevelCompleted.
	/// </summary>
	public int GetLineBonus(BingoLineDef lineDef, int numLinesComplete)
	{
		string a = "Caller";
		AudioPlayer b = audioGroup.GetAudioPlayer(a);
		b.ClearAudioClips();
		b.AddAudioClip(GlobalDatabase.GetAsset().bingoGlobalDatabase.GetCallerSFX(GameVars.bingo.callerIndex).GetBingo(numLinesComplete-1));
		audioGroup.Play(a);

		return 0;
	}

	/// <summary>
	/// Tokens are granted one at a time 0.3 seconds apart, so 3 tokens land at 0, 0.3 and 0.6
	/// seconds.
	/// </summary>
	void GetGalleryTokens(int amt)
	{
		StartCoroutine(GetPowerupTokensCR(amt));
	}

	/// <summary>
	/// Each call adds one gallery token and shows a popup with the amount 1 at the hole.
	/// </summary>
	void GetGalleryToken()
	{
		int amt = 1;
		levelGalleryTokens += amt;

		Pop_BingoPowerupPopup pop = Instantiate(powerupPopupDaubPrefab);
		pop.transform.position = ballsHolder.holeTransform.position;
		pop.InitFromController(amt);

		audioGroup.Play("Accept_Daub");
	}

	/// <summary>
	/// Counts the powerup, then applies it according to its database type. bi.value means seconds
	/// for extra time, a base amount for coins, gems and XP, a count for free numbers and bonus
	/// daubs, and seconds for helping hands.
	/// </summary>
	void GetPowerupBonus(int powerupIndex)
	{
		levelPowerupsUsed ++;

		PowerupDatabaseItem bi = GlobalDatabase.GetAsset().powerupDatabase.GetItem(powerupIndex);

		if (bi.type == GameVars_Bingo.PowerupType.ExtraTime)
		{
			GetExtraTimePowerup(bi.value);
			audioGroup.Play("Accept_Powerup_Time");
		}
		else if (bi.type == GameVars_Bingo.PowerupType.ExtraCoins)
		{
			GetInstantCashPowerup(bi.value);
			audioGroup.Play("Accept_Powerup_Coins");
		}
		else if (bi.type == GameVars_Bingo.PowerupType.FreeNumbers)
		{
			GetFreeNumbersPowerup(bi.value);
			audioGroup.Play("Accept_Powerup_FreeNumbers");
		}
		else if (bi.type == GameVars_Bingo.PowerupType.ExtraGems)
		{
			GetInstantGemPowerup(bi.value);
			audioGroup.Play("Accept_Powerup_Gems");
		}
		else if (bi.type == GameVars_Bingo.PowerupType.ExtraXP)
		{
			GetInstantXPPowerup(bi.value);
			audioGroup.Play("Accept_Powerup_XP");
		}
		else if (bi.type == GameVars_Bingo.PowerupType.ColumnIndicator)
		{
			// Stays on for the rest of the round; it also stops autoplay from making mistakes and
			// enables ShowColumnHighlight.
			showColumnIndicators = true;

			audioGroup.Play("Accept_Powerup_ColumnIndicator");

			Pop_BingoPowerupPopup pop = Instantiate(powerupPopupColumnIndicatorPrefab);
			pop.transform.position = ballsHolder.holeTransform.position;
			pop.InitFromController(0);
		}
		else if (bi.type == GameVars_Bingo.PowerupType.BonusLine)
		{
			GetBonusLinePowerup(bi.value);
			audioGroup.Play("Accept_Powerup_FreeNumbers");
		}
		else if (bi.type == GameVars_Bingo.PowerupType.BonusDaubs)
		{
			// Bonus daubs reuse the token coroutine; the sound comes from each GetGalleryToken
			// call.
			StartCoroutine(GetPowerupTokensCR(bi.value));
		}
		else if (bi.type == GameVars_Bingo.PowerupType.HelpingHands)
		{
			audioGroup.Play("Accept_Powerup_HelpingHands");
			GetHelpingHandsPowerup(bi.value);
		}
	}

	IEnumerator GetPowerupTokensCR(int amt)
	{
		for (int c=0;c<amt;c++)
		{
			GetGalleryToken();
			yield return new WaitForSeconds(0.30f);
		}
	}

	void GetHelpingHandsPowerup(int value)
	{
		Debug.Log("start helping hands "+value);
		StartHelpingHands(value);

		Pop_BingoPowerupPopup pop = Instantiate(powerupPopupHelpingHandPrefab);
		pop.transform.position = ballsHolder.holeTransform.position;
		pop.InitFromController(0);
	}

	/// <summary>
	/// Picks the card with the fewest completed lines, with ties going to the lowest index because
	/// of the strict comparison; cards with 2, 0 and 0 lines select card 1. It then fills one
	/// random incomplete line on that card.
	/// </summary>
	void GetBonusLinePowerup(int numFreeNumbers)
	{
		Debug.Log("bonus line");

		int cardIndexWithFewestLines = 0;
		int fewestLinesFound = 10;
		int numLinesCompleted;

		for (int c = 0; c < bingoCards.Count; c++)
		{
			BingoCard card = bingoCards[c];
			numLinesCompleted = card.GetNumLinesComplete();
			if (numLinesCompleted < fewestLinesFound)
			{
				fewestLinesFound = numLinesCompleted;
				cardIndexWithFewestLines = c;
			}
		}

		BingoCard cd = bingoCards[cardIndexWithFewestLines];

		List<int> uncompletedLines = cd.GetNonCompleteLines();
		// A card with every line complete gets nothing and no popup is shown.
		if (uncompletedLines.Count == 0)
		{
			return;
		}

		int lineIndex = uncompletedLines[TNRandom.RandBetweenInt(0, uncompletedLines.Count -1)];

		List<BingoCardNumber> cardNumbers = cd.GetNumbersOnLine(lineIndex);

		for (int c = 0; c < cardNumbers.Count; c++)
		{
			BingoCardNumber cardNum = cardNumbers[c];
			if (!cardNum.IsChecked())
			{
				cardNum.SetChecked(true);
				// Each newly checked number also takes its ball out of the holder so it is not
				// called later.
				ballsHolder.RemoveBall(cardNum.cardIndex);
			}
		}

		Pop_BingoPowerupPopup pop = Instantiate(powerupPopupBonusLinePrefab);
		pop.transform.position = ballsHolder.holeTransform.position;
		pop.InitFromController(0);
	}

	/// <summary>
	/// Each pass marks one random unchecked number on every card; a value of 2 with 3 cards gives
	/// up to 6 marks. amtFound counts only real marks, so it is lower when cards run out.
	/// </summary>
	void GetFreeNumbersPowerup(int numFreeNumbers)
	{
		int amtFound = 0;

		for (int c=0;c<numFreeNumbers;c++)
		{
			for (int b=0;b< bingoCards.Count;b++)
			{
				BingoCard cd = bingoCards[b];

				List<BingoCardNumber> cns = cd.GetAllNonCheckedNumbers();

				if (cns.Count != 0)
				{
					int r = TNRandom.RandBetweenInt(0,cns.Count-1);
					cns[r].SetChecked(true);

					ballsHolder.RemoveBall(cns[r].cardIndex);

					amtFound ++;
				}
			}
		}

		Pop_BingoPowerupPopup pop = Instantiate(powerupPopupFreeNumberPrefab);
		pop.transform.position = ballsHolder.holeTransform.position;
		pop.InitFromController(amtFound);
	}

	void GetExtraTimePowerup(int timeToAdd)
	{
		countdownTimer += timeToAdd;

		Pop_BingoPowerupPopup pop = Instantiate(powerupPopupExtraTimePrefab);
		pop.transform.position = ballsHolder.holeTransform.position;
		pop.InitFromController(timeToAdd);
	}

	void GetInstantCashPowerup(int cashToAdd)
	{

		// Scaled by bet level: 50 at betLevel 2 gives 150.
		int amtToGive = cashToAdd*(GameVars.bingo.betLevel+1);
		levelCash += amtToGive;

		Pop_BingoPowerupPopup pop = Instantiate(powerupPopupCashPrefab);
		pop.transform.position = ballsHolder.holeTransform.position;
		pop.InitFromController(amtToGive);
	}

	void GetInstantXPPowerup(int xp)
	{
        LevelInfo levelInfo = GetLevelInfo();
        int m = levelInfo.XpMultiplier;
		
		int numCards = bingoCards.Count;
		if (numCards > 4) numCards = 4;
		
		// Same formula as the per-daub XP: value × capped card count × level multiplier.
		int xpToGive = xp * numCards * m;
		
		levelXP += xpToGive;
		
		Pop_BingoPowerupPopup pop = Instantiate(powerupPopupXPPrefab);
		pop.transform.position = ballsHolder.holeTransform.position;
		pop.InitFromController(xpToGive);
	}

	void GetInstantGemPowerup(int numGems)
	{
		// Scaled by bet level: 3 gems at betLevel 1 gives 6.
		int amtToGive = numGems * (GameVars.bingo.betLevel+1);

		levelGems += amtToGive;
		
		Pop_BingoPowerupPopup pop = Instantiate(powerupPopupGemPrefab);
		pop.transform.position = ballsHolder.holeTransform.position;
		pop.InitFromController(amtToGive);
	}

	/// <summary>
	/// Called once per matching card. It awards XP at that card number's position and collects any
	/// sticker or mega token the number carries.
	/// </summary>
	void GetNumber(BingoCardNumber cardNumber)
	{
        LevelInfo levelInfo = GetLevelInfo();

        BingoGlobalDatabase bingoGlobalDatabase = GlobalDatabase.GetAsset().bingoGlobalDatabase;

        int m = levelInfo.XpMultiplier;
        
        int xp = bingoGlobalDatabase.xp_per_daub;
        int numCards = bingoCards.Count;
        if (numCards > 4) numCards = 4;
        
        int xpToGive = xp * numCards * m;
        
        levelXP += xpToGive;
        
        Pop_BingoCardXpPopup xpPopup = Instantiate(bingoCardXpPopupPrefab);
        xpPopup.transform.position = cardNumber.transform.position;
        xpPopup.InitFromController(xpToGive);
		
		if (cardNumber.hasSticker)
		{
			CollectSticker(cardNumber.stickerIndex);
		}
		
		if (cardNumber.hasMegaToken)
		{
			CollectMegaToken();
		}

		PlaySuccessParticleSystem();
	}

	/// <summary>
	/// Can drive countdownTimer below zero; FixedUpdate clamps it to 0 on the next InPlay step.
	/// Also shakes the screen and flashes the timer ring.
	/// </summary>
	void LoseTime()
	{
		BingoGlobalDatabase bgd = GlobalDatabase.GetAsset().bingoGlobalDatabase;
        countdownTimer -= bgd.seconds_lost_foul;
		screenShake.StartShake(1f);
		timerRing.StartLoseTime();

		audioGroup.Play("Miss_Ball");


		GameObject go = Instantiate (failParticleSystem);
		go.transform.localScale = new Vector3(1,1,1);
		go.transform.position = new Vector3(ballsHolder.centreMarker.position.x, ballsHolder.centreMarker.position.y , 0.0f);
	}

	void PlaySuccessParticleSystem()
	{
		GameObject go = Instantiate (successParticleSystem);
		go.transform.localScale = new Vector3(1,1,1);
		go.transform.position = new Vector3(ballsHolder.centreMarker.position.x, ballsHolder.centreMarker.position.y , 0.0f);
    }

	/// <summary>
	/// Accept (M) and reject (X) keys work in every build. T adds 60 seconds (Shift+T removes 10)
	/// and R removes balls only when SKUHelper.IsFinal() is false.
	/// </summary>
	private void UpdateKeys()
	{
		if (!SKUHelper.IsFinal() && Input.GetKeyDown(KeyCode.T))
		{
            if (Input.GetKey(KeyCode.LeftShift ) == false)
            {

                countdownTimer += 60f;
            }
            else
            {
                countdownTimer -= 10f;

            }
        }
		
		if (Input.GetKeyDown(KeyCode.M))
		{
			DoAcceptPressed();
		}
		
		//Fail/Reject Current Number
		if (Input.GetKeyDown(KeyCode.X))
		{
			DoRejectPressed();
		}
		
		
		if (!SKUHelper.IsFinal() && Input.GetKeyDown(KeyCode.R))
		{
			// R makes up to five passes, each removing at most one in-play number ball whose
			// number is unused on the first card.
			List<int> unusedNumbers = bingoCards[0].GetUnusedNumbers();

			for (int c=0;c<5;c++)
			{
				for (int b=0;b<ballsHolder.balls.Count;b++)
				{
					BingoBall ball = ballsHolder.balls[b];
					if (ball.type == BingoBall.Type.Number && ball.state == BingoBall.State.InPlay)
					{
						if (unusedNumbers.Contains(ball.ballIndex))
						{
							ballsHolder.RemoveBall(b);
							// Setting b past the list length ends the inner loop after one
							// removal.
							b = 99999;
						}
					}
				}
			}
		}
	}


	#region autoplay
	/// <summary>
	/// -1 disables autoplay. Starting in state 1 with a zero timer answers the first ball on its
	/// first eligible step without a reaction delay.
	/// </summary>
	private void InitAutoPlay()
	{
		autoPlayState = -1;
		if (AutoPlayerBase.isActive)
		{
			autoPlayState	 = 1;
			autoPlayWaitTimer = 0;
		}
	}
	
	/// <summary>
	/// Only runs while a ball is waiting to be judged, so the wait timer pauses between balls.
	/// State 0 draws a reaction time, state 1 counts it down and then answers.
	/// </summary>
	void UpdateAutoPlay()
	{
		if (autoPlayState == -1)
		{
			return;
		}
		
		if (!CanPressButton())
		{
			return;
		}
		
		BingoBall ball = bingoInfo.GetCurrentBall();
		if (ball == null)
		{
			return;
		}
		
		if (autoPlayState == 0)
		{
			autoPlayWaitTimer = GetAIReactionTime();
			autoPlayState = 1;
		}
		else if (autoPlayState == 1)
		{
			autoPlayWaitTimer -= Time.deltaTime;
			if (autoPlayWaitTimer <= 0)
			{
				autoPlayState = 0;

				// Bad balls and unmatched numbers are rejected; powerups, gallery tokens, bonus
				// balls and numbers held by a card are accepted.
				if (ball.type == BingoBall.Type.Bad)
				{
					AIPress(false);
				}
				else if (ball.type == BingoBall.Type.Powerup)

				{
					AIPress(true);
				}
				
				else if (ball.type == BingoBall.Type.GalleryToken)

				{
					AIPress(true);
				}
				else if (ball.type == BingoBall.Type.Bonus)
				{
					AIPress(true);
				}
				else
				{
					bool found = false;
					for (int c=0;c<bingoCards.Count;c++)
					{
						BingoCardNumber cn = GetCardNumber(c, ball);
						
						if (cn != null)
						{
							found = true;
						}
					}
					
					if (found)
					{
						AIPress(true);
					}
					else
					{
						AIPress(false);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// GetMadeMistake flips the intended answer, so a mistake accepts a ball that should be
	/// rejected and the reverse.
	/// </summary>
	void AIPress(bool accept)
	{
		if (accept)
		{
			if (!GetMadeMistake())
			{
				DoAcceptPressed();
			}
			else
			{
				DoRejectPressed();
			}
		}
		else
		{
			if (!GetMadeMistake())
			{
				DoRejectPressed();
			}
			else
			{
				DoAcceptPressed();
			}
		}
	}
	#endregion autoplay

	#region help
	/// <summary>
	/// Autoplay marks help as already shown so the overlay never blocks it. First-time players get
	/// the overlay after 0.2 seconds, and the flag is set at once so it is queued only once.
	/// </summary>
	void InitHelp()
	{
		helpState = 0;
		if (AutoPlayerBase.isActive)
		{
			GameVars.bingo.hasShownIngameHelp = true;
		}

		if (!GameVars.bingo.hasShownIngameHelp)
		{
			helpState = 1;
			helpTimer = 0.2f;
			GameVars.bingo.hasShownIngameHelp = true;
		}
	}
	
	/// <summary>
	/// Returns true while the overlay is open, which makes FixedUpdate skip everything. When the
	/// overlay closes it starts the countdown directly, since StartCountdownTimer refuses while
	/// helpState is nonzero.
	/// </summary>
	bool UpdateHelp()
	{
		if (helpState == 0)
		{
			return false;
		}
		
		if (helpState == 1)
		{
			helpTimer -= Time.deltaTime;
			if (helpTimer <= 0)
			{
				helpState = 2;
				GlobalUIController.StartOverlayDontCallThisDirectly("UI_HelpOverlay", null);
				UI_HelpOverlay.isActive = true;
			}
			return false;
		}
		
		if (helpState == 2)
		{
			if (UI_HelpOverlay.isActive == false)
			{
				helpState = 3;
				StartCoroutine(DoCountdownTimerCR());
			}
			return true;
		}
		
		return false;
	}
	#endregion help

	/// <summary>
	/// Key presses are polled here because GetKeyDown is reliable per rendered frame, whereas
	/// FixedUpdate may run zero or several times per frame.
	/// </summary>
	void Update()
	{
		UpdateKeys();
	}
	#region helping hands
	void InitHelpingHands()
	{
		helpHandActive = false;
		helpHandTimer = 0;
		
		HUDControllerScript.Script.hud_bingo.helpHandLeftGO.SetActiveCached(false);
		HUDControllerScript.Script.hud_bingo.helpHandRightGO.SetActiveCached(false);
	}
	
	/// <summary>
	/// time is the number of seconds the hint hands stay active, taken from the powerup value.
	/// </summary>
	void StartHelpingHands(float time)
	{
		helpHandActive = true;
		helpHandTimer = time;
	}
	
	private float helpHandTimer;
	private bool helpHandActive;
	
	/// <summary>
	/// While active, it shows the right hand when the ball in the hole should be accepted and the
	/// left when it should be rejected, using the same rules as autoplay but never mistaken. Both
	/// hands hide when the timer runs out.
	/// </summary>
	void UpdateHelpingHands()
	{
		if (!helpHandActive)
		{
			return;
		}
		
		helpHandTimer -= Time.deltaTime;
		
		if (helpHandTimer <= 0)
		{
			HUDControllerScript.Script.hud_bingo.helpHandLeftGO.SetActiveCached(false);
			HUDControllerScript.Script.hud_bingo.helpHandRightGO.SetActiveCached(false);
			helpHandActive = false;
			return;
		}
		else
		{
			bool shouldAccept = false;
			bool shouldReject = false;

			if (bingoInfo.IsBallInHole())
			{
				BingoBall b = bingoInfo.GetCurrentBall();
				if (b.type == BingoBall.Type.Bad)
				{
					shouldReject = true;
				}
				else if (b.type == BingoBall.Type.Powerup)
				{
					shouldAccept = true;
				}
				else if (b.type == BingoBall.Type.GalleryToken)
				{
					shouldAccept = true;
				}
				else if (b.type == BingoBall.Type.Bonus)
				{
					shouldAccept = true;
				}
				else
				{
					bool numberFound = false;
					for (int c=0;c<bingoCards.Count;c++)
					{
						BingoCardNumber cn = GetCardNumber(c, b);
						
						if (cn != null)
						{
							numberFound = true;
						}
					}
					
					if (numberFound)
					{
						shouldAccept = true;
					}
					else
					{
						shouldReject = true;
					}
				}
			}

			HUDControllerScript.Script.hud_bingo.helpHandLeftGO.SetActiveCached(shouldReject);
			HUDControllerScript.Script.hud_bingo.helpHandRightGO.SetActiveCached(shouldAccept);
		}
	}
	#endregion helping hands

    void UpdateTickAudio()
    {
        // The tick volume is derived from remaining time through TNUtils.ScaleToPreLimit over the
        // 10 to 20 second range.
        float volume = TNUtils.ScaleToPreLimit(1.0f, 0.0f, 10.0f, 20.0f, countdownTimer);

        if (clockAudioPlayer != null)
        {
            clockAudioPlayer.externalVolume  = volume;
        }
    }

    #region countdownlines
    /// <summary>
    /// Shows only the requested countdown digit, restarts its animation and hides the others.
    /// </summary>
    void SetCountdownSprite(int index)
	{
		for (int c = 0; c < pregameCountdownSpriteGOs.Length; c++)
		{
			if (c == index)
			{
				pregameCountdownSpriteGOs[c].Show(true);
				pregameCountdownSpriteGOs[c].StartFromController();
			}
			else
			{
				pregameCountdownSpriteGOs[c].Show(false);
			}
		}
	}
	
	void StartCountdownTimer()
	{
		if (helpState != 0)
		{
			return;
		}
		StartCoroutine(DoCountdownTimerCR());	
	}
	
	/// <summary>
	/// Shows 3, 2 and 1 for a second each and 0 for half a second, so play starts 3.5 seconds in.
	/// The round timer does not run before then because it only decreases in InPlay.
	/// </summary>
	IEnumerator DoCountdownTimerCR()
	{
		pregameCountdownGO.SetActive(true);
		
		SetCountdownSprite(3);		yield return new WaitForSeconds(1);
		SetCountdownSprite(2); 		yield return new WaitForSeconds(1);
		SetCountdownSprite(1); 		yield return new WaitForSeconds(1);
		SetCountdownSprite(0); 		yield return new WaitForSeconds(0.5f);

		ballsHolder.OpenBallHole(true);
		
		state = State.InPlay;
		lottoCard.StartGame();	
		
		// The countdown display stays up two more seconds after play starts, then hides.
		yield return new WaitForSeconds(2);
		
		pregameCountdownGO.SetActive(false);
	}
	#endregion countdownlines
	#region update
	void UpdateAllCards()
	{
		for (int c=0;c<bingoCards.Count;c++)
		{
			bingoCards[c].UpdateFromController(Time.deltaTime);
		}
	}
	
	/// <summary>
	/// Inside FixedUpdate, Unity's Time.deltaTime returns the fixed timestep, so every timer here
	/// advances per physics step.
	/// </summary>
	void FixedUpdate()
	{
		if (UpdateHelp())
		{
			return;
		}
		
		if (goalState == 0)
		{
		    UpdateTickAudio();


            // During the countdown only the caller and the ball holder animate.
            if (state == State.Countdown)
			{
				UpdateCaller();
				ballsHolder.UpdateFromController(Time.deltaTime);
			}
			else if (state == State.InPlay)
			{
				UpdateAutoPlay();
				UpdateCaller();
				UpdateHelpingHands();

				bingoInfo.UpdateFromController(Time.deltaTime);
				ballsHolder.UpdateFromController(Time.deltaTime);
				
				UpdateAllCards();
				SetCameraPos("ingame",false);
				
				if (Input.GetMouseButton(0))
				{
					Ray r = cameraGO.ScreenPointToRay(Input.mousePosition);
					RaycastHit hit;
					
					if (Physics.Raycast( r, out hit))
					{
					}
				}

				levelTimer += Time.deltaTime;

				countdownTimer -= Time.deltaTime ;
				// When time runs out, autoplay ends at once. A player may still judge a ball
				// already in the hole, and the round ends on the first step with the hole empty.
				if (countdownTimer <= 0)
				{
					countdownTimer = 0;
					if (AutoPlayerBase.isActive)
					{
						goalState = 1;
					}
					else
					{
						// if there isnt ball in the hole, game over
						if (!bingoInfo.IsBallInHole())
						{
							goalState = 1;
						}
					}
				}
				
				// All cards fully complete ends the round early.
				bool allComplete = true;

				for (int c=0;c<bingoCards.Count;c++)
				{
					if (!bingoCards[c].IsAllComplete())
					{
						allComplete = false;
					}
				}

				if (allComplete)
				{
					Debug.Log(" All Complete");
					goalState = 1;
				}


				// Running out of balls also ends the round.
				if(ballsHolder.AreAllBallsGone())
				{
					goalState = 1;
				}
			}
			else if (state == State.WaitingForExtraTime)
			{
				bingoInfo.UpdateFromController(Time.deltaTime);
				UpdateAllCards();
			}
		}
		//Set Level Completed
		else if (goalState == 1)
		{
			HUDControllerScript.Script.hud_bingo.ShowButtons(false);
			EndReactionTimeTest();

			audioGroup.Play("LevelWon");


			SetLevelCompleted();

			goalState = 10;
			goalTimer = 3;
			
			ballsHolder.OpenBallHole(false);
		}
		else if (goalState == 10)// level over wait time
		{
			// Balls keep animating during the three-second wait.
			ballsHolder.UpdateFromController(Time.deltaTime);
			goalTimer -= Time.deltaTime;
			if (goalTimer <= 0)
			{
				GameVars.hasComeFromUI = true;
				GlobalUIController.StartScreen("pop_scene_level_over",0.3f);
				// State 11 matches no branch, so only UpdateHUD runs from then on.
				goalState = 11;
			}
		}

		UpdateHUD();
	}

	/// <summary>
	/// Only changes the phase from 0, so an end already in progress cannot be overwritten.
	/// </summary>
	public void SetGoalState(int state)
	{
		if (goalState == 0)
		{
			goalState = state;
		}
	}
	#endregion update

	/// <summary>
	/// Commits the round. Stickers go in first, then line gems and the lotto prize, payout
	/// percentages, currency, XP, treasure, stats, tasks and news items, and a save only when the
	/// round came from the UI.
	/// </summary>
	void SetLevelCompleted()
	{
		GameVars.bingo.currentPowerup = GameVars_Bingo.PowerupType.None;
		GameVars.bingo.currentPowerupItem = null;

		GameVars.bingo.levelTimePlayed += Time.time - levelStartedTime;
		
		var bingo = GameVars.bingo;

		LevelCompleteStats.Reset();

		LevelCompleteStats.success = true;
		LevelCompleteStats.shouldAutoReplay = false;
		LevelCompleteStats.shouldShowAd = true;
		
		int level = GameVars.currentLevelIndex;
		int diff = GameVars.difficultyIndex;
		// Read before XP is added so a level-up can be detected by comparing with the value after.
		var prevXpLevel = GameVars.bingo.GetXPLevel();
		
		int numStickersCollected = 0;
		int stickerScore = 0;
		
		for (int c=0;c<collectedStickers.Count;c++)
		{
			// Assumes GameVars.bingo.stickersCollected has at least numPerGroup entries; each
			// sticker adds its database value to the score.
			GameVars.bingo.stickersCollected[c] += collectedStickers[c];
			numStickersCollected += collectedStickers[c];
			StickersDatabaseItem stickersDatabaseItem = GlobalDatabase.GetAsset().stickersDatabase.GetItem(GameVars.bingo.GetStickerGroupIndex(), c);
			stickerScore += collectedStickers[c] * stickersDatabaseItem.value;
		}
			
		var levelInfo = GetLevelInfo();
		
		int lineGems = 0;
		
		// Gems per card depend on lines completed, scaled by bet level. For example, with
		// LineScore2 = 20 and betLevel 2, a card with two lines adds 20 * 3 = 60. Cards with zero
		// lines, or more than three, add nothing. A Mega round pays the line prizes its room shows.
		foreach (BingoCard bcard in bingoCards)
		{
			int numLines = bcard.GetNumLinesComplete();
			if (GameVars.bingo.isPlayingMegaBingo)
			{
				lineGems += GameVars.bingo.GetWinAmount_MegaBingo(GameVars.bingo.zoneIndex_megaBingo, numLines);
				continue;
			}
			if (numLines == 1)
			{
				lineGems += levelInfo.LineScore1 * (GameVars.bingo.betLevel + 1);
			}
			if (numLines == 2)
			{
				lineGems += levelInfo.LineScore2 * (GameVars.bingo.betLevel + 1);
			}
			if (numLines == 3)
			{
				lineGems += levelInfo.LineScore3 * (GameVars.bingo.betLevel + 1);
			}
		}
		
		levelGems += lineGems;
		levelGems += GameVars.bingo.levelLottoPrize;
		
		Debug.Log("level gems "+levelGems);
		
		LevelCompleteStats.levelLottoPrize = GameVars.bingo.levelLottoPrize;
		
		LevelCompleteStats.levelXP = levelXP;
		LevelCompleteStats.levelCash = levelCash;
		LevelCompleteStats.levelGems = levelGems;
		LevelCompleteStats.levelGalleryTokens = levelGalleryTokens;
		LevelCompleteStats.levelMegaTokens = levelMegaTokens;
		
		LevelCompleteStats.levelCollectedStickers = numStickersCollected;
		LevelCompleteStats.levelCollectedStickersScore = stickerScore;
		
		Debug.Log("levelMegaTokens "+levelMegaTokens);
		
		var levelGemsPercent = 100.0f;
		var levelCashPercent = 100.0f;
		
		// Payout is won over spent, as a percentage: spending 200 gems and winning 300 gives 150.
		// With nothing spent it stays at 100.
		if (GameVars.bingo.amtSpentForLevel_Gems != 0)
		{
			levelGemsPercent = 100.0f / GameVars.bingo.amtSpentForLevel_Gems * levelGems;
		}
		
		if (GameVars.bingo.amtSpentForLevel_Powerups != 0)
		{
			levelCashPercent = 100.0f / GameVars.bingo.amtSpentForLevel_Powerups * levelCash;
		}
		
		Debug.Log("Gem Payout Percent "+levelGemsPercent+"    "+GameVars.bingo.amtSpentForLevel_Gems + " / " + levelGems);
		Debug.Log("Cash Payout Percent "+levelCashPercent+"    "+GameVars.bingo.amtSpentForLevel_Powerups + " / " + levelCash);

        if (levelGemsPercent > 100.0f)
        {
            string s = "won "+LevelCompleteStats.levelGems+ " gems in "+GetLevelInfo().levelName;
            GameVars.bingo.SendNewsFeedItem(s);
        }

        // Coin wins need more than 150 percent to post a news item, gems only more than 100.
        if (levelCashPercent > 150.0f)
        {
            string s = "won " + LevelCompleteStats.levelCash + " coins in " + GetLevelInfo().levelName;
            GameVars.bingo.SendNewsFeedItem(s);
        }

        if (!GameVars.bingo.isPlayingMegaBingo)
		{
			// Gallery tokens add puzzle pieces to the current zone in normal rounds only.
			GameVars.bingo.levelNewPiecesToReveal[GameVars.bingo.zoneIndex] += levelGalleryTokens;
		}

		GameVars.bingo.numMegaTokensCollected += levelMegaTokens;
		GameVars.AddCash(levelCash);
		GameVars.bingo.xp += levelXP;
		GameVars.bingo.AddGems(levelGems);
		
        TNAnalytics.GainCurrency(TNAnalyticsCurrency.Coins, "level_over", levelCash);
        TNAnalytics.GainCurrency(TNAnalyticsCurrency.Gems, "level_over", levelGems);


        TNAnalytics.LogEvents
            (
                "gem_payout_percent",
                new TNAnalyticsParam("percent", Mathf.RoundToInt(levelGemsPercent).ToString()),
                new TNAnalyticsParam("level", GetLevelIndex().ToString()),
                new TNAnalyticsParam("xplevel", GameVars.bingo.GetXPLevel().ToString())
            );


        TNAnalytics.LogEvents
            (
                "coin_payout_percent",
                new TNAnalyticsParam("percent", Mathf.RoundToInt(levelCashPercent).ToString()),
                new TNAnalyticsParam("level", GetLevelIndex().ToString()),
                new TNAnalyticsParam("xplevel", GameVars.bingo.GetXPLevel().ToString())
            );

        var newXpLevel = GameVars.bingo.GetXPLevel();
		
		// The news item shows GetXPLevel() + 1 as the new level.
		if (newXpLevel > prevXpLevel)
		{
			LevelCompleteStats.xpLevelAwarded = true;
			
			bingo.AddXpLevelUpTime();

			var s = "leveled up to level " + (bingo.GetXPLevel()+1);
			GameVars.bingo.SendNewsFeedItem(s);
		}
		
		if (numBonusesCollected >= 5)
		{
			Debug.Log("Treasure collected");
			LevelCompleteStats.treasureCollectedInLevel = true;
			bingo.treasure.numUnopenedChests ++;
			bingo.AddStat(GlobalStat.Treasures,1);
		}
		
		LevelCompleteStats.levelScore = numTurns;
		LevelCompleteStats.levelTime = levelTimer;
		LevelCompleteStats.difficultyLevel = GameVars.difficultyIndex;
        
        bingo.AddStat(GlobalStat.Rounds,1);
		bingo.AddStat(GlobalStat.Cards,bingoCards.Count);
		bingo.AddStat(GlobalStat.MissedBalls,numMisses);
		bingo.AddStat(GlobalStat.Daubs,levelDaubs);
		bingo.AddStat(GlobalStat.Stickers,numStickersCollected);
		bingo.AddStat(GlobalStat.PictureTokens,levelGalleryTokens);
		bingo.AddStat(GlobalStat.PowerupsUsed,levelPowerupsUsed);

		taskController.AddValue(Pop_TaskDef.Type.PlayXRounds, 1); 
		taskController.AddValue(Pop_TaskDef.Type.GetXDaubs, levelDaubs); 
		taskController.AddValue(Pop_TaskDef.Type.GetXStickers, numStickersCollected); 
		taskController.AddValue(Pop_TaskDef.Type.GetXPuzzlePieces, levelGalleryTokens); 
		
		// Each card with exactly one, two or three completed lines updates the matching task, stat
		// and per-round line counter.
		foreach (BingoCard bc in bingoCards)
		{
			var linesComplete = bc.GetNumLinesComplete();
			if (linesComplete == 1) { taskController.AddValue(Pop_TaskDef.Type.GetXSingleBingos, 1); }
			if (linesComplete == 2) { taskController.AddValue(Pop_TaskDef.Type.GetXDoubleBingos, 1); }
			if (linesComplete == 3) { taskController.AddValue(Pop_TaskDef.Type.GetXTripleBingos, 1); }
			if (linesComplete == 1) { bingo.AddStat(GlobalStat.SingleBingos,1); }
			if (linesComplete == 2) { bingo.AddStat(GlobalStat.DoubleBingos,1); }
			if (linesComplete == 3) { bingo.AddStat(GlobalStat.TripleBingos,1); }
			if (linesComplete == 1) { LevelCompleteStats.levelSingleLines++; }
			if (linesComplete == 2) { LevelCompleteStats.levelDoubleLines++; }
			if (linesComplete == 3) { LevelCompleteStats.levelTripleLines++; }
		}
		
		taskController.AddValue(Pop_TaskDef.Type.UseXPowerups, levelPowerupsUsed); 

		int notifyLevelSingle = 5;
		int notifyLevelDouble = 3;
		int notifyLevelTriple = 2;




		// In non-final builds all thresholds drop to 0, so all three line news items are sent
		// every round.
		if (!SKUHelper.IsFinal())
		{
			notifyLevelSingle = 0;
			notifyLevelDouble = 0;
			notifyLevelTriple = 0;
		}


		if (LevelCompleteStats.levelSingleLines >= notifyLevelSingle)
		{
			var s = "got "+LevelCompleteStats.levelSingleLines+" Single Bingos in "+GetLevelInfo().levelName;
			GameVars.bingo.SendNewsFeedItem(s);
		}

		if (LevelCompleteStats.levelDoubleLines >= notifyLevelDouble)
		{
			var s = "got "+LevelCompleteStats.levelDoubleLines+" Double Bingos in "+GetLevelInfo().levelName;
			GameVars.bingo.SendNewsFeedItem(s);
		}
		
		if (LevelCompleteStats.levelTripleLines >= notifyLevelTriple)
		{
			var s = "got "+LevelCompleteStats.levelTripleLines+" Triple Bingos in "+GetLevelInfo().levelName;
			GameVars.bingo.SendNewsFeedItem(s);
		}
		
		// Quick-start rounds are not saved.
		if (GameVars.hasComeFromUI)
		{
			SaveData.SaveAll();
		}
	}

	/// <summary>
	/// Once time is out, balls entering the hole stay silent and the caller does not react.
	/// </summary>
	public void PlayBallGoneInHole(BingoBall bingoBall)
	{
		if (countdownTimer <= 0)
		{
			return;
		}

		if (bingoBall.type == BingoBall.Type.Number)
		{		
			PlayNumberCalledSFX(bingoBall.ballIndex);
			CallerReadNumber();
		}
		else if (bingoBall.type == BingoBall.Type.Bad)
		{		
			audioGroup.Play("BallAppear_Bad");
			CallerReadOtherBall();
		}
		else
		{	
			audioGroup.Play("BallAppear_Other");
			CallerReadOtherBall();
		}
	}
	
	/// <summary>
	/// The number player's clip is replaced each call so it speaks the given ball index for the
	/// selected caller.
	/// </summary>
	public void PlayNumberCalledSFX(int index)
	{
		AudioPlayer a = audioGroup.GetAudioPlayer("BallAppear_Number");
		a.ClearAudioClips();
		a.AddAudioClip(GlobalDatabase.GetAsset().bingoGlobalDatabase.GetCallerSFX(GameVars.bingo.callerIndex).GetNumberAudio(index));
		audioGroup.Play("BallAppear_Number");
    }

    public void UpdateHUD()
    {
    }
	
	public float GetPowerupTime()
	{
		return powerupTimer;
	}
	
	void InitLevelStats()
	{
		levelGems = 0;
		levelXP = 0;
		levelCash = 0;
		levelGalleryTokens = 0;
		levelDaubs = 0;
		levelPowerupsUsed = 0;
		numMisses = 0;
		levelMegaTokens = 0;
	}
	
	/// <summary>
	/// Column is ballIndex / 10 clamped to 0 to 8, so ball 47 highlights column 4. Non-number balls
	/// pass -1 to every card.
	/// </summary>
	public void ShowColumnHighlight(BingoBall b)
	{
		if (!showColumnIndicators)
		{
			return;
		}

		int column = b.ballIndex / 10;
		if (column < 0) column = 0;
		if (column > 8) column = 8;

		if (b.type != BingoBall.Type.Number)
		{
			column = -1;
		}

		for (int c=0;c<bingoCards.Count;c++)
		{
			bingoCards[c].ShowColumnHighlight(column);
		}
	}


	void CollectMegaToken()
	{
		levelMegaTokens ++;
	}
	
	/// <summary>
	/// index must be below StickersDatabase.numPerGroup, the size set in InitCollectedStickers.
	/// </summary>
	void CollectSticker(int index)
	{
		collectedStickers[index] += 1;
	}
	
	void InitCollectedStickers()
	{
		int numStickers = StickersDatabase.numPerGroup;
		collectedStickers = new List<int>();
		for (int c=0;c<numStickers;c++)
		{
			collectedStickers.Add(0);
		}
	}

	/// <summary>
	/// Marks the offer as used and clears off-by-one markers on every card; time is added
	/// separately by AddMoreTimeFromOffer.
	/// </summary>
	public void AddMoreTimeFromOfferPressed( int type, int amt )
	{
		moreTimeOfferBeenPressed = true;

		Debug.Log("HERERERERE");

		for (int c=0;c<bingoCards.Count;c++)
		{
			bingoCards[c].ClearAllOffByOneMarkers();
		}
	}

	/// <summary>
	/// Returns to play without adding time or touching goalState.
	/// </summary>
	public void AddMoreTimeFromOfferClosed()
	{
		state = State.InPlay;

	}

	/// <summary>
	/// Adds the seconds and sets goalState to 0 directly, unlike SetGoalState, so the timer and end
	/// checks run again on the next step.
	/// </summary>
	public void AddMoreTimeFromOffer(int amt)
	{
		Debug.Log("Time added "+amt);

		countdownTimer += amt;
		goalState = 0;
		state = State.InPlay;
	}

	private bool CanShowMoreTimeOffer()
	{
		return true;
	}


	/// <summary>
	/// Switching to WaitingForExtraTime freezes the timer and end checks until AddMoreTimeFromOffer
	/// or AddMoreTimeFromOfferClosed restores InPlay.
	/// </summary>
	public void StartShowOffer()
	{
		moreTimeOfferBeenPressed = true;

		HUDControllerScript.Script.hud_bingo.moreBallsOffer.ShowOffer();

		for (int c=0;c<bingoCards.Count;c++)
		{
			bingoCards[c].ShowOffByOneLines(false);
		}

		state = State.WaitingForExtraTime;
	}

	/// <summary>
	/// Set by both offer methods and reset to false in Start.
	/// </summary>
	public bool moreTimeOfferBeenPressed;

	bool doneSecondStart;

	private void PlayGetReadySFX()
	{
		string a = "PlayGame";
		
		AudioPlayer ap = audioGroup.GetAudioPlayer(a);
		ap.ClearAudioClips();
		
		ap.AddAudioClip(GlobalDatabase.GetAsset().bingoGlobalDatabase.GetCallerSFX(GameVars.bingo.callerIndex).GetRandomGetReady());
		
		audioGroup.Play(a);
	}
	
	/// <summary>
	/// Mega Bingo uses its own zone index, so analytics and news items name the mega room.
	/// </summary>
	private int GetLevelIndex()
	{
		if (GameVars.bingo.isPlayingMegaBingo)
		{
			return GameVars.bingo.zoneIndex_megaBingo;
		}
		
		return GameVars.bingo.zoneIndex;
	}
	
	/// <summary>
	/// Mega rounds read a separate level table indexed by zoneIndex_megaBingo; XP multipliers and
	/// line scores come from whichever entry is returned.
	/// </summary>
	private LevelInfo GetLevelInfo()
	{
		if (GameVars.bingo.isPlayingMegaBingo)
		{
			return GlobalDatabase.GetAsset().levelInfo_MegaBingo[GameVars.bingo.zoneIndex_megaBingo];
		}
		
		return GlobalDatabase.GetAsset().levelInfo[GameVars.bingo.zoneIndex];
	}

	bool upPressed;
	bool downPressed;
	bool leftPressed;
	bool rightPressed;
	
	public bool hintPressed;
	
	private float autoPlayWaitTimer;
	/// <summary>
	/// -1 disables autoplay; 0 means a new reaction time is due; 1 means it is counting down toward
	/// an answer.
	/// </summary>
	private int autoPlayState;
	
	/// <summary>
	/// 0 means no help; 1 waits for helpTimer before opening the overlay; 2 means the overlay is
	/// open; 3 means it has closed and the countdown has started.
	/// </summary>
	private int helpState;
	private float helpTimer;

    private bool powerupUseTimer;

    AudioPlayer clockAudioPlayer;
}
