/*
 * Runs a five-number lotto side card during a bingo level, and stays inert while mega bingo is
 * playing. The controller calls InitFromController once and then StartGame, which fills the five
 * LottoCardNumber slots from GameVars.bingo.GetLottoNumbers. Each drawn ball goes through
 * BallAppeared, which ticks matching slots and writes the reached gem prize to
 * GameVars.bingo.levelLottoPrize. Update redraws the goes-left and next-prize texts while a game
 * runs.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;
using System;

public class LottoCard : MonoBehaviour
{
    [SerializeField]
    LottoCardNumber[] cards;
    [SerializeField]
    TextMeshPro prizeNumGems;
    [SerializeField]
    TextMeshPro prizeNumberText;
    [SerializeField]
    TextMeshPro numGoesText;
    [SerializeField]
    GameObject cardGO;
    
    [SerializeField]
    int[] gemPrizes;


    int totalGemReward;
    int numGoesRemaining;
    int currentPrizeIndex;
    List<int> haveBeenCollectedNumbers;

    /// <summary>
    /// 0 means the card is idle and ignores balls; 1 means a game is running and Update refreshes
    /// the texts.
    /// </summary>
    int state;

    public void InitFromController()
    {
        if (GameVars.bingo.isPlayingMegaBingo)
        {
            gameObject.SetActive(false);
        }

        // StartGame does not clear this list, so this call must run before the first game.
        haveBeenCollectedNumbers = new List<int>();
        state = 0;
        cardGO.SetActive(false);
    }

    public void StartGame()
    {
        GameVars.bingo.levelLottoPrize = 0;
        if (GameVars.bingo.isPlayingMegaBingo)
        {

            return;
        }

        totalGemReward = 0;
        currentPrizeIndex = 0;
        cardGO.SetActive(true);
        for (int i = 0; i < 5; i++)
        {
            // A slot shows the stored lotto index plus one, while BallAppeared compares the raw
            // index with b.ballIndex; a stored 6 is shown as 7.
            int lottoBallIndex = GameVars.bingo.GetLottoNumbers()[i]+1;
            cards[i].Init(lottoBallIndex);
        }
        numGoesRemaining = 5;
        state = 1;
    }

    public void BallAppeared(BingoBall b)
    {
        if (GameVars.bingo.isPlayingMegaBingo)
        {
            return;
        }

        if (state == 0) return;

        if (b.type != BingoBall.Type.Number) return;


        // Every number ball uses up a go, including one that is already ticked.
        numGoesRemaining--;
        if (!haveBeenCollectedNumbers.Contains(b.ballIndex))
        {
            List<int> lottoNumbers = GameVars.bingo.GetLottoNumbers();
            for (int i = 0; i < lottoNumbers.Count;i++)
            {
                int bi = lottoNumbers[i];

                if (bi == b.ballIndex)
                {
                    haveBeenCollectedNumbers.Add(b.ballIndex);
                    cards[i].Collected();
                    // The prize is the tier reached, not a sum: after the second match
                    // levelLottoPrize holds gemPrizes[1] and currentPrizeIndex becomes 2.
                    GameVars.bingo.levelLottoPrize = gemPrizes[currentPrizeIndex];

                    Debug.Log("ticked "+b.ballIndex+"  prize: "+GameVars.bingo.levelLottoPrize.ToString());

                    currentPrizeIndex++;
                }
            }
        }
        else
        {
            Debug.Log("already got " + b.ballIndex);
        }

        // After five number balls the card hides and goes idle, so any later balls are ignored.
        if (numGoesRemaining <= 0)
        {
            numGoesRemaining = 0;
            state = 0;
            cardGO.SetActive(false);
        }
    }

    private void Update()
    {
        if (GameVars.bingo.isPlayingMegaBingo)
        {
            return;
        }

        if (state == 1)
        {
            numGoesText.text = numGoesRemaining.ToString();

            // After the fifth prize the prize texts keep their last values.
            if (currentPrizeIndex > 4) return;

            int n = currentPrizeIndex + 1;
            prizeNumberText.text = n.ToString();
            prizeNumGems.text = gemPrizes[currentPrizeIndex].ToString();

        }
    }
}
