/*
 * Spawns and drives the bingo ball pit. InitFromController builds every ball (numbered, bonus,
 * bad, powerup and gallery token) into balls and closes the hole door. UpdateFromController then
 * runs each frame to step the balls and fade the door. While the hole is open and empty, it also
 * drops into the hole one ball lying within holeRadius of it. BallHasBeenAcceptedOrRejected shuts
 * the door and starts doorClosedTimer, and the countdown of that timer reopens the door.
 * RemoveBallSelection deactivates a random share of the numbered balls that appear on no card.
 */
using UnityEngine;
using AdvancedInspector;
using System.Collections.Generic;

public class BingoBallsHolder : MonoBehaviour {

	[SerializeField][Group("Prefabs")]
	private BingoBall ballPrefab;

	[SerializeField][Group("Settings")]
	public float gravity;
	[SerializeField][Group("Settings")]
	public float yvel0;
	[SerializeField][Group("Settings")]
	public float yvel1;

	[SerializeField][Group("Settings")]
	public float xvel0;
	[SerializeField][Group("Settings")]
	public float xvel1;

	public const int numNumberedBalls = 90;
	/// <summary>
	/// InitBalls sets this to zero for Mega Bingo, and nothing in this class sets it back.
	/// </summary>
	int numBonusBalls = 5;
	[SerializeField][Group("Settings")]
	float holeRadius;

	[SerializeField][Group("Links")]
	public Transform generatedBallHolder;
	[SerializeField][Group("Links")]
	public Transform holeTransform;
	[SerializeField][Group("Links")]
	public Transform cornerMarker1;
	[SerializeField][Group("Links")]
	public Transform cornerMarker2;
	[SerializeField][Group("Links")]
	public Transform centreMarker;
	[SerializeField][Group("Links")]
	public float radius;
	[SerializeField][Group("Links")]
	public float radialBallSpeedA;
	[SerializeField][Group("Links")]
	public float radialBallSpeedB;
	[SerializeField][Group("Links")]
	public float radialBounceOffset;

	[SerializeField][Group("Door")]
	public SpriteRenderer doorSpriteRenderer;

	[SerializeField][Group("Door")]
	public SpriteAnimController doorSpriteAnimController;

	[SerializeField][Group("Door")]
	public float doorFadeSpeed;

	float doorTimeBetweenBalls;
	/// <summary>
	/// The door sprite is shown at 1 and faded at 0; UpdateBallHole moves it toward the state held
	/// in holeIsOpen.
	/// </summary>
	float doorAlpha;
	float doorClosedTimer;
	bool holeIsOpen;

	public List<BingoBall> balls;
	
	/// <summary>
	/// Builds the world-space rectangle spanned by the two corner markers, whichever corner each
	/// one is. With markers at (3,5) and (1,2), the swaps give x0=1 and y0=2, and the result is
	/// Rect(1, 2, 2, 3).
	/// </summary>
	public Rect GetRect() {
		
		float x0 = cornerMarker1.position.x;
		float x1 = cornerMarker2.position.x;
		
		float y0 = cornerMarker1.position.y;
		float y1 = cornerMarker2.position.y;
		
		if (x1 < x0) {
			TNUtils.SwapFloat(ref x0, ref x1);
		}
		if (y1 < y0) {
			TNUtils.SwapFloat(ref y0, ref y1);
		}
		
		float w = x1 - x0;
		float h = y1 - y0;
		
		return new Rect(x0, y0, w, h);
	}

	/// <summary>
	/// Counts balls still in play or sitting in the hole, so AreAllBallsGone turns true once no
	/// ball is in either state.
	/// </summary>
	public int GetNumBallsActive() {
		int num = 0;
		for (int i = 0; i < balls.Count; i++) {
			if (balls[i].IsInPlay() || balls[i].IsInHole()) {
				num++;
			}
		}
		return num;
	}

	public bool AreAllBallsGone() {
		return GetNumBallsActive() == 0;
	}

	/// <summary>
	/// The hole starts closed with doorClosedTimer at zero, so the countdown in
	/// UpdateFromController cannot open it; the first opening needs an OpenBallHole(true) call.
	/// </summary>
	public void InitFromController(float _doorCloseTime) {
		doorTimeBetweenBalls = _doorCloseTime;
		InitBalls ();
		doorAlpha = 1.0f;
		OpenBallHole (false);
		doorClosedTimer = 0;
	}

