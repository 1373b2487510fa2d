/*
 * Drives a notification badge for one menu feature. It works out a count for its ItemType from
 * game state, shows the holder with the number (and particles, if set) when the count is nonzero,
 * and hides them at zero. While shown, the holder pulses. Counts are worked out on Start, by
 * IsAvailable, and every frame for Mine and Task. External badges only change through
 * ShowExternal. The Gifts count is set by GetPendingGiftsCallback when the request answers.
 */
using System.Collections.Generic;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


public class Pop_UIItemAvailable : MonoBehaviour
{
    public enum ItemType
    {
        Treasure, Spin, Task,Shop,External,Stickers,Mine,Gallery,Gifts, Creatures, MegaToken, DailyNumber
    }

    [SerializeField]
    ItemType itemType;

    [SerializeField]
    TextMeshProUGUI textNumber;

    [SerializeField]
    GameObject holderGO;
    [SerializeField]
    GameObject particleGO;

    int numToShow;

    public bool IsAvailable()
    {
        // Recalculates before answering, so the result is current, unlike GetNumToShow, which
        // returns the last stored value; External badges keep the count ShowExternal set.
        if (itemType != ItemType.External)
            Calculate();

        return (numToShow > 0);
    }

    public int GetNumToShow()
    {
        return numToShow;
    }

    /// <summary>
    /// Sets the count directly without Calculate, then shows or hides the badge the same way
    /// SetShowNumber does.
    /// </summary>
    public void ShowExternal(int value)
    {
        numToShow = value;

        if (numToShow == 0)
        {
            holderGO.SetActive(false);
            if (particleGO != null)
                particleGO.SetActive(false);
        }
        else
        {
            holderGO.SetActive(true);
            if (particleGO != null)
                particleGO.SetActive(true);

            textNumber.text = numToShow.ToString();
        }
    }

    void Start()
    {
        if (itemType != ItemType.External)
            Calculate();
    }

    void Calculate()
    {
        // Starts at zero, so a type with no branch below, or with nothing pending, hides the
        // badge.
        numToShow = 0;
        GameVars_Bingo gv_b = GameVars.bingo;

        if (itemType == ItemType.Treasure)
        {
            if (gv_b.treasure.numUnopenedChests > 0)
            {
                numToShow = gv_b.treasure.numUnopenedChests;
            }
        }
        if (itemType == ItemType.Spin)
        {
            numToShow = 0;
        }
        if (itemType == ItemType.Task)
        {
            int numUnclaimed = GlobalDatabase.GetAsset().taskController.GetNumUnclaimed();
            if (numUnclaimed > 0)
            {
                numToShow = numUnclaimed;
            }
        }
        if (itemType == ItemType.Shop)
        {
            Pop_DatabaseHolder dbh = Pop_DatabaseHolder.Inst();
            if (dbh != null)
            {
                if (dbh.buyablesDatabase.GetNumUnboughtBuyables() > 0)
                {
                    numToShow = dbh.buyablesDatabase.GetNumUnboughtBuyables();
                }
            }
        }
        if (itemType == ItemType.Stickers)
        {
            numToShow = gv_b.GetNumStickersToAddValue();
        }
        if (itemType == ItemType.Mine)
        {
            // Same sum as the mine screen's NumGemsAvailableToCollect, so the badge matches the
            // screen's collect count.
            int startBaseNumGems = gv_b.GemMine_GetNumGemsSinceDayStarted();
            int numGemsNotCollected = startBaseNumGems - gv_b.GemMine_GetNumDailyGemsCollected();
            numToShow = numGemsNotCollected;
        }
        if (itemType == ItemType.Gallery)
        {
            numToShow = 0;
        }
        if (itemType == ItemType.Gifts)
        {
            // The badge is hidden until GetPendingGiftsCallback sets the count from the returned
            // list.
            numToShow = 0;
            FacebookHelper.Inst().GetNumPendingGifts(GetPendingGiftsCallback);
        }
        if(itemType == ItemType.Creatures)
        {
            numToShow = gv_b.numCreatureCollectionItemsCollected;
        }
        if(itemType == ItemType.MegaToken)
        {
            numToShow = gv_b.numMegaTokensCollected;
        }
        if(itemType == ItemType.DailyNumber)
        {
            numToShow = 0;
            // The daily number badge only ever shows 1 or nothing.
            if(gv_b.IsDailyBingoNumberAvailable())
            {
                numToShow = 1;
            }
        }
        
        SetShowNumber(numToShow);

    }

    /// <summary>
    /// The parameter hides the field of the same name; only the parameter is read here.
    /// </summary>
    void SetShowNumber(int numToShow)
    { 
        if (numToShow == 0)
        {
            holderGO.SetActive(false);
            if (particleGO != null)
                particleGO.SetActive(false);
        }
        else
        {
            holderGO.SetActive(true);
            if (particleGO != null)
                particleGO.SetActive(true);

            textNumber.text = numToShow.ToString();
        }

    }

    void GetPendingGiftsCallback(List<FBAPI_Gift> list)
    {
        numToShow = list.Count;
        SetShowNumber(numToShow);
    }

    void Update ()
    {
        if(itemType == ItemType.Mine)
        {
            Calculate();
        }

        if(itemType == ItemType.Task)
        {
            Calculate();
        }

        // The pulse is skipped while the badge is hidden.
        if (!holderGO.activeInHierarchy)
            return;

        float realTime = Time.realtimeSinceStartup;

        // The scale swings between 0.9 and 1.1, about once every 0.63 s. Real time is used, so the
        // pulse runs even when the game's time scale is zero.
        float scaleVal = 1f + (Mathf.Cos(realTime * 10)) * 0.1f;

        holderGO.transform.localScale = new Vector3(scaleVal, scaleVal, scaleVal);
	}
}
