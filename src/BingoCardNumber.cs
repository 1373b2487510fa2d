/*
 * Drives one cell of a bingo grid, either a numbered cell or a bonus cell. The cell is placed from
 * the first card's or the bonus layout's spacing, and it shows a number sprite plus an optional
 * sticker and mega token. SetChecked starts a check animation and sends any sticker flying to the
 * repository marker. The owner must call UpdateFromController every frame to advance both
 * animations. The owner calls an Init method first, because it sets the type, grid coordinates and
 * parent that positioning and updates read.
 */
using UnityEngine;
using DG.Tweening;
using System;
using AdvancedInspector;

[AdvancedInspector.Inspect]
public class BingoCardNumber : MonoBehaviour
{
	[SerializeField] [Group("Links")] private Pop_Buyables buyablesDatabase;

	[SerializeField] [Group("NonSprite")] private SpriteRenderer checkSpriteRenderer;
	[SerializeField] [Group("NonSprite")] private GameObject checkGO;
	[SerializeField] [Group("NonSprite")] private GameObject checkHolderGO;
	[SerializeField] [Group("NonSprite")] private GameObject textSpriteGO;

	[SerializeField] [Group("Sprite")] private SpriteRenderer megaToken_SPR;
	[SerializeField] [Group("Sprite")] private SpriteRenderer sticker_SPR;
	[SerializeField] [Group("Sprite")] private SpriteRenderer numberText_SPR;

	[SerializeField] private GameObject textSpriteScalerGO;

	[SerializeField] private AnimationCurve checkAnimCurve;
	[SerializeField] private AnimationCurve stickerVelCurve;
	[SerializeField] private AnimationCurve daubMoveVelCurve;
	[SerializeField] private float checkTimerMax;
	[SerializeField] private float checkAlphaTimerMax;

	/// <summary>
	/// Parent card transform; the cell is reparented under it and positioned in its local space.
	/// </summary>
	private Transform 	card;

	[HideInInspector]
	public Type			type;
	[HideInInspector]
	public int 			cardIndex;
	/// <summary>
	/// One-based number for the cell, so a cardIndex of 0 gives 1.
	/// </summary>
	int 				cardNumber;
	float 				gridX, gridY;

	bool 				isChecked;
	bool 				isMarked;
	public bool 		isLastOnLine;
	[HideInInspector]
	public bool 		isOccupied;
	
	public bool 		hasSticker;
	/// <summary>
	/// Sticker state: 0 is idle, 1 is flying to the repository marker, and 2 means the sticker
	/// object has been destroyed.
	/// </summary>
	int 				stickerState;
	float 				stickerTimer;
	Vector3 			stickerFromPos;
	Vector3 			stickerToPos;

	public int 			stickerIndex;

	public bool 		hasMegaToken;

	Vector3 			checkToPos;
	Vector3				checkFromPos;
	float				checkMoveTimer;
	float				checkMoveTimerMax;
	
	/// <summary>
	/// Check state: 0 is idle, 1 means the check animation is running, and 2 means the bounce has
	/// finished and particles have been spawned.
	/// </summary>
	int 				checkState;

	float				checkTimer;
	float				checkAlphaTimer;

	public enum Type
	{
		Number,
		Bonus,
	}
	public int GetRowIndex()
	{
		return (int)gridY;
	}
	public void InitNumberCardFromController(Transform _holder, int _gridX, int _gridY, int _cardIndex, bool _activeSlot)
	{
		isOccupied = _activeSlot;
		card 	= _holder;
		cardIndex = _cardIndex;
		// The number sprite is looked up by cardIndex, and an out-of-range index falls back to the
		// first sprite.
		cardNumber = cardIndex + 1;

		isLastOnLine = false;

		gridX 	= _gridX;
		gridY 	= _gridY;
		transform.parent = card.transform;
		transform.localScale = Vector3.one;
		float cardScale = 1.5f;

		textSpriteGO.transform.localScale = new Vector3(cardScale, cardScale, 1.0f);

		if(!_activeSlot)
		{
			numberText_SPR.enabled = false;
		}else
		{
			numberText_SPR.sprite = GlobalDatabase.GetAsset().bingoGlobalDatabase.GetBallTextSprite(cardIndex);
		}

		checkState = 0;
		// SetChecked runs while type still holds its earlier value, which is Number on a fresh
		// instance, so the daub sprite branch is used here.
		SetChecked(false);
		SetMarkedLine(false);
		type = BingoCardNumber.Type.Number;
		InitNoSticker();
		InitNoMegaBingo();
		SetColumnTintNumber();

		// This runs after type is assigned, because positioning branches on it.
		UpdatePosAndScale();
	}

