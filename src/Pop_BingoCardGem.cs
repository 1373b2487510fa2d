/*
 * Slides a gem up from ten units below its placed position over moveOnTime seconds, shaped by
 * speedCurve, then plays its animation once and stops moving. InitFromController takes the current
 * position as the end point, so it must be called after the gem is placed.
 */
using UnityEngine;

public class Pop_BingoCardGem : MonoBehaviour
{

    [SerializeField]
    AnimationCurve speedCurve;
    [SerializeField]
    float moveOnTime;

    [SerializeField]
    Animation anim;

    Vector3 endPos;
    Vector3 startPos;
    float timer;
    float timerMax;
    int state;


    public void InitFromController()
    {
        endPos = transform.position;
        startPos = endPos + new Vector3(0, -10, 0);

        transform.position = startPos;

        timer = 0;
        timerMax = moveOnTime;
        state = 0;
    }
	
	// Update is called once per frame
	void Update () {

        if (state == 0)
        {
            // move on

            timer = timer + Time.deltaTime;
            if (timer >= timerMax)
            {
                // Clamping keeps the last frame exactly at endPos.
                timer = timerMax;
                state = 1;

                anim.Play();
            }

            float t = TNUtils.ScaleTo(0, 1, 0, timerMax, timer);
            t = speedCurve.Evaluate(t);

            Vector3 v = Vector3.Lerp(startPos, endPos, t);

            transform.position = v;
        }
	
	}
}