	/// <summary>
	/// Matches number balls on ballIndex, as FindNumberBall does; other ball types that share
	/// the index stay.
	/// </summary>
	public void RemoveBall(int index) {
		for (int i = 0; i < balls.Count; i++) {
			if (balls[i].type == BingoBall.Type.Number && balls[i].ballIndex == index) {
				balls[i].SetInactive();
			}
		}
	}

	public BingoBall FindNumberBall(int ballNumberIndex) {
		for (int i = 0; i < balls.Count; i++) {
			BingoBall b = balls[i];
			if (b.type == BingoBall.Type.Number && b.ballIndex == ballNumberIndex) {
				return b;
			}
		}
		return null;
	}

	/// <summary>
	/// Numbered balls are added first, so numbered ball i sits at balls[i] with ballIndex i, which
	/// RemoveBallSelection depends on. Every other type restarts its ballIndex at zero.
	/// </summary>
	void InitBalls() {

		LevelController_Bingo lc = LevelController_Bingo.Inst();
		BingoGlobalDatabase bgd = GlobalDatabase.GetAsset ().bingoGlobalDatabase;

		int num_powerups;
		num_powerups = GameVars.bingo.levelPowerups.Count;

		int num_bad;
		num_bad = bgd.BadBallsPerLevel;

		int num_gallery_tokens;
		// One batch of token balls per card: with numCardsIndex 2 (three cards) and
		// TokenBallsPerCard 2, this gives 6.
		num_gallery_tokens = bgd.TokenBallsPerCard * (GameVars.bingo.numCardsIndex + 1);

		int num_tokens_per_token_ball = bgd.TokensPerTokenBall;

		balls = new List<BingoBall> ();
		BingoBall ball;

		for (int i = 0; i < numNumberedBalls; i++) {
			ball = Instantiate(ballPrefab);
			ball.InitFromController(this, i, BingoBall.Type.Number, 0);
			balls.Add(ball);
		}

		// Mega Bingo drops the bonus balls here and adds five extra bad balls below.
		if (GameVars.bingo.isPlayingMegaBingo) {
			numBonusBalls = 0;
		}

		for (int i = 0; i < numBonusBalls; i++) {
			ball = Instantiate(ballPrefab);
			ball.InitFromController(this, i, BingoBall.Type.Bonus, 0);
			balls.Add(ball);
		}

		if (GameVars.bingo.isPlayingMegaBingo) {
			num_bad += 5;
		}

		for (int i = 0; i < num_bad; i++) {
			ball = Instantiate(ballPrefab);
			ball.InitFromController(this, i, BingoBall.Type.Bad, 0);
			balls.Add(ball);
		}

		for (int i = 0; i < num_powerups; i++) {
			ball = Instantiate(ballPrefab);
			// Powerup balls carry their index from the level list as the extra argument; the other
			// types pass 0.
			int powerup_index = GameVars.bingo.levelPowerups[i];
			ball.InitFromController(this, i,BingoBall.Type.Powerup, powerup_index);
			balls.Add(ball);
		}

		for (int i = 0; i < num_gallery_tokens; i++) {
			ball = Instantiate(ballPrefab);
			ball.InitFromController(this, i, BingoBall.Type.GalleryToken, 0);
			ball.numTokens = num_tokens_per_token_ball;
			balls.Add(ball);
		}

	}


	public void AddBallIn(BingoBall ball) {
		ball.ReInsert();
	}

	void UpdateBallHole() {

		// Alpha moves at doorFadeSpeed per second and is clamped to 0..1, so with speed 2 a full
		// fade takes half a second. The same value drives both the sprite alpha and the animation
		// frame.
		float vel = doorFadeSpeed;

		if (holeIsOpen) {
			doorAlpha -= Time.deltaTime * vel;
		}else {
			doorAlpha += Time.deltaTime * vel;
		}

		if (doorAlpha < 0) {
			doorAlpha = 0;
		}
		if (doorAlpha > 1) {
			doorAlpha = 1;
		}

		Color c = doorSpriteRenderer.color;
		c.a = doorAlpha;
		doorSpriteRenderer.color = c;
	
		doorSpriteAnimController.SetNormalizedFrame (doorAlpha);
	}

	public void OpenBallHole(bool open) {
		holeIsOpen = open;
	}

