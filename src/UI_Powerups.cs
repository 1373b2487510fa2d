/*
 * Runs the pre-game powerup screen. A free set of three powerups is drawn when the screen opens,
 * and the player can pay coins for standard or premium sets and browse the bought sets with
 * previous and next. Each draw fills a pool from scarcity tables and picks three entries from it.
 * currentDraw indexes powerupDraws, with -1 meaning nothing has been bought yet; UpdateDrawDisplay
 * reads it and freeDraw to fill the slots. PlayPressed passes the free set plus the shown bought
 * set to the game scene.
 */
using UnityEngine;
using System.Collections.Generic;
using AdvancedInspector;
using UnityEngine.UI;
using TMPro;

public class UI_Powerups : UI_Screen_Base
{
	[SerializeField]
	private AudioPlayerGroup audioGroup;

	[SerializeField]
	private Button buttonPlay;

	[SerializeField]
	private Button buttonDraw1;

	[SerializeField]
	private Button buttonDraw2;

	[SerializeField]
	private Button buttonPrevSet;

	[SerializeField]
	private Button buttonNextSet;

	[SerializeField]
	private TextMeshProUGUI draw1CostText;

	[SerializeField]
	private TextMeshProUGUI draw2CostText;

	[SerializeField]
	private TextMeshProUGUI textCurrentDraw;

	[SerializeField]
	private List<PowerupSelected> freeDrawList;

	[SerializeField]
	private List<PowerupSelected> currentDrawList;

	/// <summary>
	/// Set once each time the screen opens and always shown in freeDrawList.
	/// </summary>
	private PowerupDraw freeDraw;
	private List<PowerupDraw> powerupDraws;
	/// <summary>
	/// -1 until a set is bought; after that, an index into powerupDraws.
	/// </summary>
	private int currentDraw;
	private int maxDraws;

	public override void InitScreen()
	{
		InitScreenBase();
		UIHelper.AddButton(buttonPlay, PlayPressed, false);
		UIHelper.AddButton(buttonDraw1, Draw1Pressed, false);
		UIHelper.AddButton(buttonDraw2, Draw2Pressed, false);
		UIHelper.AddButton(buttonPrevSet, PrevSetPressed, true);
		UIHelper.AddButton(buttonNextSet, NextSetPressed, true);

		draw1CostText.text = GameVars.bingo.GetPowerupDrawCost(0).ToString();
		draw2CostText.text = GameVars.bingo.GetPowerupDrawCost(1).ToString();

		// The free draw must exist before Refresh, because Refresh fills freeDrawList from it.
		DoFreeDraw();

		maxDraws = 3;
		currentDraw = -1;
		powerupDraws = new List<PowerupDraw>();

		Refresh();
		BringOnDraw(freeDrawList);

		AutoPlayer.ScreenHasLoaded(this);
		TNAnalytics.LogScreen(name);

		// Coins spent on draws are counted from zero each time the screen opens.
		GameVars.bingo.amtSpentForLevel_Powerups = 0;
	}

	private void BringOnDraw(List<PowerupSelected> list)
	{
		// Slots start 0.15 seconds apart; for example, three slots start at 0, 0.15 and 0.30.
		float delayAdd = 0.0f;
		foreach (var v in list)
		{
			v.MoveOn(delayAdd);
			delayAdd += 0.15f;
		}
	}

	void PrevSetPressed(GameObject go)
	{
		// Browsing does nothing before a set is bought; otherwise the index is clamped at the
		// first set.
		if (currentDraw == -1)
		{			
			return;
		}
		currentDraw--;
		if (currentDraw < 0)
		{
			currentDraw = 0;
		}
		Refresh();
		BringOnDraw(currentDrawList);
	}

	void NextSetPressed(GameObject go)
	{
		if (currentDraw == -1)
		{			
			return;
		}
		// Clamped at the last bought set.
		currentDraw++;
		if (currentDraw >= powerupDraws.Count)
		{
			currentDraw = powerupDraws.Count - 1;
		}

		Refresh();
		BringOnDraw(currentDrawList);
	}

