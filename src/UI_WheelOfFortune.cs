/*
 * Runs a twelve-segment prize wheel screen. The player picks a bet level from the wheel-of-fortune
 * table and pays that level's spin cost in cash. Update then drives the spin through a small state
 * machine until the wheel slows below a threshold. The stopped angle maps to a segment, whose
 * reward type and amount are awarded, saved and shown in a popup; pressing the popup returns the
 * wheel to its idle drift. InitWheel must run whenever the bet level changes, because segment
 * amounts come from the current bet entry, and Refresh then re-syncs the bet buttons, cost text
 * and star progress.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using AdvancedInspector;

using System.Collections.Generic;

public class UI_WheelOfFortune : UI_Screen_Base 
{	
	/// <summary>
	/// The values double as indices into typeRewardAmts, segColors and typeSprites, so each of
	/// those lists needs an entry for all five values, in this order.
	/// </summary>
	private enum RewardType
	{
		None,
		Gem,
		XP,
		Star,
		Cash,
	}
	
	[SerializeField] [Group("ProgressLinks")]
	Pop_RewardOverlay 		rewardOverlayPrefab;
	
	[SerializeField] [Group("ProgressLinks")]
	Canvas					canvas;

	[SerializeField] [Group("ProgressLinks")]
	private		UI_LevelAndValueBox		levelAndValueBox;

	[SerializeField] [Group("ProgressLinks")]
	private		UI_RewardHolder			rewardHolder;

	// bet
	[SerializeField] [Group("Bet")]
	private		TextMeshProUGUI			text_bet_cost;
	[SerializeField] [Group("Bet")]
	private		TextMeshProUGUI			text_next_unlock;

	[SerializeField] [Group("Bet")]
	private		Button					button_betLess;
	[SerializeField] [Group("Bet")]
	private		Button					button_betMore;

	[SerializeField] [Group("Links")]
	AudioPlayerGroup		audioGroup;

		
	[SerializeField] [Group("Links")]
	Button		buttonSpin;

	[SerializeField] [Group("Links")]
	private GameObject			wheelGO;
	
	[SerializeField] [Group("Links")]
	private GameObject			popupGO;
	
	[SerializeField] [Group("Links")]
	private TextMeshProUGUI			popupAmtText;
	
	[SerializeField] [Group("Links")]
	private TextMeshProUGUI			popupTitleText;
	
	[SerializeField] [Group("Links")]
	private GameObject				popupWinInfoGO;
	
	[SerializeField] [Group("Links")]
	Image				popupImage;

	[SerializeField] [Group("Links")]
	Button				buttonPopup;

	[SerializeField] [Group("Links")]
	private TextMeshProUGUI			spinCostText;
	
	[SerializeField] [Group("SpinSettings")] 
	float preStartVel;
	
	[SerializeField] [Group("SpinSettings")]
	float startVel;

	[SerializeField] [Group("SpinSettings")]
	float spinTime;

	[SerializeField] [Group("SpinSettings")]
	float spinRandomTime;

	[SerializeField] [Group("SpinSettings")]
	float decel;

	[SerializeField] [Group("SpinSettings")]
	float minVel;

	// Held links
 	[SerializeField] [Group("Links")]
		TextMeshProUGUI[]	segTexts;	// 12
	
 	[SerializeField] [Group("Links")]
		Image[]	segImages;	// 12

	 [SerializeField] [Group("Links")]
	Image[]	segBackImages;	// 12
	
	[SerializeField] [Group("Settings")]
	 Sprite[]	typeSprites;
	
	/// <summary>
	/// Needs at least 12 entries, because InitWheel and CalculateSegment index it by segment.
	/// </summary>
	[SerializeField] [Group("PerSpinSettings")]
		List<RewardType>				segRewards;	// 12
	
	/// <summary>
	/// Indexed by RewardType, not by segment. InitWheel overwrites entries 1 to 4 from the current
	/// bet and leaves entry 0 as serialized.
	/// </summary>
	[SerializeField] [Group("PerSpinSettings")]
		List<int>	 typeRewardAmts;	// 12

	[SerializeField] [Group("Settings")]
		List<Color> segColors;

	// visible states
	List<int>				segValues;

	// logic
	float angle;
	float vel;
	int currentSegment;
	int currentSegmentValue;
	RewardType currentSegmentType;
	/// <summary>
	/// Spin phase: 0 is the idle drift at preStartVel, 1 is full speed until the timer runs out, 2
	/// is decelerating, and 3 is stopped until the popup is pressed.
	/// </summary>
	int state;
	/// <summary>
	/// Seconds left in state 1.
	/// </summary>
	float timer;

	/// <summary>
	/// Bounds of the bet table's indices, used to clamp the bet level and to disable the bet
	/// buttons at either end.
	/// </summary>
	int	minBetLevel;
	int	maxBetLevel;


	public override void InitScreen()
	{
		InitScreenBase();

		minBetLevel = 0;
		maxBetLevel = GlobalDatabase.GetAsset().bingoGlobalDatabase.wheelOfFortuneValues.Count-1;

		InitBet();

		// Builds segValues before the first Update, which reads them through CalculateSegment.
		InitWheel();
			
		// add button presses
		UIHelper.AddButton(buttonSpin, SpinPressed, true);
		UIHelper.AddButton(buttonPopup, PopupPressed, true);

		rewardHolder.InitFromController( GetRewardGroup(), "Stars" );
		
		Reset();
		Refresh();
		
		TNAnalytics.LogScreen(this.name);
	
		// The banner shows only when the remote config flag is true; OnDestroy hides it again.
		if(FirebaseHelper.GetRemoteConfigValue("show_bannerad_spinner").BooleanValue){
			AdmobSplashscreenHandler.Admob_ShowBanner(true);
		}
	}

	private void OnDestroy()
    {
		AdmobSplashscreenHandler.Admob_ShowBanner(false);
    }

	/// <summary>
	/// Returns the XP level required by the next bet entry, or -1 when the current bet is the last
	/// one. For example, with 4 entries and bet level 3, 3+1 &gt;= 4 gives -1.
	/// </summary>
	int GetNextXpUnlockLevel()
	{
		if(GameVars.bingo.wheelOfFortuneBetLevel+1 >= GlobalDatabase.GetAsset().bingoGlobalDatabase.wheelOfFortuneValues.Count )
		{
			return -1;
		}
			
		JsonImport_WheelOfFortuneValueItem thebet = GlobalDatabase.GetAsset().bingoGlobalDatabase.wheelOfFortuneValues[GameVars.bingo.wheelOfFortuneBetLevel+1];
		return thebet.XpLevel;	
	}

	int GetSpinCost()
	{
		JsonImport_WheelOfFortuneValueItem thebet = GlobalDatabase.GetAsset().bingoGlobalDatabase.wheelOfFortuneValues[GameVars.bingo.wheelOfFortuneBetLevel];
		return thebet.SpinCost;	
	}

	/// <summary>
	/// Fills all 12 segments from the current bet's awards. Segment i gets the amount, colour and
	/// sprite for its reward type, and a None segment hides both its text and icon. XP amounts are
	/// always 0 here.
	/// </summary>
	void InitWheel()
	{
		JsonImport_WheelOfFortuneValueItem thebet = GlobalDatabase.GetAsset().bingoGlobalDatabase.wheelOfFortuneValues[GameVars.bingo.wheelOfFortuneBetLevel];

		typeRewardAmts[1] = thebet.GemAward;
		typeRewardAmts[2] = 0;
		typeRewardAmts[3] = thebet.StarAward;
		typeRewardAmts[4] = thebet.CoinAward;

		// set values
		segValues = new List<int>();
		for( int i=0; i<12; i++ )
		{
			int valueForSeg = typeRewardAmts[(int)segRewards[i]];

			segValues.Add(valueForSeg);

			segBackImages[i].color = segColors[(int)segRewards[i]];
				
			// set text value
			segTexts[i].text = segValues[i].ToString();
			
			segImages[i].sprite = typeSprites[(int)segRewards[i]];
			segImages[i].enabled = true;

			if(segRewards[i] == RewardType.None ) // no icon
			{
				segTexts[i].text = string.Empty;
				segImages[i].enabled = false;
			}

			
		}
	}

	void Refresh()
	{
		RefreshRewardGroupAndValueBox();

		UpdateBet();
		spinCostText.text = GetSpinCost().ToString();
		
		text_next_unlock.text = string.Empty;
		int xp = GameVars.bingo.GetXPLevel();

		int nextUnlock = GetNextXpUnlockLevel();

		// The hint shows only when a higher bet exists and the player's XP level is still below
		// its requirement.
		if( nextUnlock != -1 && xp < nextUnlock)
		{
			text_next_unlock.text = "unlock next bet at xp level " + nextUnlock;
		}
	}

	/// <summary>
	/// Returns to the idle drift without touching angle, so the wheel keeps its current position.
	/// </summary>
	void Reset()
	{
		vel = preStartVel;

		state = 0;

		popupGO.SetActive(false);
		SetSpinActive(true);
	}
	
	void Update()
	{
		// Outside a final build, holding Z, X, C or V adds 10, 20, 40 or 80 degrees per second in
		// every state. R returns to the idle drift.
		if(!SKUHelper.IsFinal() && Input.GetKey(KeyCode.Z))
		{	
			angle += 10 * Time.deltaTime;
		}
		if(!SKUHelper.IsFinal() && Input.GetKey(KeyCode.X))
		{	
			angle += 20 * Time.deltaTime;
		}
		
		if(!SKUHelper.IsFinal() && Input.GetKey(KeyCode.C))
		{	
			angle += 40 * Time.deltaTime;
		}
		
		if(!SKUHelper.IsFinal() && Input.GetKey(KeyCode.V))
		{	
			angle += 80 * Time.deltaTime;
		}
		
		if(!SKUHelper.IsFinal() && Input.GetKey(KeyCode.R))
		{	
			SetSpinActive(true);
			Reset();
		}
		
		if( state == 0)
		{
			angle += vel * Time.deltaTime;
		}
		else if( state == 1 )
		{
			// Full speed for the timer's length, which SpinPressed sets to spinTime plus a random
			// extra.
			angle += vel * Time.deltaTime;
			
			timer -= Time.deltaTime;
			if( timer <= 0)
			{
				state = 2;
			}
		}
		else if( state == 2 )
		{
			angle  += vel * Time.deltaTime;
			
			// Linear slowdown. Once speed drops below minVel it snaps to 0, and the segment is
			// read before WheelStopped awards it, so the prize matches this frame's angle.
			vel -= decel * Time.deltaTime;
			if( vel < minVel )
			{
				vel = 0;
				state = 3;
				
				CalculateSegment();
				WheelStopped();
			}
		}

		// Rotation is around the z axis, in degrees.
		wheelGO.transform.localRotation = Quaternion.Euler(0, 0, angle);

		int prevSeg = currentSegment;

		// Runs in every state, so currentSegment always tracks the shown angle; a change outside
		// the idle state plays a tick.
		CalculateSegment();

		if(state != 0 && prevSeg != currentSegment )
		{
			audioGroup.Play("SpinTick");
		}
	}

	/// <summary>
	/// Shows the popup and awards the prize of the segment read when the wheel stopped. A None
	/// segment gets the no-win title, and no award branch matches it.
	/// </summary>
	void WheelStopped()
	{
		popupGO.SetActive(true);
		
		popupAmtText.text = "x" + currentSegmentValue.ToString();
		popupImage.sprite = typeSprites[(int)currentSegmentType];
		
		popupWinInfoGO.SetActive(false);
		popupTitleText.text = "NO WIN THIS TIME";
		
		if(currentSegmentType != RewardType.None )
		{
			popupTitleText.text = "CONGRATS!";
			popupWinInfoGO.SetActive(true);	

			audioGroup.Play("Win");
		}else{
			audioGroup.Play("NoWin");
		}

		// award win
		Debug.Log("won " + currentSegmentValue.ToString() + " " + currentSegmentType.ToString() );
		
		bool starAwardFirstStar = false;

		if( currentSegmentType == RewardType.Cash )
		{
			GameVars.AddCash(currentSegmentValue); 
			TNAnalytics.GainCurrency(TNAnalyticsCurrency.Coins, "wheel_of_fortune", currentSegmentValue);
		}
		
		if( currentSegmentType == RewardType.Gem )
		{
			GameVars.bingo.AddGems( currentSegmentValue);
			TNAnalytics.GainCurrency(TNAnalyticsCurrency.Gems, "wheel_of_fortune", currentSegmentValue);
		}

		if( currentSegmentType == RewardType.Star )
		{
			// The call returns true when the stars reach a new reward level; that level's item is
			// then shown after saving.
			if( GetLevelAndValue().AddValueWithRewardGroup(currentSegmentValue, GetRewardGroup(), false) )
			{
				starAwardFirstStar = true;
			}
		}

		if( currentSegmentType == RewardType.XP )
		{
			GameVars.bingo.xp += currentSegmentValue;
		}

		// save
		SaveData.SaveAll();

		TNAnalytics.LogEvent("WheelOfFortune", "Earned", currentSegmentValue.ToString());
			
		// Runs after awarding, so the star box, bet buttons and unlock hint reflect the new totals
		// and XP.
		Refresh();

		// reward pop up

		if(starAwardFirstStar)
		{
			// level counts from 1 while items is 0-based, so level 1 shows items[0].
			RewardItem rewardItem = GetRewardGroup().items[GetLevelAndValue().level-1];

			Pop_RewardOverlay reward = Instantiate(rewardOverlayPrefab);
			
			reward.InitFromButton(canvas.transform, "Star Award!", rewardItem);
		}
	}
	
	void SetSpinActive(bool active)
	{
		buttonSpin.gameObject.SetActive(active);
	}
		
	bool CanAffordSpin()
	{
		if(GameVars.GetCash() >= GetSpinCost()) return true;
		return false;
	}
	
	void PopupPressed(GameObject go)
	{
		popupGO.SetActive(false);
		SetSpinActive(true);
		
		Reset();
	}
	
	/// <summary>
	/// Each segment spans 30 degrees and is centred on a multiple of 30, so half a segment is added
	/// before dividing. Angle 50 gives 65 and floor(65/30) = 2; angle 350 gives 365 % 360 = 5,
	/// which is segment 0. The clamps keep the index within 0 to 11 when the remainder is negative
	/// or sits at the edge.
	/// </summary>
	void CalculateSegment()
	{
		// calculate segment idx
		float numSegments = 12;
		float eachSeg = 360 / numSegments;
		float halfSeg = eachSeg * 0.5f;

		float offsetAngle = (angle + halfSeg) % 360;

		float idx = Mathf.Floor(offsetAngle/ eachSeg);
		if(idx < 0 ) idx = 0;
		if(idx > numSegments-1) idx = numSegments-1;	

		currentSegment = (int) idx;

		currentSegmentValue = segValues[currentSegment];
		currentSegmentType = segRewards[currentSegment];
	}

	/// <summary>
	/// Without enough cash, the buy-coins overlay opens and nothing else changes. Otherwise the
	/// spin runs for spinTime plus a random 0 to spinRandomTime seconds, and the cost is charged at
	/// the current bet level.
	/// </summary>
	public void SpinPressed(GameObject go)
	{
		if(!CanAffordSpin())
		{
			GlobalUIController.StartOverlayDontCallThisDirectly("pop_scene_buy_coins_overlay", null );
			return;
		}

		state = 1;
		timer = spinTime;
		timer += TNRandom.RandBetweenFloat(0, spinRandomTime );
		vel = startVel;

		SetSpinActive(false);
		// The bet stays as paid until the wheel stops; WheelStopped's Refresh enables the bet buttons again.
		button_betLess.interactable = false;
		button_betMore.interactable = false;

		GameVars.SpendCash(GetSpinCost());	
		TNAnalytics.SpendCurrency(TNAnalyticsCurrency.Coins, "wheel_of_fortune_spin",GetSpinCost());

		audioGroup.Play("SpinStart");

	}

	void RefreshRewardGroupAndValueBox()
	{
		LevelAndValue lv = GetLevelAndValue();
		RewardGroup  rewards = GetRewardGroup();

		levelAndValueBox.InitFromController("Star Awards", lv, rewards, false );

		rewardHolder.UpdateFromController( lv );
	}

	RewardGroup GetRewardGroup()
	{
		return GlobalDatabase.GetAsset().wheelOfFortuneRewardGroup;
	}

	LevelAndValue GetLevelAndValue()
	{
		return GameVars.bingo.Stars_levelAndValue;
	}

	void InitBet()
	{
		// listen for ui button
		UIHelper.AddButton(button_betLess, BetLessPressed, true);
		UIHelper.AddButton(button_betMore, BetMorePressed, true);
	}

	/// <summary>
	/// Both bet buttons start enabled and are disabled at the table's ends. Bet-more also needs the
	/// XP level to reach the next entry's requirement, which GetNextXpUnlockLevel only returns when
	/// not at the end, hence the interactable check first.
	/// </summary>
	void UpdateBet()
	{
		
		JsonImport_WheelOfFortuneValueItem thebet = GlobalDatabase.GetAsset().bingoGlobalDatabase.wheelOfFortuneValues[GameVars.bingo.wheelOfFortuneBetLevel];
		int betCost = thebet.SpinCost;
		text_bet_cost.text = betCost.ToString();

		button_betLess.interactable = true;
		button_betMore.interactable = true;
		
		if( GameVars.bingo.wheelOfFortuneBetLevel == minBetLevel ) button_betLess.interactable = false;
		if( GameVars.bingo.wheelOfFortuneBetLevel == maxBetLevel ) button_betMore.interactable = false;
		
		if( button_betMore.interactable )
		{
			int xpLevel = GameVars.bingo.GetXPLevel();
			int unlockXp = GetNextXpUnlockLevel();
			
			if(xpLevel >= unlockXp )
			{
				button_betMore.interactable = true;
			}
			else
			{
				button_betMore.interactable = false;
			}
		}
	}

	/// <summary>
	/// Clamps the level at 0, then rebuilds the wheel amounts for the new bet before refreshing the
	/// labels and buttons.
	/// </summary>
	void BetLessPressed(GameObject go)
	{
		GameVars.bingo.wheelOfFortuneBetLevel--;
		
		if(GameVars.bingo.wheelOfFortuneBetLevel <0 )GameVars.bingo.wheelOfFortuneBetLevel =0; 

		InitWheel();

		Refresh();
	}	

	/// <summary>
	/// Clamps the level at maxBetLevel; the XP requirement is enforced only through the button
	/// state set in UpdateBet.
	/// </summary>
	void BetMorePressed(GameObject go)
	{
		GameVars.bingo.wheelOfFortuneBetLevel++;
		
		if(GameVars.bingo.wheelOfFortuneBetLevel > maxBetLevel ) GameVars.bingo.wheelOfFortuneBetLevel = maxBetLevel; 

		InitWheel();

		Refresh();
	}
}