	public void UpdateFromController(float dt) {

		int num = balls.Count;
		int i;

		for (i = 0; i < num; i++) {
			balls[i].UpdateFromController(dt);
		}

		UpdateBallHole();
		
		if (holeIsOpen == false) {

			// Counts down only while the hole is closed; the hole reopens once the timer drops
			// below zero.
			if (doorClosedTimer > 0) {
				doorClosedTimer -= dt;
				if (doorClosedTimer < 0) {
					doorClosedTimer = 0;
					OpenBallHole(true);
				}
			}
		}

		LevelController_Bingo lc = LevelController_Bingo.Inst();
		bool ball_in_hole = lc.bingoInfo.IsBallInHole ();

		List<BingoBall> possible_balls = new List<BingoBall> ();
		BingoBall b = null;

		// only if the hole is open...
		if (holeIsOpen == true && ball_in_hole == false) {

			// check all balls to see if one or more of them are close to the hole
					
			float d;
			Vector2 hole_pos = new Vector2 (holeTransform.position.x, holeTransform.position.y);

			num = balls.Count;
			for (i = 0; i < num; i++) {
			   
				b = balls[i];

				// Balls with bringOnTimer above zero are skipped. The distance test uses x and y
				// only and is strict, so a ball exactly holeRadius away does not count.
				if (b.IsInPlay() == true && b.bringOnTimer <= 0) {

					Vector2 ball_pos = new Vector2(b.transform.position.x, b.transform.position.y);
					d = Vector2.Distance(ball_pos, hole_pos);
					
					if (d < holeRadius) {
						possible_balls.Add(b);
					}
				}
				
			}
		}

		//if ball in hole - set that ball to "picked"

		if (possible_balls.Count > 0) {

			// One candidate is chosen at random. The ball, the lotto card, the info panel and the
			// level controller are then told, in that order.
			int index = TNRandom.RandBetweenInt(0, possible_balls.Count-1);
			b = possible_balls[index];
			b.GoneInHole();
			lc.lottoCard.BallAppeared(b);
			lc.bingoInfo.SetCurrentBall(b);
			lc.PlayBallGoneInHole(b);

			lc.ReactionTime_BallAdded();
			lc.ShowColumnHighlight(b);
		}
	}

	/// <summary>
	/// Arms doorClosedTimer with the delay given to InitFromController, so the next ball can fall
	/// only after that delay.
	/// </summary>
	public void BallHasBeenAcceptedOrRejected() {
		OpenBallHole (false);
		doorClosedTimer = doorTimeBetweenBalls;
	}

	public void RemoveBallSelection() {

		LevelController_Bingo lc = LevelController_Bingo.Inst();

		List<int> occupiedBallNumbers = new List<int>();

		// A number used on two cards is collected twice; the second Remove below then finds
		// nothing and changes nothing.
		for (int i = 0; i < lc.bingoCards.Count; i++) {				
			List<BingoCardNumber> numbers = lc.bingoCards[i].GetAllOccupiedNumbers();
			foreach (BingoCardNumber n in numbers) {
				occupiedBallNumbers.Add(n.cardIndex);
			}
		}

		List<int> unoccupiedBallNumbers = new List<int>();

		// The list index stands for the ball number here, which matches ballIndex only because
		// numbered balls fill the start of the list.
		for (int i = 0; i < balls.Count; i++) {
			if (balls[i].type == BingoBall.Type.Number) {
				unoccupiedBallNumbers.Add(i);
			}
		}

		foreach (int n in occupiedBallNumbers) {
			unoccupiedBallNumbers.Remove(n);
		}

		int db_num;

		db_num = 0;
		// Card counts outside 1 to 4 leave the limit at 0, so nothing is removed. The limit is
		// capped at half the unused numbers: 2 cards holding 30 numbers leave 60 unused, so at
		// most 30 are removed.
		if (lc.bingoCards.Count == 1) {db_num = GlobalDatabase.GetAsset ().bingoGlobalDatabase.MaxBallsRemoved1;}
		if (lc.bingoCards.Count == 2) {db_num = GlobalDatabase.GetAsset ().bingoGlobalDatabase.MaxBallsRemoved2;}
		if (lc.bingoCards.Count == 3) {db_num = GlobalDatabase.GetAsset ().bingoGlobalDatabase.MaxBallsRemoved3;}
		if (lc.bingoCards.Count == 4) {db_num = GlobalDatabase.GetAsset ().bingoGlobalDatabase.MaxBallsRemoved4;}

		int num_available_balls_not_on_card = unoccupiedBallNumbers.Count;

		if (db_num > (num_available_balls_not_on_card/2) ) {
			db_num = (num_available_balls_not_on_card/2);
		}

		TNUtils.Shuffle(unoccupiedBallNumbers, 1000);

		for (int i = 0; i < db_num; i++) {
			RemoveBall (unoccupiedBallNumbers [i]);
		}

	}
}
