/*
 * Flies a powerup amount from where it spawned to the bingo pot marker, then shrinks away.
 * InitFromController fixes both end points and starts the flight. Update moves the object over
 * moveTime seconds along an arc from moveYCurve. On arrival it shimmies the pot and spawns
 * particles. It then scales the object by stopScaleCurve for stopTime seconds and destroys it.
 */
using UnityEngine;
using TMPro;

public class Pop_BingoPowerupPopup : MonoBehaviour
{
    [SerializeField]
    TextMeshPro amountText;


    [SerializeField]
    AnimationCurve moveVelCurve;
    [SerializeField]
    AnimationCurve stopScaleCurve;


    [SerializeField]
    AnimationCurve moveYCurve;
    [SerializeField]
    float moveYMultiplier;

    float moveTime = 0.5f;
    float stopTime = 1f;

    float timer;
	int state;

    Vector3 fromPos;
    Vector3 toPos; 

    /// <summary>
    /// State 0 keeps Update idle until InitFromController sets the end points.
    /// </summary>
    void Awake() {
		state = 0;
	}


    public void InitFromController(int amount)
    {
        Vector3 pos = transform.position;
        pos.z = 0;
        transform.position = pos;

        if(amountText != null) {
            amountText.text = amount.ToString();
        }


        toPos = LevelController_Bingo.Inst().bingoInfo.repositoryMarkerTransform.position;
        fromPos = transform.position;

		state = 1;
    }

    // Update is called once per frame
    void Update()
    {
		if (state == 1) {
			// do the part with the movement

			timer = timer + Time.deltaTime;
			if (timer >= moveTime) {
				timer = moveTime;
				state = 2;
			}


			float t= TNUtils.ScaleTo (0, 1, 0, moveTime, timer);

            // get position from t
            Vector3 v = Vector3.Lerp(fromPos, toPos, t);
            // The curve value times moveYMultiplier lifts the straight lerped point, which sets
            // the arc height.
            v.y = v.y + (moveYCurve.Evaluate(t)) * moveYMultiplier;

            transform.position = v;
            
            // Arrival runs in the same frame that reaches moveTime, after the last position is
            // set; timer restarts for the shrink stage.
            if ( state == 2) {
				// end of movement
				timer = 0;

				LevelController_Bingo.Inst ().bingoInfo.ShimmyPot ();

                GameObject po = Instantiate(LevelController_Bingo.Inst().powerupParticleSystem);
                po.transform.localScale = new Vector3(1, 1, 1);
                v = transform.position;
                v.z = 0;
                po.transform.position = v;
            }
		}
		else if (state == 2) {


			timer = timer + Time.deltaTime;
			if (timer >= stopTime) {
				timer = stopTime;
				state = 3;

                Destroy(gameObject);
			}


			float t= TNUtils.ScaleTo (0, 1, 0, stopTime, timer);



			float h = stopScaleCurve.Evaluate (t);
			transform.localScale = new Vector3 (h, h, h);

		}


    }

}
