/*
 * Flies one cloned reward icon in a straight line from where it was placed to a given end point,
 * over a random 1.5 to 2 seconds, then destroys it. Awake leaves it idle, so nothing moves until
 * InitFromController is called.
 */
using UnityEngine;

public class Pop_RewardOverlayItem : MonoBehaviour
{
     Vector3 endPos;
     Vector3 startPos;

     float ang;
     float angVel;

     float timer;
     float timerMax;

     int state;

    void Awake()
    {
        state = 0;
    }

    public void InitFromController(Vector3 _endPos)
    {
        endPos = _endPos;
        startPos = transform.position;
        ang = TNRandom.RandCircleDegrees();
        angVel = TNRandom.RandBetweenFloat(180f, 500f);
        if (TNRandom.RandBool()) angVel = -angVel;

        state = 1;

        timer = 0f;
        timerMax = TNRandom.RandBetweenFloat(1.5f, 2f);
    }

    void Update()
    {
        if(state == 1)
        {
            timer += Time.deltaTime;
            // Clamping makes the last lerp land exactly on endPos; Destroy only takes effect at
            // the end of the frame.
            if(timer >= timerMax)
            {
                timer = timerMax;
                Destroy(this.gameObject);
            }

            //lerp to end
            transform.position = Vector3.Lerp(startPos, endPos, timer / timerMax);
        }

    }
}
