/*
 * Provides the bingo HUD's accept, reject and win buttons, each of which forwards to the matching
 * LevelController_Bingo action. It also exposes the more-time offer panel and the help hand
 * objects to other code. SetTimer keeps a cached table of number strings.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HUD_Bingo : MonoBehaviour
{
    [SerializeField]
    Button acceptButton;
    [SerializeField]
    Button rejectButton;
    [SerializeField]
    Button buttonWin;
    /// <summary>
    /// Public so other code can reach the offer panel through the HUD.
    /// </summary>
    [SerializeField]
    public HUDMoreBallsOffer moreBallsOffer;
    [SerializeField]
    public GameObject helpHandLeftGO;
    [SerializeField]
    public GameObject helpHandRightGO;
   
    private int currentNumPowerups;

    private List<string> preDefinedTimeStrings;


    public void InitForLevel()
    {
     
    }

    void Update()
    {
        

    }

    void Start()
    {
       
        // Accept and reject are registered with a third argument of false, unlike the win button.
        UIHelper.AddButton(acceptButton, AcceptClicked, false);
        UIHelper.AddButton(rejectButton, RejectClicked, false);
        UIHelper.AddButton(buttonWin, WinClicked);

        
        currentNumPowerups = -1;

    }

    /// <summary>
    /// Accept and reject are always shown or hidden together.
    /// </summary>
    public void ShowButtons(bool show)
    {
        acceptButton.gameObject.SetActive(show);
        rejectButton.gameObject.SetActive(show);
    }



    /// <summary>
    /// Builds the strings "0" through "999" on the first call only. It then truncates and clamps
    /// the time to that range. For example, 12.7 gives 12, -3 gives 0, and 1500 gives 999.
    /// </summary>
    public void SetTimer(float time)
    {
        if (preDefinedTimeStrings == null)
        {
            preDefinedTimeStrings = new List<string>();
            for (int i = 0; i < 1000; i++)
            {
                preDefinedTimeStrings.Add(i.ToString());
            }
        }

        int iTime = ((int)time);
        if (iTime < 0) iTime = 0;
        if (iTime >= preDefinedTimeStrings.Count) iTime = preDefinedTimeStrings.Count - 1;

        
    }


    void WinClicked(GameObject go)
    {
        LevelController_Bingo.Inst().DoWinPressed();
    }

    void AcceptClicked(GameObject go)
    {
        LevelController_Bingo.Inst().DoAcceptPressed();
    }

    void RejectClicked(GameObject go)
    {
        LevelController_Bingo.Inst().DoRejectPressed();
    }
}