	public void Draw1Pressed(GameObject go)
	{
		// Without enough coins, the buy-coins overlay opens and nothing is drawn.
		if (GameVars.GetCash() >= GameVars.bingo.GetPowerupDrawCost(0))
		{
			DoDraw(0);
			audioGroup.Play("DoDraw1");
			Refresh();
		}
		else
		{
			StartOverlay("pop_scene_buy_coins_overlay");
		}
	}

	public void ChooseBestDraw()
	{
		if (powerupDraws.Count == 0)
		{
			currentDraw = -1;
			return;
		}

		// The highest score wins, and ties keep the earlier set because the comparison is strict;
		// for example, scores 3, 11, 11 choose index 1. If every score is 0, index 0 is chosen.
		int bestTotal = 0;
		int bestIndex = 0;
		for (int i = 0; i < powerupDraws.Count; i++)
		{
			var v = powerupDraws[i];
			int total = v.GetScore();

			if (total > bestTotal)
			{
				bestTotal = total;
				bestIndex = i;
			}
		}

		currentDraw = bestIndex;
		Refresh();
	}

	public bool CanDoDraw(int index)
	{
		return (GameVars.GetCash() >= GameVars.bingo.GetPowerupDrawCost(index));
	}

	public void Draw2Pressed(GameObject go)
	{
		if (GameVars.GetCash() >= GameVars.bingo.GetPowerupDrawCost(1))
		{
			DoDraw(1);
			audioGroup.Play("DoDraw2");
			Refresh();
		}
		else
		{
			StartOverlay("pop_scene_buy_coins_overlay");
		}
	}

	private void UpdatePowerups()
	{
	}

	void Refresh()
	{
		UpdateDrawDisplay();
	}

	private void DoFreeDraw()
	{
		freeDraw = new PowerupDraw(GetPossibleList(GlobalDatabase.GetAsset().powerupDatabase.scarcityValuesFree));
	}

	void DoDraw(int levelIndex)
	{
		List<int> possibleList = new List<int>();

		// levelIndex 0 draws from the standard table and 1 from the premium table.
		if (levelIndex == 0)
		{
			possibleList = GetPossibleList(GlobalDatabase.GetAsset().powerupDatabase.scarcityValuesStandard);
		}

		if (levelIndex == 1)
		{
			possibleList = GetPossibleList(GlobalDatabase.GetAsset().powerupDatabase.scarcityValuesPremium);
		}

		if (levelIndex == 0)
		{
			GameVars.bingo.AddStat(GlobalStat.StandardDraws, 1);
		}

		if (levelIndex == 1)
		{
			GameVars.bingo.AddStat(GlobalStat.PremuimDraws, 1);
		}

		var add = new PowerupDraw(possibleList);
		powerupDraws.Add(add);
		// The new set becomes the one shown.
		currentDraw = powerupDraws.Count - 1;

		// The same cost is spent, added to this level's spending, and reported to analytics.
		GameVars.SpendCash(GameVars.bingo.GetPowerupDrawCost(levelIndex));
		GameVars.bingo.amtSpentForLevel_Powerups += GameVars.bingo.GetPowerupDrawCost(levelIndex);

        string type = "Powerup_Standard";
        if (levelIndex == 1) type = "Powerup_Premium";
        TNAnalytics.SpendCurrency(TNAnalyticsCurrency.Coins, type, GameVars.bingo.GetPowerupDrawCost(levelIndex));

        BringOnDraw(currentDrawList);
	}

	private List<int> GetPossibleList(int[] scarcityTable)
	{
		var list = new List<int>();

		// For each of the three tiers, the tier's active items are shuffled and scarcityTable[i]
		// of them are taken, wrapping with modulo when the table asks for more than exist; for
		// example, 2 items and a count of 5 give items 0,1,0,1,0. Larger counts make a tier more
		// common in the pool. The table needs at least three entries.
		for (int i = 0; i < 3; i++)
		{
			var master = GlobalDatabase.GetAsset().powerupDatabase.GetActiveScarcityItemsList(i);
			TNUtils.Shuffle(master, 300);
			for (int j = 0; j < scarcityTable[i]; j++)
			{
				list.Add(GlobalDatabase.GetAsset().powerupDatabase.GetItemIndex(master[j % master.Count]));
			}
		}

		// The final shuffle mixes the tiers together.
		TNUtils.Shuffle(list, 1000);
		return list;
	}