	/// <summary>
	/// Has an empty body, so calling it has no effect.
	/// </summary>
	public void SetOffLineByOne(bool active)
	{
	}
	public void InitBonusCardFromController(Transform _holder, int _gridX, int _gridY, int _bonusIndex)
	{
		isOccupied 		= true;
		card 			= _holder;
		cardIndex 		= _bonusIndex;
		gridX 			= _gridX;
		gridY 			= _gridY;

		isLastOnLine 	= false;

		numberText_SPR.sprite = GlobalDatabase.GetAsset().bingoGlobalDatabase.ballBonusSprite;
		transform.parent = card.transform;
		transform.localScale = Vector3.one;

		SetChecked(false);
		SetMarkedLine(false);
		type 		= BingoCardNumber.Type.Bonus;
		checkState 	= 0;
		InitNoSticker();
		InitNoMegaBingo();
		SetColumnTintBonus();

		UpdatePosAndScale();
	}

	void InitNoMegaBingo()
	{
		hasMegaToken = false;
		megaToken_SPR.enabled = false;
	}
	void InitNoSticker()
	{
		 stickerState = 0;
		 hasSticker = false;
		 sticker_SPR.enabled = false;
	}
	public void InitMegaBingo()
	{
		hasMegaToken = true;
		megaToken_SPR.enabled = true;
	}
	public void InitSticker()
	{
		 stickerState = 0;
		 hasSticker = true;
		 sticker_SPR.enabled = true;

		 //Init sticker
		 int index = TNRandom.RandBetweenInt(0, 8);
		 stickerIndex = index;
		 // The sticker sprite comes from the current sticker group at the random index, and
		 // stickerIndex keeps that index for other code to read.
		 sticker_SPR.sprite = GlobalDatabase.GetAsset().stickersDatabase.GetItem(GameVars.bingo.GetStickerGroupIndex(), index).GetGameSprite();
	}
	/// <summary>
	/// Does nothing on cells without a sticker. Otherwise it captures start and target positions
	/// once, so a marker that moves later is not followed.
	/// </summary>
	void StartStickerCollected()
	{
		if(!hasSticker)
		{
			return;
		}
		stickerState = 1;
		stickerTimer = 0.0f;

		// The high sorting order keeps the flying sticker drawn above the other board sprites.
		sticker_SPR.sortingOrder = 1000;

		stickerToPos = LevelController_Bingo.Inst().bingoInfo.repositoryMarkerTransform.position;
		
		stickerFromPos = sticker_SPR.transform.position;
	}

	/// <summary>
	/// Moves the sticker over one second of accumulated dt, shaping progress with stickerVelCurve.
	/// Meanwhile it adds 5 alpha per second and spins it two turns per second. At the end it
	/// destroys the sticker object and shimmies the pot, and state 2 stops further access.
	/// </summary>
	void UpdateSticker(float dt)
	{
		if(stickerState == 1)
		{
			Color tempCol = sticker_SPR.color;
			tempCol.a += 5.0f * dt;
			sticker_SPR.color = tempCol;
			sticker_SPR.gameObject.transform.Rotate(0.0f, 0.0f, 360.0f * dt * 2.0f);

			stickerTimer += dt;
			if(stickerTimer >= 1.0f)
			{
				stickerTimer = 1.0f;
				stickerState = 2;
				Destroy(sticker_SPR.gameObject);

				LevelController_Bingo.Inst().bingoInfo.ShimmyPot();
			}

			float t = stickerTimer;
			t = stickerVelCurve.Evaluate(t);

			sticker_SPR.gameObject.transform.position = Vector3.Lerp(stickerFromPos, stickerToPos, t);
		}
	}

	void SetColumnTintNumber()
	{
	}
	void SetColumnTintBonus()
	{
	}
	
	/// <summary>
	/// Uses the first card's layout for numbered cells and the bonus layout for bonus cells. For
	/// example, gridOffsetX of -2, spacingX of 1 and gridX of 3 give a local x of 1. z is fixed at
	/// 0.1.
	/// </summary>
	void UpdatePosAndScale()
	{
		BingoInfo 	bi = LevelController_Bingo.Inst().bingoInfo;
		BingoCard   bc = LevelController_Bingo.Inst().bingoCards[0];

		//Scale
		if(type == Type.Number)
		{
			float scale = bc.cardNumberScale;
			transform.localScale 		= new Vector3(scale, scale, scale);
			transform.localPosition 	= new Vector3(bc.gridOffsetX + gridX * bc.spacingX, bc.gridOffsetY + gridY * bc.spacingY, 0.1f);
		}else if(type == Type.Bonus)
		{
			float scale = bi.bonusCardNumberScale;
			transform.localScale 		= new Vector3(scale, scale, scale);
			transform.localPosition 	= new Vector3(bi.bonusGridOffsetX + gridX * bi.bonusSpacingX, bi.bonusGridOffsetY + gridY * bi.bonusSpacingY, 0.1f);
		}
	}
	/// <summary>
	/// Marking hides the check sprite and the number text. Unmarking does not re-enable them.
	/// </summary>
	public void SetMarkedLine(bool _marked)
	{
		isMarked = _marked;
		if(isMarked)
		{
			checkSpriteRenderer.enabled = false;
			numberText_SPR.enabled = false;
		}
	}
	public bool GetMarkedLine()
	{
		return isMarked;
	}

