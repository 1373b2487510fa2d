/*
 * Holds one player card: a grid of BingoCardNumber cells indexed y * gridW + x. InitCard fills it
 * at random with five numbers per row, each column drawing from its own run of ten ball numbers.
 * InitFromController then builds the stickers or Mega Bingo marks, the line state, the row lists
 * and the column highlight, all of which read the finished grid. Each frame, UpdateFromController
 * recomputes full completion, marks newly finished lines with a popup, flags the last open cell of
 * each row and fades the column highlight. Query methods expose occupied, unchecked, unused and
 * per-row numbers.
 */
using UnityEngine;
using System.Collections;
using AdvancedInspector;
using System.Collections.Generic;

public class BingoCard : MonoBehaviour {

	[SerializeField][Group("CardSetup")]
	public int gridW;
	[SerializeField][Group("CardSetup")]
	public int gridH;
	[SerializeField][Group("CardSetup")]
	public int numBallNumbersPerColumnGroup;
	[SerializeField][Group("CardSetup")]
	public float spacingX;
	[SerializeField][Group("CardSetup")]
	public float spacingY;
	[SerializeField][Group("CardSetup")]
	public float cardNumberScale;
	[SerializeField][Group("CardSetup")]
	public float gridOffsetX;
	[SerializeField][Group("CardSetup")]
	public float gridOffsetY;
	
	[SerializeField]
	Pop_Buyables buyablesDatabase;
	
	/// <summary>
	/// Holds every grid cell, empty or not, in row-major order; isOccupied tells the numbered cells
	/// from the blanks.
	/// </summary>
	List<BingoCardNumber> cardNumbers;

	List<BingoCardNumber> bonusCards = new List<BingoCardNumber> ();

	[SerializeField]
	private List<BingoLineDef> bingoLines;

	/// <summary>
	/// Runs parallel to bingoLines; an entry turns true once its line is finished, and only
	/// InitLines resets it.
	/// </summary>
	List<bool> linesComplete;
	
	bool allComplete;
	
	[SerializeField]
	BingoCardNumber cardNumberPrefab;
	
	[SerializeField]
	List<Transform> lineMarkers;
	
	[SerializeField]
	Pop_BingoCardGem cardGemPrefab;
	
	[SerializeField]
	Pop_BingoCardGemScorePopup lineScorePopupPrefab;
	
	[SerializeField]
	SpriteRenderer backSpriteRenderer;

	[SerializeField]
	SpriteRenderer columnIndicatorSR;
	int columnIndicatorColumn;
	[SerializeField]
	AnimationCurve columnIndicatorCurve;

	[SerializeField]
	SpriteRenderer[] columnColorSpriteRenderers;

	float columnIndicatorTimer;
	float columnIndicatorTimerMax;

	[SerializeField]
	Transform[] bingoPopupTransforms;

	[SerializeField]
	Card_BingoLinePopup bingoPopupPrefab;

	int cardIndex;
	int bonusCardIndex;

	public bool IsAllComplete() {
		return allComplete;
	}

	/// <summary>
	/// Holds the occupied cells of each row, fixed when InitRowCards runs.
	/// </summary>
	List<List<BingoCardNumber>> rowCards;

	/// <summary>
	/// allComplete is read before CheckLines runs, and CheckLastNumberOnCard runs after it.
	/// ShowOffByOneLines relies on both the marked lines and the last-on-line flags set here.
	/// </summary>
	public void UpdateFromController(float dt) {

		allComplete = CheckAllComplete ();
		CheckLines ();
		CheckLastNumberOnCard ();
		UpdateColumnHighlight (dt);
		UpdateNumbers (dt);
		
	}

	void UpdateNumbers(float dt) {
		foreach (BingoCardNumber b in cardNumbers) {
			b.UpdateFromController(dt);
		}
	}

	/// <summary>
	/// With the timer already at its maximum and no column set, the first update sits at the end of
	/// the fade-out, so the highlight starts hidden.
	/// </summary>
	void InitColumnHighlight() {
		columnIndicatorColumn = -1;
		columnIndicatorTimer = columnIndicatorTimerMax = 1.0f;
		UpdateColumnHighlight (0);
	}