	void UpdateDrawDisplay()
	{
		if (currentDraw == -1)
		{
			buttonPrevSet.interactable = false;
			buttonNextSet.interactable = false;
			textCurrentDraw.text = "Draw a set of powerups.";
			foreach (var v in currentDrawList)
			{
				v.SetBlank();
			}
		}
		else
		{
			int val = currentDraw + 1;
			textCurrentDraw.text = "Draw " + val.ToString() + "/" + powerupDraws.Count.ToString();

			var currentPowerupDraw = powerupDraws[currentDraw];
			// Each slot shows the matching pick of the current set, so there can be at most three
			// slots.
			for (int i = 0; i < currentDrawList.Count; i++)
			{
				var powerupSelected = currentDrawList[i];
				powerupSelected.SetPowerup(currentPowerupDraw.powerupIndices[i]);
			}

			buttonPrevSet.interactable = true;
			buttonNextSet.interactable = true;
			// Prev is disabled on the first set and Next on the last; with only one set, both are
			// disabled.
			if (currentDraw == 0)
			{
				buttonPrevSet.interactable = false;
			}

			if (currentDraw == powerupDraws.Count - 1)
			{
				buttonNextSet.interactable = false;
			}
		}

		for (int i = 0; i < freeDrawList.Count; i++)
		{
			var powerupSelected = freeDrawList[i];
			powerupSelected.SetPowerup(freeDraw.powerupIndices[i]);
		}
	}

	public void PlayPressed(GameObject go)
	{
		// Progress is saved before the game scene starts.
		SaveData.SaveAll();
		GameVars.hasComeFromUI = true;

		// The list is rebuilt each time: the free set first, then the shown bought set if there is
		// one, giving for example 3 + 3 = 6 powerups.
		GameVars.bingo.levelPowerups = new List<int>();
		foreach (var v in freeDraw.powerupIndices)
		{
			GameVars.bingo.levelPowerups.Add(v);
		}

		if (currentDraw != -1)
		{
			var pdraw = powerupDraws[currentDraw];
			foreach (var v in pdraw.powerupIndices)
			{
				GameVars.bingo.levelPowerups.Add(v);
			}
		}
		GlobalUIController.StartScreen("pop_scene_game", 0.3f, true);
	}
	
	private void Update()
	{
		UpdatePowerups();
	}
}

public class PowerupDraw
{
	public List<int> powerupIndices;

	public PowerupDraw()
	{
		powerupIndices = new List<int>();
	}

	public PowerupDraw(List<int> possibleList)
	{
		powerupIndices = new List<int>();
		// Makes three independent picks, so repeats are possible, and an item that appears more
		// often in the pool is picked more often.
		for (int i = 0; i < 3; i++)
		{
			int randVal = TNRandom.RandBetweenInt(0, possibleList.Count - 1);
			powerupIndices.Add(possibleList[randVal]);
		}
	}

	public int GetScore()
	{
		// The scarcity weights are 1, 4 and 9; for example, Normal, Normal and Rare score 11. Any
		// other scarcity value adds nothing.
		int score = 0;
		foreach (var v in powerupIndices)
		{
			var powerupDef = GlobalDatabase.GetAsset().powerupDatabase.GetItem(v);
			if (powerupDef.scarcity == GameVars_Bingo.PowerupScarcity.Normal)
			{
				score += 1;
			}
			if (powerupDef.scarcity == GameVars_Bingo.PowerupScarcity.Unusual)
			{
				score += 4;
			}
			if (powerupDef.scarcity == GameVars_Bingo.PowerupScarcity.Rare)
			{
				score += 9;
			}
		}
		return score;
	}
}
