/*
 * Shows the level countdown as a ring of sprite segments. The number of visible segments follows
 * LevelController_Bingo's countdownTimer against countdownTimerMax, read every frame. Segments
 * fade in and out at fadeSpeed alpha per second instead of switching at once. Each segment is
 * colored from colorsNormal by its place in the ring. StartLoseTime blends in colorsLoseTime, and
 * the blend fades out over loseTimeTimerMax seconds.
 */
using AdvancedInspector;
using System.Collections.Generic;
using UnityEngine;

public class Pop_TimerRing : MonoBehaviour 
{
    [SerializeField]
    SpriteRenderer[] segments;

    [SerializeField]
    float fadeSpeed;

    [SerializeField]
    Gradient colorsNormal = new Gradient();

    [SerializeField]
    Gradient colorsLoseTime = new Gradient();

    [SerializeField]
    float loseTimeTimerMax;

    //calculated
    bool[] segmentsVisible;

    float timer;
    float timerMax;

    float loseTimeTimer;

    /// <summary>
    /// Reverses the segments array from the inspector; the highest indexes hide first, so this
    /// flips the direction the ring empties.
    /// </summary>
    [Inspect]
    void ReverseSegs()
    {
        List<SpriteRenderer> l = new List<SpriteRenderer>();
        for(int i = segments.Length-1; i >= 0 ; i--)
        {
            l.Add(segments[i]);
        }
        segments = l.ToArray();
    }

    void Start () 
	{
        timer = 0f;
        segmentsVisible = new bool[segments.Length];
        for (int i = 0; i < segments.Length; i++)
        {
            segmentsVisible[i] = false;

            // Spreads segments over the gradient; with 5 segments, segment 2 reads it at 0.5.
            float t = TNUtils.ScaleTo(0, 1, 0, segments.Length - 1,i);
            Color col = colorsNormal.Evaluate(t);
            segments[i].color = new Color(col.r, col.g, col.b, 1f);
        }
        loseTimeTimer = 0f;
    }

    public void StartLoseTime()
    {
        // Starts the lose-time tint at full strength; calling it again restarts it.
        loseTimeTimer = loseTimeTimerMax;
    }

    void Update ()
    {
        if(loseTimeTimer > 0f)
        {
            loseTimeTimer -= Time.deltaTime;
            if (loseTimeTimer <= 0f)
                loseTimeTimer = 0f;
        }

        LevelController_Bingo bingo = LevelController_Bingo.Inst();
        timer = bingo.countdownTimer;
        timerMax = bingo.countdownTimerMax;
        
        //calculate which are visible
        {
            // With 10 segments and half the time left, timerAsUI is 5 and segments 0 to 4 stay
            // visible.
            float timerAsUI = TNUtils.ScaleTo(0, segments.Length, 0, timerMax, timer);
            int showInt = (int)timerAsUI;
            
            //We now have last shown one
            for(int i = 0; i < segments.Length; i++)
            {
                // Segments with an index at or above showInt fade out, so the highest indexes go
                // first as time runs down.
                bool show = (i < showInt);
                segmentsVisible[i] = show;
            }
        }
        
        for(int i = 0; i < segments.Length; i++)
        {
            float t = TNUtils.ScaleTo(0, 1, 0, segments.Length-1, i);
            Color col = colorsNormal.Evaluate(t);
            // The base color is taken from the gradient again each frame with the current alpha
            // kept, so the lose-time tint from earlier frames never builds up.
            segments[i].color = new Color(col.r, col.g, col.b, segments[i].color.a);

            Color desiredColor = segments[i].color;
            if (segmentsVisible[i])
            {
                desiredColor.a += fadeSpeed * Time.deltaTime;
                if(desiredColor.a > 1f)
                {
                    desiredColor.a = 1f;
                }
            }
            else
            {
                desiredColor.a -= fadeSpeed * Time.deltaTime;
                if (desiredColor.a < 0f)
                {
                    desiredColor.a = 0f;
                }
            }

            //if on, lerp color
            if(loseTimeTimer > 0f)
            {
                // The blend weight falls from 1 to 0 as loseTimeTimer runs out; with half of
                // loseTimeTimerMax left, the color is halfway to colorsLoseTime. Alpha is restored
                // afterward, so fading is unaffected.
                float ts = TNUtils.ScaleTo(0, 1, 0, loseTimeTimerMax, loseTimeTimer);
                Color dToColor = colorsLoseTime.Evaluate(t);
                Color cc = Color.Lerp(desiredColor, dToColor, ts);
                float oldAlpha = desiredColor.a;
                desiredColor = cc;
                desiredColor.a = oldAlpha;
            }


            segments[i].color = desiredColor;
        }
	}
}