	/// <summary>
	/// Fades the indicator in while a column is set and out while the column is -1, over
	/// columnIndicatorTimerMax seconds. The timer stops at the maximum, so the alpha then holds.
	/// </summary>
	void UpdateColumnHighlight(float dt) {

		float a = 0;

		if (columnIndicatorColumn == -1) {
			columnIndicatorTimer += dt;
			if (columnIndicatorTimer >= columnIndicatorTimerMax)
			    columnIndicatorTimer = columnIndicatorTimerMax;
			a = TNUtils.ScaleTo (1, 0, 0, columnIndicatorTimerMax, columnIndicatorTimer);
		} else {
			columnIndicatorTimer += dt;
			if (columnIndicatorTimer >= columnIndicatorTimerMax)
				columnIndicatorTimer = columnIndicatorTimerMax;
			a = TNUtils.ScaleTo (0, 1, 0, columnIndicatorTimerMax, columnIndicatorTimer);
		}

		columnIndicatorSR.color = new Color (1, 1, 1, a);
	}

	/// <summary>
	/// A negative column starts a half-second fade-out and leaves the indicator in place. Columns 0
	/// to 8 place it along the line from lineMarkers[2] to lineMarkers[3], so the card needs at
	/// least four markers.
	/// </summary>
	public void ShowColumnHighlight(int col) {
		columnIndicatorColumn = col;
		if (col < 0) {
			columnIndicatorTimer = 0;
			columnIndicatorTimerMax = 0.5f;
			return;
		}
		Vector3 v1 = lineMarkers [2].position;
		Vector3 v2 = lineMarkers [3].position;
		float t = TNUtils.ScaleTo (0, 1, 0, 8, (float)col);
		columnIndicatorSR.gameObject.transform.position = Vector3.Lerp (v1, v2, t);
		columnIndicatorTimer = 0;
		columnIndicatorTimerMax = 0.5f;
	}

	void InitRowCards() {
		rowCards = new List<List<BingoCardNumber>> ();
		for (int i = 0; i < gridH; i++) {
			List<BingoCardNumber> ll = InitCardsRow(i);
			rowCards.Add (ll);
		}
	}

	List<BingoCardNumber> InitCardsRow(int rowIndex) {
		List<BingoCardNumber> ll = new List<BingoCardNumber> ();
		for (int i = 0; i < cardNumbers.Count; i++) {
			if (cardNumbers[i].isOccupied == true && cardNumbers[i].GetRowIndex() == rowIndex) {
			    ll.Add(cardNumbers[i]);
			}
		}
		return ll;
	}

	List<BingoCardNumber> GetCardsOnRow(int rowIndex) {
		return rowCards[rowIndex];
	}

	/// <summary>
	/// Flags the single unchecked cell of a row once every other occupied cell is checked: a row of
	/// five with four checked flags the fifth. A fully checked row compares 5 with 4 and flags
	/// none. All flags are cleared first, so stale flags drop.
	/// </summary>
	void CheckLastNumberOnCard() {

		for (int i = 0; i < gridH; i++) {

			List<BingoCardNumber> ll = GetCardsOnRow(i);

			int numChecked = 0;

			for (int j = 0; j < ll.Count; j++) {
				ll[j].isLastOnLine = false;
				if (ll[j].IsChecked() == true) {
					numChecked++;
				}
			}

			if (numChecked == (ll.Count-1)) {
				for (int j = 0; j < ll.Count; j++) {
					if (ll[j].IsChecked() == false) {
						ll[j].isLastOnLine = true;
					}
				}
			}

		}

	}