	public bool IsChecked()
	{
		return isChecked;
	}
	/// <summary>
	/// Checking hides the number text down to 0.25 alpha on numbered cells and zeroes the check
	/// sprite alpha so it can fade in. It then resets all three check timers and triggers the
	/// sticker flight. Unchecking only deactivates checkGO.
	/// </summary>
	public void SetChecked(bool _checked)
	{
		isChecked = _checked;
		checkGO.SetActive(isChecked);
		
		if(type == Type.Bonus)
		{
			checkSpriteRenderer.sprite = GlobalDatabase.GetAsset().bingoGlobalDatabase.ballBonusSprite;
			float bonusScale = 1.0f;
			checkSpriteRenderer.gameObject.transform.localScale = new Vector3(bonusScale, bonusScale, bonusScale);
		}else
		{
			checkSpriteRenderer.sprite = buyablesDatabase.GetSelectedDaub().gameSprite;
			if(isChecked)
			{
				Color tempColor = numberText_SPR.color;
				tempColor.a = 0.25f;
				numberText_SPR.color = tempColor;
			}
		}
		
		if(isChecked)
		{
			Color tempColor = checkSpriteRenderer.color;
			tempColor.a = 0.0f;
			checkSpriteRenderer.color = tempColor;

			checkState = 1;
			checkTimer = 0.0f;

			checkAlphaTimer = 0.0f;

			checkToPos = checkSpriteRenderer.gameObject.transform.position;
			// The daub travels from the world origin to where the check sprite was at the moment
			// of checking.
			checkFromPos = Vector3.zero;
			checkMoveTimer = 0.0f;
			checkMoveTimerMax = 0.5f;
			
			StartStickerCollected();
		}
	}

	public void UpdateFromController(float dt)
	{
		UpdateSticker(dt);

		// Pulses the text scale between 0.9 and 1.1 about every 0.63 seconds and tints the text
		// red.
		if (isLastOnLine)
		{
			float time = Time.time;
			float scale = 1 + Mathf.Sin(time * 10) * 0.1f;
			textSpriteScalerGO.transform.localScale = new Vector3 (scale, scale, scale);
			numberText_SPR.color = Color.red;
		}
		
		if(checkState == 1)
		{
			checkTimer += dt;

			// The particle system spawns only once, on the frame the bounce timer reaches
			// checkTimerMax. z is zeroed so it sits at depth 0.
			if(checkTimer >= checkTimerMax)
			{
				checkTimer 		= 	checkTimerMax;
				checkState 		= 	2;

				var p = Instantiate(LevelController_Bingo.Inst().keyParticleSystem);
				p.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				Vector3 pos = transform.position;
				pos.z = 0.0f;
				p.transform.position = pos;
			}

			// Each of the three timers is clamped at its own maximum and remapped before use.
			// Bounce, movement and fade can therefore finish at different times.
			float bounceTime  = TNUtils.ScaleTo(0, 1, 0f, checkTimerMax, checkTimer);
			float bounceScale = checkAnimCurve.Evaluate(bounceTime);
			checkHolderGO.transform.localScale = new Vector3(bounceScale, bounceScale, 1.0f);

			checkMoveTimer += dt;
			
			if(checkMoveTimer >= checkMoveTimerMax)
			{
				checkMoveTimer = checkMoveTimerMax;
			}

			float time = TNUtils.ScaleTo(0, 1, 0f, checkMoveTimerMax, checkMoveTimer);
			time = daubMoveVelCurve.Evaluate(time);

			checkHolderGO.transform.position = Vector3.Lerp(checkFromPos, checkToPos, time);

			checkAlphaTimer += dt;
			if(checkAlphaTimer >= checkAlphaTimerMax)
			{
				checkAlphaTimer = checkAlphaTimerMax;
			}

			float alphaTime = TNUtils.ScaleTo(0, 1, 0f, checkAlphaTimerMax, checkAlphaTimer);
			Color tempColor = checkSpriteRenderer.color;
			tempColor.a = alphaTime;
			checkSpriteRenderer.color = tempColor;
		}
	}
}
