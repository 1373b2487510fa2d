/*
 * Animates one stat card at level end: it gets an icon and value, is placed on a fan around the
 * deal-out centre, and after a staggered delay grows in while sliding and turning to its spot.
 * SetupFromController must run before StartFromController, which reads the order index it stores,
 * and Arrange must run before the card animates because it sets the endpoints. State 0 is idle, 1
 * counts down the delay and 2 animates. The UI_LevelOver controller is looked up each time it is
 * needed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_LevelOverStat : MonoBehaviour
{
    [SerializeField] private Sprite[] imageSprites;
    [SerializeField] private Image iconImage;
    [SerializeField] private TextMeshProUGUI textValue;
    [SerializeField] private GameObject innerGO;

    [SerializeField] private AnimationCurve appearCurve;
    [SerializeField] private float appearTimerMax;

    [SerializeField] private AudioPlayer audioPlayer;

    private int state;
    private float timer;
    private float moveTimer;
    private int orderIndex;

    private Vector3 fromPos;
    private Vector3 toPos;
    private float fromAng;
    private float toAng;

    private void Awake()
    {
        state = 0;
    }

    public void Setup(int index)
    {
        iconImage.sprite = imageSprites[index];
        innerGO.SetActive(false);

        // Pitch rises by 0.05 per icon index, so index 2 plays at 1.1.
        audioPlayer.SetPitch(1f + (0.05f * index));
        audioPlayer.Play();
    }

    public void SetImageSprite(Sprite spr)
    {
        iconImage.sprite = spr;
    }

    /// <summary>
    /// Spreads total cards evenly about vertical: with total 4 and spacing d, indices 0..3 get
    /// -1.5d, -0.5d, 0.5d and 1.5d. Adding 90 degrees before cos and sin puts angle 0 straight
    /// above the centre, at (0, dealOutRadiusY).
    /// </summary>
    public void Arrange(int index, int total)
    {
        UI_LevelOver levelOverController = FindObjectOfType<UI_LevelOver>();

        float degreesPerCard = TNUtils.ScaleToPreLimit(levelOverController.degreesPerCard0,
            levelOverController.degreesPerCard1, 0f, 8f, (float)total);

        float ang1 = -degreesPerCard * total / 2f;
        ang1 += degreesPerCard * index;
        ang1 += degreesPerCard / 2f;

        float ang2 = (ang1 + 90f) * Mathf.Deg2Rad;
        float onCircleX = Mathf.Cos(ang2) * levelOverController.dealOutRadiusX;
        float onCircleY = Mathf.Sin(ang2) * levelOverController.dealOutRadiusY;

        float rotAng1 = ang1 * levelOverController.rotAngMultiplier;

        // Reparented to the deal-out centre so position and angle are relative to it; the card
        // starts at the centre.
        transform.parent = levelOverController.dealOutCentre.transform;
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.Euler(0f, 0f, rotAng1);

        fromPos = Vector3.zero;
        toPos = new Vector3(onCircleX, onCircleY, 0f);
        fromAng = 0f;
        toAng = rotAng1;
    }

    public float StartFromController(float perUnitTime)
    {
        innerGO.SetActive(true);
        state = 1;
        // With orderIndex already zero-based, order 1 starts at once and order 3 with perUnitTime
        // 0.2 waits 0.4 seconds; the delay is returned to the caller.
        timer = (float)orderIndex * perUnitTime;
        transform.localScale = Vector3.zero;

        return timer;
    }

    public void SetupFromController(int index, int amt, int _orderIndex)
    {
        // Shifted down by one so the first card has no delay.
        orderIndex = _orderIndex - 1;
        Setup(index);
        textValue.text = amt.ToString();

        timer = 0f;
        transform.localScale = Vector3.zero;
    }

    void Update()
    {
        if (state == 1)
        {
            timer -= Time.deltaTime;
            // When the delay runs out the card pulses the pot and moves to state 2, whose block
            // below runs in the same frame.
            if (timer <= 0f)
            {
                state = 2;
                timer = 0f;
                moveTimer = 0f;
                UI_LevelOver levelOverController = FindObjectOfType<UI_LevelOver>();
                levelOverController.PulsePot();
            }
        }

        if (state == 2)
        {
            timer += Time.deltaTime;
            // Scale follows appearCurve over appearTimerMax seconds, while position and angle
            // reach their targets after a third of a second because moveTimer grows three times as
            // fast as time.
            if (timer >= appearTimerMax)
            {
                timer = appearTimerMax;
                state = 2;
            }

            moveTimer += (Time.deltaTime * 3f);
            if (moveTimer >= 1f)
            {
                moveTimer = 1f;
            }

            float scale = TNUtils.ScaleTo(0f, 1f, 0f, appearTimerMax, timer);
            float evVal = appearCurve.Evaluate(scale);
            transform.localScale = new Vector3(evVal, evVal, evVal);

            transform.localPosition = Vector3.Lerp(fromPos, toPos, moveTimer);

            float newAng = TNUtils.ScaleTo(fromAng, toAng, 0f, 1f, moveTimer);

            transform.localRotation = Quaternion.Euler(0f, 0f, newAng);
        }
    }
}
