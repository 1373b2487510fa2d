/*
 * Pre-level screen for a normal bingo zone. InitScreen clamps the shared bet level and card index
 * in GameVars.bingo to the zone's LevelInfo limits, then shows lotto numbers and picture-reveal
 * progress and wires the bet, card and play buttons. Each button handler changes that shared state
 * and calls Refresh, which recomputes the costs, bonus values and button interactability from it.
 * Play spends gems and moves to the powerups screen, or opens the buy-gems overlay when the player
 * has too few.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Supyrb;

public class Pop_PreLevel : UI_Screen_Base
{
	[SerializeField] [AdvancedInspector.Group("Bonuses")] TextMeshProUGUI text_bonus1;
	[SerializeField] [AdvancedInspector.Group("Bonuses")] TextMeshProUGUI text_bonus2;
	[SerializeField] [AdvancedInspector.Group("Bonuses")] TextMeshProUGUI text_bonus3;
	[SerializeField] [AdvancedInspector.Group("Bonuses")] TextMeshProUGUI text_bonus4;

	[SerializeField] [AdvancedInspector.Group("Bet")] TextMeshProUGUI text_bet_cost;
	[SerializeField] [AdvancedInspector.Group("Bet")] Button button_betLess;
	[SerializeField] [AdvancedInspector.Group("Bet")] Button button_betMore;

	[SerializeField] [AdvancedInspector.Group("Play")] TextMeshProUGUI text_play_cost;
	[SerializeField] [AdvancedInspector.Group("Play")] Button button_play;

	[SerializeField] [AdvancedInspector.Group("Cards")] GameObject[] cardsGOs;
	[SerializeField] [AdvancedInspector.Group("Cards")] TextMeshProUGUI cardsNumText;
	[SerializeField] [AdvancedInspector.Group("Cards")] Button button_cardsLess;
	[SerializeField] [AdvancedInspector.Group("Cards")] Button button_cardsMore;

	[SerializeField] [AdvancedInspector.Group("Picture")] TextMeshProUGUI pictureTitleText;
	[SerializeField] [AdvancedInspector.Group("Picture")] TextMeshProUGUI pictureText;
	[SerializeField] [AdvancedInspector.Group("Picture")] Button button_picture;
	[SerializeField] [AdvancedInspector.Group("Picture")] UI_PictureRevealBox revealerBox;

	[SerializeField] [AdvancedInspector.Group("Other")] TextMeshProUGUI textTitle;

	[SerializeField] [AdvancedInspector.Group("Lotto")] TextMeshProUGUI[] lottoBallNumbers;

	/// <summary>
	/// Zero-based limits derived from the one-based counts in LevelInfo.
	/// </summary>
	int maxBetLevel;
	int minBetLevel;
	int maxNumCardsIndex;
	int minNumCardsIndex;

	void Update()
	{
	}

	public override void InitScreen()
	{
		GameVars.bingo.isPlayingMegaBingo = false;

		LevelInfo levelInfo = GetLevelInfo();

		// The LevelInfo counts start at one, so subtracting 1 gives indices; for example, MinCards
		// 1 and MaxCards 4 give card indices 0 to 3.
		minBetLevel = levelInfo.MinBets - 1;
		maxBetLevel = levelInfo.MaxBets - 1;
		minNumCardsIndex = levelInfo.MinCards - 1;
		maxNumCardsIndex = levelInfo.MaxCards - 1;

		// Only the maximum card index is kept within 0..3, which is one to four cards; the minimum
		// is not clamped.
		if (maxNumCardsIndex < 0) {
			maxNumCardsIndex = 0;
		}
		if (maxNumCardsIndex > 3) {
			maxNumCardsIndex = 3;
		}


		// The minimum is applied before the maximum, so if minBetLevel exceeded maxBetLevel the
		// bet would end at the maximum.
		if (GameVars.bingo.betLevel < minBetLevel) {
			GameVars.bingo.betLevel = minBetLevel;
		}
		if (GameVars.bingo.betLevel > maxBetLevel) {
			GameVars.bingo.betLevel = maxBetLevel;
		}

		// Here the maximum is applied first, so with crossed limits the card index ends at the
		// minimum.
		if (GameVars.bingo.numCardsIndex > maxNumCardsIndex) {
			GameVars.bingo.numCardsIndex = maxNumCardsIndex;
		}
		if (GameVars.bingo.numCardsIndex < minNumCardsIndex) {
			GameVars.bingo.numCardsIndex = minNumCardsIndex;
		}

		InitScreenBase ();

		GameVars.bingo.InitLottoNumbers ();
		// Exactly five balls are filled; stored numbers start at zero and are shown plus one, so a
		// stored 0 reads "1".
		for (int i = 0; i < 5; i++) {
			int num = GameVars.bingo.GetLottoNumbers () [i] + 1;
			lottoBallNumbers [i].text = num.ToString ();
		}

		UIHelper.AddButton (button_picture, PicturePressed, true);
	
		RewardGroup rewardGroup = GetRewardGroup ();
		LevelAndValue levelAndValue = GetLevelAndValue ();

		int levelNum = 0;
		int amtNeeded = 0;
		// For a completed level the previous level's picture is shown and reveal setup is skipped;
		// for example, a complete level 3 shows image 2. Otherwise the current level's picture is
		// set up with its valueNeeded.
		if (levelAndValue.IsComplete (rewardGroup)) {
			levelNum = levelAndValue.level - 1;
		} else {
			levelNum = levelAndValue.level;
			amtNeeded = rewardGroup.GetItem (levelAndValue.level).valueNeeded;
			this.revealerBox.SetupPic (levelNum, amtNeeded);
		}

		this.revealerBox.SetImage (levelNum);

		if (levelAndValue.IsComplete (rewardGroup) == false) {
			this.revealerBox.SetInitialReveals (levelAndValue.value);
		}

		IntVector2 minMax = UI_LevelAndValueBox.GetMinMaxValues (levelAndValue, rewardGroup, true);
		int maxValue = minMax.y;

		textTitle.text = levelInfo.levelName;
		pictureText.text = levelAndValue.value + "/" +maxValue;
		// The picture title is taken from the same levelNum chosen above, so it matches the shown
		// image.
		pictureTitleText.text = GlobalDatabase.GetAsset ().levelInfo [GameVars.bingo.zoneIndex].imageNames [levelNum];

		UpdateBonuses ();

		InitBet ();
		InitPlay ();
		InitCards ();

		Refresh ();

		// The per-level gem spend restarts at zero here; PlayPressed adds to it.
		GameVars.bingo.amtSpentForLevel_Gems = 0;

		AutoPlayer.ScreenHasLoaded (this);
		TNAnalytics.LogScreen (this.name);
	}

	LevelInfo GetLevelInfo()
	{
		return GlobalDatabase.GetAsset().levelInfo[GameVars.bingo.zoneIndex];
	}

	RewardGroup GetRewardGroup()
	{
		return GlobalDatabase.GetAsset().levelInfo[GameVars.bingo.zoneIndex].rewardGroup;
	}

	LevelAndValue GetLevelAndValue()
	{
		// Puzzle-piece progress is built lazily, and a null first entry is taken to mean it was
		// never initialised.
		if (GameVars.bingo.levelNumPuzzlePieces [0] == null) {
			GameVars.bingo.InitLevelNumPuzzlePieces ();
		}

		return GameVars.bingo.levelNumPuzzlePieces [GameVars.bingo.zoneIndex];
	}

	void Refresh()
	{
		UpdateBet ();
		UpdatePlay ();
		UpdateCards ();
		UpdateBonuses ();
	}

	public void PicturePressed(GameObject go)
	{
		GlobalUIController.StartScreen ("pop_scene_picture_revealer");
	}

	void InitCards()
	{
		UIHelper.AddButton (button_cardsLess, CardsLessPressed, true);
		UIHelper.AddButton (button_cardsMore, CardsMorePressed, true);

		// Index 2, three cards, is never used: it is turned into 1 here, and the card handlers
		// step over it.
		if (GameVars.bingo.numCardsIndex == 2) {
			GameVars.bingo.numCardsIndex = 1;
		}
	}

	void CardsLessPressed(GameObject go)
	{
		// Stepping down from index 3 lands on 2, which becomes 1; the result is then kept at or
		// above the minimum.
		GameVars.bingo.numCardsIndex -= 1;

		if (GameVars.bingo.numCardsIndex == 2) {
			GameVars.bingo.numCardsIndex -= 1;
		}

		if (GameVars.bingo.numCardsIndex < minNumCardsIndex) {
			GameVars.bingo.numCardsIndex = minNumCardsIndex;
		}

		Refresh ();
	}

	public void CardsMorePressed(GameObject go)
	{
		// Stepping up from 1 lands on 2, which becomes 3, and is then capped. With a maximum of 2,
		// the trace is 1 → 2 → 3 → capped to 2 → back to 1.
		GameVars.bingo.numCardsIndex += 1;

		if (GameVars.bingo.numCardsIndex == 2) {
			GameVars.bingo.numCardsIndex += 1;
		}

		if (GameVars.bingo.numCardsIndex > maxNumCardsIndex) {
			GameVars.bingo.numCardsIndex = maxNumCardsIndex;
		}

		if (GameVars.bingo.numCardsIndex == 2) {
			GameVars.bingo.numCardsIndex = 1;
		}

		Refresh ();
	}

	void UpdateCards()
	{
		for (int i = 0; i < cardsGOs.Length; i++) {
			// Only the card layout whose position equals the card index is shown.
			cardsGOs [i].SetActive (GameVars.bingo.numCardsIndex == i);
		}

		cardsNumText.text = "Cards: " + (GameVars.bingo.numCardsIndex + 1).ToString();

		button_cardsLess.interactable = true;
		button_cardsMore.interactable = true;
		// Buttons are disabled by equality with the limits, so this relies on the index already
		// lying within them.
		if (GameVars.bingo.numCardsIndex == minNumCardsIndex) {
			button_cardsLess.interactable = false;
		}
		if (GameVars.bingo.numCardsIndex == maxNumCardsIndex) {
			button_cardsMore.interactable = false;
		}
	}

	void InitPlay()
	{
		UIHelper.AddButton (button_play, PlayPressed, true);
	}

	void UpdatePlay()
	{
		text_play_cost.text = GetPlayCost ().ToString ();
	}

	public bool CanPressPlay()
	{
		return GameVars.bingo.GetGems () >= GetPlayCost ();
	}

	public void PlayPressed(GameObject go)
	{
		if (GameVars.bingo.GetGems () < GetPlayCost ()) {
			StartOverlay ("pop_scene_buy_gems_overlay");
			return;
		}

		// Gems are spent, logged and added to the level total before saving, so the saved data
		// holds the spend when the powerups screen starts.
		GameVars.bingo.SpendGems (GetPlayCost () );

		TNAnalytics.SpendCurrency(TNAnalyticsCurrency.Gems,"play_game", GetPlayCost ());

		GameVars.bingo.amtSpentForLevel_Gems += GetPlayCost ();

		GameVars.hasComeFromUI = true;

		SaveData.SaveAll ();

		GlobalUIController.StartScreen ("pop_scene_powerups");
	}

	int  GetPlayCost()
	{
		LevelInfo levelInfo = GetLevelInfo ();
        // Cost is BetCost × (bet level + 1) × card count; for example, BetCost 10, bet level 2 and
        // index 3 give 10 × 3 × 4 = 120.
        int cost = levelInfo.BetCost * (GameVars.bingo.betLevel + 1);
		cost *= GameVars.bingo.numCardsIndex + 1;

		return cost;
	}

	void InitBet()
	{
		UIHelper.AddButton (button_betLess,BetLessPressed, true);
		UIHelper.AddButton (button_betMore, BetMorePressed, true);
	}

	void UpdateBet()
	{
	
		LevelInfo levelInfo = GetLevelInfo ();

		int betCost = levelInfo.BetCost * (GameVars.bingo.betLevel+1);
		text_bet_cost.text = betCost.ToString ();

		button_betLess.interactable = true;
		button_betMore.interactable = true;
		if (GameVars.bingo.betLevel == minBetLevel) {
			button_betLess.interactable = false;
		}
		if (GameVars.bingo.betLevel == maxBetLevel) {
			button_betMore.interactable = false;
		}
	}

	void BetLessPressed(GameObject go)
	{
		LevelInfo levelInfo = GetLevelInfo ();

		// The bet moves in steps of BetIncrement and is clamped, so a step past a limit stops at
		// that limit.
		GameVars.bingo.betLevel -= levelInfo.BetIncrement;
		if (GameVars.bingo.betLevel < minBetLevel) {
			GameVars.bingo.betLevel = minBetLevel;
		}

		Refresh ();
	}

	public void BetMorePressed(GameObject go)
	{
		LevelInfo levelInfo = GetLevelInfo ();

		GameVars.bingo.betLevel += levelInfo.BetIncrement;
		if(GameVars.bingo.betLevel > maxBetLevel){
			GameVars.bingo.betLevel = maxBetLevel;
		}

		Refresh ();
	}

	void UpdateBonuses()
	{
		LevelInfo levelInfo = GetLevelInfo ();

        // Each line score is scaled by bet level + 1, and the sum is multiplied by the card count;
        // for example, scores 5, 10 and 20 at bet level 1 give 10, 20 and 40, and with two cards
        // the total is 140.
        int line1Score = levelInfo.LineScore1 * (GameVars.bingo.betLevel + 1);
        int line2Score = levelInfo.LineScore2 * (GameVars.bingo.betLevel + 1);
        int line3Score = levelInfo.LineScore3 * (GameVars.bingo.betLevel + 1);
        int totalScore = line1Score + line2Score + line3Score;
		totalScore *= GameVars.bingo.numCardsIndex + 1;

		text_bonus1.text = line3Score.ToString();
		text_bonus2.text = line2Score.ToString();
		text_bonus3.text = line1Score.ToString();
		text_bonus4.text = totalScore.ToString();
	}
}
