/*
 * Drives the look of one numbered ball in the higher-or-lower gamble. The controller calls
 * InitFromController once to fix the ball's slot index, StartGame each round to give it a number
 * and tint, and then one of the Set methods as guesses resolve. Every Set method writes all six
 * child toggles (next-ball cover, inner, particles, arrow, tick, cross) and the text alpha, so
 * whichever is called last fully decides what the ball shows. Update keeps the arrow pulsing every
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;

public class UI_LevelOverGambleBall : MonoBehaviour
{

    [SerializeField] private Button button;
    [SerializeField] private Image backImage;
    [SerializeField] private Image colorImage;

    [SerializeField] private TextMeshProUGUI text;

    [SerializeField] private CanvasGroup canvasGroup;
    [SerializeField] private GameObject particleSystemGO;
    [SerializeField] private GameObject innerGO;
    [SerializeField] private GameObject nextBallGO;

    [SerializeField] private GameObject tickGO;
    [SerializeField] private GameObject crossGO;
    [SerializeField] private GameObject arrowGO;

    /// <summary>
    /// Position of this ball in the controller's list, stored by InitFromController.
    /// </summary>
    private int index;
    private Action<int> pressedAction;

    private Vector3 centrePos;
    /// <summary>
    /// Value in 0..74 assigned by StartGame; the controller compares these between neighbouring
    /// balls to settle a bet.
    /// </summary>
    [NonSerialized] public int highLowNumber;

    /// <summary>
    /// Text is opaque black normally; ghosted drops alpha to 0.3 so a hinted number reads as faded.
    /// </summary>
    private void SetTextColor(bool ghosted)
    {
        text.color = new Color(0f, 0f, 0f, 1f);
        if (ghosted)
        {
            text.color = new Color(0f, 0f, 0f, 0.3f);
        }
    }

    public void SetIncorrect()
    {
        nextBallGO.SetActive(false);
        innerGO.SetActive(true);
        particleSystemGO.SetActive(false);
        arrowGO.SetActive(false);

        tickGO.SetActive(false);
        crossGO.SetActive(true);

        SetTextColor(false);
    }

    public void SetCorrect()
    {
        nextBallGO.SetActive(false);
        innerGO.SetActive(true);
        particleSystemGO.SetActive(false);
        arrowGO.SetActive(false);

        tickGO.SetActive(true);
        crossGO.SetActive(false);

        SetTextColor(false);
    }

    public void SetWinner()
    {
        nextBallGO.SetActive(false);
        innerGO.SetActive(true);
        particleSystemGO.SetActive(false);
        arrowGO.SetActive(true);

        tickGO.SetActive(true);
        crossGO.SetActive(false);

        SetTextColor(false);
    }

    /// <summary>
    /// Used after a reward ad: it shows the inner face instead of the cover, with the text ghosted
    /// rather than hidden.
    /// </summary>
    public void SetAsNextBallWithHint()
    {
        nextBallGO.SetActive(false);
        innerGO.SetActive(true);
        particleSystemGO.SetActive(false);
        arrowGO.SetActive(false);

        tickGO.SetActive(false);
        crossGO.SetActive(false);
        SetTextColor(true);
    }

    /// <summary>
    /// True gives the covered look of the ball about to be guessed; false is the look of the ball
    /// beyond a losing guess, which gets a cross like the losing ball.
    /// </summary>
    public void SetAsNextBall(bool success)
    {
        if (success)
        {
            nextBallGO.SetActive(true);
            innerGO.SetActive(false);
            particleSystemGO.SetActive(false);
            arrowGO.SetActive(false);

            tickGO.SetActive(false);
            crossGO.SetActive(false);
            SetTextColor(false);
        }
        else
        {
            nextBallGO.SetActive(false);
            innerGO.SetActive(true);
            particleSystemGO.SetActive(false);
            arrowGO.SetActive(false);

            tickGO.SetActive(false);
            crossGO.SetActive(true);
            SetTextColor(false);
        }
    }

    public void SetCurrentBall()
    {
        innerGO.SetActive(true);
        nextBallGO.SetActive(false);
        particleSystemGO.SetActive(true);
        arrowGO.SetActive(true);
        tickGO.SetActive(false);
        crossGO.SetActive(false);
        SetTextColor(false);
    }

    public void InitFromController(int _index)
    {
        index = _index;
        particleSystemGO.SetActive(false);
        arrowGO.SetActive(false);
    }

    /// <summary>
    /// The number is shown one-based, so 0 displays as 1 and 74 as 75. Inner face and cover are
    /// both off until a Set method runs.
    /// </summary>
    public void StartGame(int _highLowNumber)
    {
        highLowNumber = _highLowNumber;
        text.text = (highLowNumber + 1).ToString();
        innerGO.SetActive(false);
        nextBallGO.SetActive(false);
        particleSystemGO.SetActive(false);

        // Bands of 15 pick the back tint: 0..14 give index 0, 37 gives 2, 74 gives 4.
        int tintIndex = highLowNumber / 15;
        colorImage.color = GlobalDatabase.GetAsset().bingoGlobalDatabase.numberBallBackTints[tintIndex];
    }

    void ButtonPressed()
    {
        pressedAction.Invoke(index);
    }
    
    void Update()
    {
        // Scale swings between 0.9 and 1.1; at 4 radians per second one cycle lasts about 1.57
        // seconds.
        float scaleMod = 1f + (Mathf.Sin(Time.time * 4f) * 0.1f);
        arrowGO.transform.localScale = new Vector3(scaleMod, scaleMod, 1f);
    }
}