	/// <summary>
	/// Empty cells are ignored, so the card is complete once every occupied cell is checked.
	/// </summary>
	private bool CheckAllComplete() {
		
		for (int i = 0; i < cardNumbers.Count; i++) {
			if (cardNumbers[i].isOccupied == true) {
				if (cardNumbers[i].IsChecked() == false) {
					return false;
				}
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Returns ball numbers 0 to 89 that no occupied cell on this card holds.
	/// </summary>
	public List<int> GetUnusedNumbers() {
		List<int> unUsedNumbers = new List<int> ();
		
		for (int i = 0; i < BingoBallsHolder.numNumberedBalls; i++) {
			
			bool use = true;
			
			for (int j = 0; j < cardNumbers.Count; j++) {
				BingoCardNumber bcn = cardNumbers[j];
				if (bcn.isOccupied == true && bcn.cardIndex == i) {
					use = false;
				}
			}
			
			if (use == true) {
				unUsedNumbers.Add(i);
			}
			
		}
		
		return unUsedNumbers;
	}
	
	/// <summary>
	/// Checks up to numFreeNumbers unchecked occupied cells in random order and returns their ball
	/// numbers; empty and already checked cells are passed over, so fewer may be returned.
	/// </summary>
	public List<int> InitFreeNumbers(int numFreeNumbers) {
		
		List<int> numbers = new List<int> ();
		List<int> candidates = new List<int> ();
		
		int i;
		
		// Candidates are cell indices, so the shuffle picks cells rather than ball numbers. The
		// loop scans all cells even after the limit is reached.
		for (i = 0; i < gridW * gridH; i++) {
			candidates.Add(i);
		}
		
		TNUtils.Shuffle(candidates, 500);
	
		int count = 0;
		for (i = 0; i < candidates.Count; i++) {
			
			BingoCardNumber b = cardNumbers[candidates[i]];
			
			bool isChecked = b.IsChecked();
			
			if (b.isOccupied == true && isChecked == false && count < numFreeNumbers) {
				numbers.Add(b.cardIndex);
				b.SetChecked(true);
				count++;
			}
		}
		return numbers;
	}
	
	public List<int> GetNonCompleteLines() {
		List<int> lines = new List<int> ();
		for (int i = 0; i < bingoLines.Count; i++) {
			if (linesComplete[i] == false) {
				lines.Add (i);
			}
		}
		return lines;
	}
	
	public int GetNumLinesComplete() {
		int num = 0;
		for (int i = 0; i < bingoLines.Count; i++) {
			if (linesComplete[i] == true) {
				num++;
			}
		}
		
		return num;
	}
	
	void InitLines() {
		linesComplete = new List<bool> ();
		for (int i = 0; i < bingoLines.Count; i++) {
			linesComplete.Add (false);
		}
	}
	
	public List<BingoCardNumber> GetAllOccupiedNumbers() {
		List<BingoCardNumber> numbers = new List<BingoCardNumber> ();
		for (int i = 0; i < cardNumbers.Count; i++) {
			BingoCardNumber b = cardNumbers[i];
			if (b.isOccupied == true) {
				numbers.Add (b);
			}
		}
		return numbers;
	}
	
	public List<BingoCardNumber> GetAllNonCheckedNumbers() {
		List<BingoCardNumber> numbers = new List<BingoCardNumber> ();
		for (int i = 0; i < cardNumbers.Count; i++) {
			BingoCardNumber b = cardNumbers[i];
			if (b.isOccupied == true && b.IsChecked() == false) {
				numbers.Add (b);
			}
		}
		return numbers;
	}
	
	/// <summary>
	/// Here lineIndex is a grid row, not an index into bingoLines.
	/// </summary>
	public List<BingoCardNumber> GetNumbersOnLine(int lineIndex) {
		List<BingoCardNumber> numbers = new List<BingoCardNumber> ();
		for (int i = 0; i < gridW; i++) {
			BingoCardNumber b = cardNumbers[lineIndex * gridW + i];
			if (b.isOccupied == true) {
				numbers.Add (b);
			}
		}
		return numbers;
	}

	public void ClearAllOffByOneMarkers() {
		foreach (BingoCardNumber b in cardNumbers) {
		}
	}

	/// <summary>
	/// Counts last-open cells whose line is not yet marked; when justCount is false, it also sets
	/// their off-by-one state.
	/// </summary>
	public int ShowOffByOneLines(bool justCount) {
		int num = 0;
		foreach (BingoCardNumber b in cardNumbers) {
			if (b.isLastOnLine == true && b.GetMarkedLine() == false) {
				num++;
				if (justCount == false)
					b.SetOffLineByOne(true);
			}
		}
		return num;
	}

	
	/// <summary>
	/// Empty cells count as checked, so a line is done once all its occupied cells are. A finished
	/// line marks every cell on it, empty ones included. The running total includes the new line,
	/// so the first line gives 1 and its popup receives 0.
	/// </summary>
	void CheckLines() {
		
		for (int i = 0; i < linesComplete.Count; i++) {
			
			if (linesComplete[i] == false) {
				int numChecked = 0;
				
				BingoLineDef line = bingoLines[i];
				
				for (int j = 0; j < line.cells.Count; j++) {
					
					IntVector2 cell = line.cells[j];
					
					BingoCardNumber b = cardNumbers[cell.y * gridW + cell.x];
					
					bool isChecked = b.IsChecked();

					bool isOccupied = b.isOccupied;


					if (isChecked == true || isOccupied == false) {
						numChecked++;
					}
					
				}
				

				
				if (numChecked == line.cells.Count) {
					
					linesComplete[i] = true;
					
					for (int j = 0; j < line.cells.Count; j++) {
						
						IntVector2 cell = line.cells[j];
						
						BingoCardNumber b = cardNumbers[cell.y * gridW + cell.x];
						
						b.SetMarkedLine(true);
						
					}
					
					int numLinesAchieved = 0;
					
					for (int j = 0; j < linesComplete.Count; j++) {
						if (linesComplete[j] == true) {
							numLinesAchieved++;
						}
					}
					
					int lineBonus = LevelController_Bingo.Inst().GetLineBonus (line, numLinesAchieved);
					
					InitLineGems (i, lineBonus, numLinesAchieved);
				}
			}
			
		}
		
	}
	
	void InitLineGems(int lineIndex, int lineScore, int numLinesComplete) {
		StartBingoPopup (lineIndex, numLinesComplete);
	}

	void StartBingoPopup(int index, int numLinesComplete) {
		// bingoPopupTransforms is indexed by line, so it needs an entry for every bingoLines
		// entry.
		Transform popupTransform = bingoPopupTransforms [index];
		Card_BingoLinePopup c = Instantiate (bingoPopupPrefab);
		c.transform.parent = popupTransform;
		c.transform.localScale = Vector3.one;
		c.transform.localPosition = Vector3.zero;
		c.InitFromController (numLinesComplete-1);
	}
	
	IEnumerator InitLineGemsCR(int lineIndex, int lineScore) {
		
		int li = 2 - lineIndex;
		
		Vector3 pos0 = lineMarkers[(li)*2+0].position;
		Vector3 pos1 = lineMarkers[(li)*2+1].position;
		
		int numGems = 9;
		
		for (int i = 0; i < numGems; i++) {
			
			Vector3 pos = Vector3.Lerp (pos0, pos1, TNUtils.ScaleTo(0, 1, 0, numGems-1, i));
			
			Pop_BingoCardGem sg = Instantiate(cardGemPrefab);
			
			sg.transform.parent = this.gameObject.transform;
			sg.transform.position = pos;
			sg.transform.localScale = Vector3.one;
			sg.InitFromController ();
			
			yield return new WaitForSeconds(0.05f);
			
		}

	}
	
	/// <summary>
	/// InitCard must run before the stickers or Mega Bingo marks, InitLines and InitRowCards, since
	/// all of them read cardNumbers. Only one of stickers or Mega Bingo marks is applied.
	/// </summary>
	public void InitFromController(int _cardIndex, int _bonusCard = 0) {
		bonusCardIndex = _bonusCard;
		cardIndex = _cardIndex;
		InitSkin ();
		InitCard ();

		if (!GameVars.bingo.isPlayingMegaBingo) {
			InitStickers ();
		}

		if (GameVars.bingo.isPlayingMegaBingo) {
			InitMegaBingos();
		}

		InitLines ();
		InitRowCards ();
		InitColumnHighlight ();
		InitColumnTints ();
		allComplete = false;
	}

	/// <summary>
	/// Nine columns are hard-coded, so columnColorSpriteRenderers and numberBallBackTints each need
	/// at least nine entries.
	/// </summary>
	void InitColumnTints() {
		for (int i = 0; i < 9; i++) {
			columnColorSpriteRenderers[i].color = GlobalDatabase.GetAsset().bingoGlobalDatabase.numberBallBackTints[i];
		}
	}

	void InitSkin() {

		// Only the main card (bonusCardIndex 0) takes the selected skin; other cards keep their
		// sprite.
		if (bonusCardIndex == 0) {
			
			Pop_BuyableDef skin = buyablesDatabase.GetSelectedCardSkin();	
			backSpriteRenderer.sprite = skin.gameSprite;
			
		}

	}
	
	public BingoCardNumber GetNumberByBallIndex(int ballIndex) {
		foreach (BingoCardNumber b in cardNumbers) {
			if (b.isOccupied == true && b.cardIndex == ballIndex) {
				return b;
			}
		}
		return null;
	}

	public BingoCardNumber GetBonusByBallIndex(int ballIndex) {
		foreach (BingoCardNumber b in bonusCards) {
			if (b.cardIndex == ballIndex) {
				return b;
			}
		}
		return null;
	}

	/// <summary>
	/// Four random occupied cells get Mega Bingo marks, so the card needs at least four numbers.
	/// </summary>
	void InitMegaBingos() {
		
		List<BingoCardNumber> optionCards = GetAllOccupiedNumbers ();
		TNUtils.Shuffle (optionCards, 200);

		for (int i = 0; i < 4; i++) {
			optionCards[i].InitMegaBingo();
		}
		
		

	}

	/// <summary>
	/// The shuffled list is indexed directly, so the card needs at least numStickersPerCard
	/// occupied cells.
	/// </summary>
	void InitStickers() {
		
		List<BingoCardNumber> optionCards = GetAllOccupiedNumbers ();
		
		TNUtils.Shuffle (optionCards, 200);
		
		int numStickersPerCard = GlobalDatabase.GetAsset ().bingoGlobalDatabase.numStickersPerCard;
		
		for (int i = 0; i < numStickersPerCard; i++) {
			optionCards[i].InitSticker();
		}
		
	}

	void InitCard() {

		cardNumbers = new List<BingoCardNumber> ();

		int year = System.DateTime.Now.Year;
		int day = System.DateTime.Now.DayOfYear;

		int seed = (year)*1234 + (day)*2345;
		seed *= (cardIndex)*0x075BCD15;
		
		seed = TNRandom.RandBetweenInt (0, 99999999);

		// Every shuffle of this card's layout draws from this one generator.
		TNSeededRandom tn = new TNSeededRandom (seed);
		
		List<List<int>> candidates = new List<List<int>> ();
		
		int candidate = 0;
		
		// Column i gets ball numbers 10*i to 10*i+9 in shuffled order; column 2, for example,
		// holds 20 to 29.
		for (int i = 0; i < 9; i++) {
			
			List<int> ll = new List<int>();
			
			for (int c = 0; c < 10; c++) {
				ll.Add(candidate);
				candidate++;
			}

			TNUtils.Shuffle(tn, ll, 50);

			candidates.Add(ll);
		}
		
		List<List<bool>> populatedValues = new List<List<bool>> ();
		
		// Each row gets five filled slots and four empty ones in shuffled order, so the layout
		// assumes nine columns.
		for (int i = 0; i < gridH; i++) {
			
			List<bool> pvl = new List<bool> ();
			
			pvl.Add (true);	
			pvl.Add (true);
			pvl.Add (true);

			pvl.Add (true);
			pvl.Add (true);
			
			pvl.Add (false);
			pvl.Add (false);
			pvl.Add (false);
			pvl.Add (false);
			
			TNUtils.Shuffle(tn, pvl, 50);
			
			populatedValues.Add(pvl);
			
		}
		
		int j;
		for (j = 0; j < gridW * gridH; j++) {
			cardNumbers.Add(null);
		}
		
		int count = 0;
		
		for (int k = 0; k < gridH; k++) {
			
			List<bool> pvl = populatedValues[k];

			
			for (int i = 0; i < gridW; i++) {
				
				List<int> l = candidates[i];
				
				// Row k takes the k-th shuffled number of column i, so numbers never repeat within
				// a column while gridH is at most ten. Every cell is instantiated, and pvl[i] says
				// whether it shows a number.
				int candidate1 = l[k];
				
				BingoCardNumber item = Instantiate(cardNumberPrefab);

				item.InitNumberCardFromController(this.transform, i, k, candidate1, pvl[i]);
				
				count++;
				
				cardNumbers[(k)*gridW+(i)] = item;
			}

		}

	}
	
}
