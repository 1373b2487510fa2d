/*
 * One ball in the bingo ball machine. It is a state machine advanced by an outside caller through
 * UpdateFromController, not by a Unity Update. InitFromController parents a fresh ball under the
 * holder and sets it bouncing. InitReveal and InitRevealedBall set up a ball that grows in along
 * revealCurve, and InitRemovedBall copies another ball, which then slides off and spins.
 * ChangeType chooses the face sprite from type and ballIndex, and SetColumnTint chooses the
 * background sprite and colour. While InPlay, the ball moves in a straight line at moveVel; when a
 * step would take it outside the holder's radius, it steps back and heads toward the centre marker
 * with a random angular spread.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using AdvancedInspector;

public class BingoBall : MonoBehaviour
{
    /// <summary>
    /// UpdateFromController acts on Revealed, RemovedMovingOff, RemovedFinishedMoving, InPlay and
    /// MovingToHole. Any other state leaves the ball where it is.
    /// </summary>
    public enum State
    {
        InPlay,
        Current,
        NotInPlay,
        Revealed,
        RevealedFinished,
        MovingToHole,

        RemovedMovingOff,
        RemovedFinishedMoving,

        Inactive,
        Collected,
    }

    /// <summary>
    /// Selects the face sprite in ChangeType and the background in SetColumnTint.
    /// </summary>
    public enum Type
    {
        Number,
        Bonus,
        Bad,
        Powerup,
        GalleryToken,
    }

    // Ball Settings
    [SerializeField] [Group("Settings")]
    private float revealTime;
    [SerializeField] [Group("Settings")]
    private AnimationCurve revealCurve;
    [SerializeField] [Group("Settings")]
    private AnimationCurve squishCurve;
    [SerializeField] [Group("Settings")]
    private float squishTime;
    [SerializeField] [Group("Settings")]
    private float squishMultiplier;

    // Linkage
    [SerializeField] [Group("Linkage")]
    private GameObject innerGO;

    // Ball Colors
    [SerializeField] [Group("Colors")]
    private Color ballTextColor_Number;
    [SerializeField] [Group("Colors")]
    private Color ballTextColor_Bonus;

    // Sprite ball transforms
    [SerializeField] [Group("Sprite")]
    private SpriteRenderer numberText_SPR;
    [SerializeField] [Group("Sprite")]
    private GameObject innerGO_SPR;
    [SerializeField] [Group("Sprite")]
    private SpriteRenderer ballOverlaySprite;
    [SerializeField] [Group("Sprite")]
    private SpriteRenderer ballSprite;

    // Generic
    [HideInInspector]
    public State state;
    [HideInInspector]
    public Type type;
    /// <summary>
    /// Counts down to 0 in UpdateFromController and stops there; BringBackOn sets it to 3.
    /// </summary>
    public float bringOnTimer;
    /// <summary>
    /// The velocity used for InPlay movement. It is set to a random direction at creation and
    /// replaced by an inward one after each bounce.
    /// </summary>
    private Vector3 moveVel;
    public int numTokens;
    private float timerMax;
    private float squishTimer;
    public int powerupIndex;
    private float timer;

    // Other Settings
    private BingoBallsHolder holder;
    [HideInInspector]
    public int ballIndex;
    [HideInInspector]
    public int ballNumber;
    private float scale;
    private Vector3 pos;
    private Vector3 vel;
    private Rect holderRect;
    private float gravity;
    private Vector3 accel;
    /// <summary>
    /// The squared radius lets the bounds test compare squared distances without a square root. The
    /// centre coordinates are set to 0, so the circle is centred on the ball parent's local origin.
    /// </summary>
    private float holderRadius2;
    private float holderCentreX;
    private float holderCentreY;
    /// <summary>
    /// /// Game Methods
    /// </summary>
    /// 

    public bool IsInPlay()
    {
        // True only for InPlay.
        return ( (state == State.InPlay) ? (true) : (false) );
    }

    /// <summary>
    /// True while the ball is heading to the hole or sitting in it as the current ball.
    /// </summary>
    public bool IsInHole()
    {
        if ( state == State.MovingToHole )
        {
            return true;
        }

        if ( state == State.Current )
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Hides the visuals. No branch of UpdateFromController handles Collected, so the ball then
    /// stays still.
    /// </summary>
    public void SetCollected()
    {
        state = State.Collected;

        innerGO.SetActiveCached(false);
    }

    /// <summary>
    /// Sets timer to 1; the MovingToHole branch of UpdateFromController then counts it down.
    /// </summary>
    public void GoneInHole()
    {
        state = State.MovingToHole;
        timer = 1f;
    }

    public void SetInactive()
    {
        state = State.Inactive;
        innerGO.SetActiveCached(false);
    }

    // Ball is existing already!
    public void InitRevealedBall()
    {
        // Forces a Number ball with index 0 and a scale of 0; the Revealed branch of
        // UpdateFromController then grows it along revealCurve, using whatever timer and timerMax
        // currently hold.
        state = State.Revealed;

        type = Type.Number;
        ballIndex = 0;

        ChangeType();

        SetColumnTint();

        innerGO.SetActiveCached(true);
        scale = 0f;

        ballSprite.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
    }

    public void InitReveal()
    {
        scale = 0f;
        transform.localScale = new Vector3(scale, scale, scale);

        SetColumnTint();

        // Moves all three sprites to the SelectedBall layer with orders 0, 1 and 2, so the
        // background, overlay and number stay stacked in that order.
        ballOverlaySprite.sortingLayerName = "SelectedBall";
        ballSprite.sortingLayerName = "SelectedBall";
        numberText_SPR.sortingLayerName = "SelectedBall";

        ballSprite.sortingOrder = 0;
        ballOverlaySprite.sortingOrder = 1;
        numberText_SPR.sortingOrder = 2;

        timer = 0f;
        timerMax = revealTime;

        ballSprite.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
    }

    /// <summary>
    /// Copies another ball's identity and places it at the local origin. The RemovedMovingOff
    /// branch then moves it right at 20 units per second for the 3 seconds set in timer, 60 units
    /// in all, before hiding it. Orders 10 to 12 draw it above a revealed ball's 0 to 2 on the same
    /// layer.
    /// </summary>
    public void InitRemovedBall(BingoBall otherBall)
    {
        SetFrom(otherBall);

        ChangeType();
        SetColumnTint();

        innerGO.SetActiveCached(true);

        state = State.RemovedMovingOff;
        transform.localPosition = Vector3.zero;
        innerGO.SetActiveCached(true);

        timer = 3f;

        ballOverlaySprite.sortingLayerName = "SelectedBall";
        ballSprite.sortingLayerName = "SelectedBall";
        numberText_SPR.sortingLayerName = "SelectedBall";

        ballSprite.sortingOrder = 10;
        ballOverlaySprite.sortingOrder = 11;
        numberText_SPR.sortingOrder = 12;
    }

    // Fresh ball
    public void InitFromController(BingoBallsHolder _holder, int _ballIndex, Type _type, int _powerupIndex = 0)
    {
        powerupIndex = _powerupIndex;
        type = _type;

        holder = _holder;
        ballIndex = _ballIndex;

        // The displayed number is one-based, so ball index 0 is ball number 1.
        ballNumber = ballIndex + 1;

        transform.parent = holder.generatedBallHolder;
        transform.localScale = Vector3.one;

        accel = Vector3.zero;

        holderRect = holder.GetRect();
        gravity = holder.gravity;

        // A random speed is drawn within the holder's ranges for each axis, and each axis gets a
        // random sign.
        vel = new Vector3(GetNewXVelBoth(), GetNewYVelBoth(), 0f);
        moveVel = GetRandomRadialVel();

        pos = new Vector3(holder.centreMarker.localPosition.x, holder.centreMarker.localPosition.y, 0f);

        transform.localPosition = pos;

        ChangeType();

        state = State.InPlay;
        innerGO.SetActiveCached(true);

        SetColumnTint();

        squishTimer = 0f;

        // Each ball gets its own band of three sorting orders, so its parts never interleave with
        // another ball's. For example, index 4 uses 12, 13 and 14.
        ballSprite.sortingOrder = ballIndex * 3;
        ballOverlaySprite.sortingOrder = ballIndex * 3 + 1;
        numberText_SPR.sortingOrder = ballIndex * 3 + 2;

        bringOnTimer = 0f;

        holderRadius2 = holder.radius * holder.radius;

        holderCentreX = 0f;
        holderCentreY = 0f;

        ballSprite.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
    }

    /// <summary>
    /// Puts the ball back at the centre marker in play. moveVel is not changed.
    /// </summary>
    public void ReInsert()
    {
        pos = new Vector3(holder.centreMarker.localPosition.x, holder.centreMarker.localPosition.y, 0f);
        vel = new Vector3(GetNewXVelBoth(), GetNewYVelBoth(), 0f);
        state = State.InPlay;
        innerGO.SetActiveCached(true);
        ballSprite.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
    }

    /// <summary>
    /// Copies identity and refreshes the face sprite only; the background tint is left for the
    /// caller to set.
    /// </summary>
    public void SetFrom(BingoBall otherBall)
    {
        ballIndex = otherBall.ballIndex;
        ballNumber = otherBall.ballNumber;
        powerupIndex = otherBall.powerupIndex;
        type = otherBall.type;
        ChangeType();
    }

    private void SetColumnTint()
    {
        GlobalDatabase db = GlobalDatabase.GetAsset();
        if ( type == Type.Number )
        {
            // The column is ballIndex divided by the number of balls per column on the first bingo
            // card. With 15 per column, index 17 falls in column 1. numberBallBackTints needs an
            // entry for every column.
            int numBallNumbersPerColumn = LevelController_Bingo.Inst().bingoCards[0].numBallNumbersPerColumnGroup;
            int columnIndex = ballIndex / numBallNumbersPerColumn;
            ballSprite.sprite = GlobalDatabase.GetAsset().bingoGlobalDatabase.ballPlainBackgroundSprite;
            ballSprite.color = GlobalDatabase.GetAsset().bingoGlobalDatabase.numberBallBackTints[columnIndex];

            ballOverlaySprite.enabled = true;
        }
        else if ( type == Type.Bonus )
        {
            ballOverlaySprite.enabled = false;
            ballSprite.sprite = db.bingoGlobalDatabase.ballBackgroundBonusSprite;
            ballSprite.color = Color.white;
        }
        else if ( type == Type.Powerup )
        {
            ballOverlaySprite.enabled = false;
            // A powerup ball's background is chosen by casting the powerup's scarcity to an index
            // into ballBackgroundPowerupSprites.
            ballSprite.sprite = db.bingoGlobalDatabase.ballBackgroundPowerupSprites[(int)db.powerupDatabase.GetItem(powerupIndex).scarcity];
            ballSprite.color = Color.white;
        }
        else
        {
            ballOverlaySprite.enabled = false;
            ballSprite.sprite = db.bingoGlobalDatabase.ballBackgroundDefaultSprite;
            ballSprite.color = Color.white;
        }
    }

    public void ChangeType()
    {
        if ( type == Type.Number )
        {
            // ballTextSprites is indexed by ballIndex, so it needs one sprite per number ball.
            numberText_SPR.sprite = GlobalDatabase.GetAsset().bingoGlobalDatabase.ballTextSprites[ballIndex];
            numberText_SPR.color = ballTextColor_Number;
        }
        else if ( type == Type.Bonus )
        {
            numberText_SPR.sprite = GlobalDatabase.GetAsset().bingoGlobalDatabase.ballBonusSprite;
            numberText_SPR.color = ballTextColor_Bonus;
        }
        else if ( type == Type.Bad )
        {
            numberText_SPR.sprite = GlobalDatabase.GetAsset().bingoGlobalDatabase.ballBadSprite;
            numberText_SPR.color = Color.white;
        }
        else if ( type == Type.Powerup )
        {
            numberText_SPR.sprite = GlobalDatabase.GetAsset().powerupDatabase.GetItem(powerupIndex).GetGameSprite();
            numberText_SPR.color = Color.white;
        }
        else if ( type == Type.GalleryToken )
        {
            numberText_SPR.sprite = GlobalDatabase.GetAsset().bingoGlobalDatabase.ballGalleryDaubSprite;
            numberText_SPR.color = Color.white;
        }
    }

    private void UpdatePowerupSprite(float dt)
    {
        if ( type == Type.Powerup )
        {
            // Only powerup balls spin their background, at 300 degrees per second.
            ballSprite.transform.Rotate(0f, 0f, 300f * dt);
        }
    }

    public void UpdateFromController(float dt)
    {
        UpdatePowerupSprite(dt);

        bringOnTimer -= dt;
        if ( bringOnTimer <= 0f )
        {
            bringOnTimer = 0f;
        }

        if ( state == State.Revealed )
        {
            timer += dt;
            // Clamps timer at timerMax so the scale settles at the end of revealCurve. timer is
            // mapped through TNUtils.ScaleTo before the curve is evaluated.
            if ( timer >= timerMax )
            {
                timer = timerMax;
            }

            float normScale = TNUtils.ScaleTo(0f, 1f, 0f, timerMax, timer);
            normScale = revealCurve.Evaluate(normScale);

            scale = normScale;
            transform.localScale = new Vector3(scale, scale, scale);
        }
        else if ( state == State.RemovedFinishedMoving )
        {
        }
        else if ( state == State.RemovedMovingOff )
        {
            // Moves right and spins at 600 degrees per second. When timer reaches 0, the ball is
            // hidden and switches to RemovedFinishedMoving, whose empty branch leaves it
            // untouched.
            transform.localPosition += new Vector3(20f, 0f, 0f) * dt;
            timer -= dt;
            if ( timer <= 0f )
            {
                state = State.RemovedFinishedMoving;
                innerGO.SetActiveCached(false);
            }

            transform.Rotate(0f, 0f, 600f * dt);
        }
        else if ( state == State.InPlay )
        {
            Vector3 oldPos = pos;
            pos = pos + (moveVel * dt);

            float diffX = pos.x - holderCentreX;
            float diffY = pos.y - holderCentreY;

            float distSqr = (diffX * diffX) + (diffY * diffY);
            // If the step would leave the circle, the old position is restored, so the ball never
            // goes outside. It then gets a new velocity aimed inward, and squishTimer is set to
            // squishTime.
            if ( distSqr > holderRadius2 )
            {
                pos = oldPos;
                moveVel = GetNewRadialVel();

                squishTimer = squishTime;
            }

            transform.localPosition = pos;
        }
        else if ( state == State.MovingToHole )
        {
            Vector3 dest = holder.holeTransform.position + new Vector3(0f, -0.1f, 0f);
            Vector3 curr = transform.position;
            curr = curr + ((dest - curr) * 5f * Time.deltaTime);
            curr.y = 0f;

            // Subtracting 99999 takes timer below 0 on the first update in this state, so the ball
            // becomes Current and is hidden straight away.
            timer -= 99999f;
            if ( timer <= 0f )
            {
                state = State.Current;
                innerGO.SetActiveCached(false);
            }
        }
    }

    /// <summary>
    /// Returns the ball to play at the centre marker and shows it again. bringOnTimer is set to 3
    /// and counts down in UpdateFromController.
    /// </summary>
    public void BringBackOn()
    {
        innerGO.SetActiveCached(true);
        state = State.InPlay;

        pos.x = holder.centreMarker.localPosition.x;
        pos.y = holder.centreMarker.localPosition.y;
        vel = new Vector3(GetNewXVelBoth(), GetNewYVelBoth(), 0f);

        transform.localPosition = pos;

        bringOnTimer = 3f;
    }

    /// <summary>
    /// Returns a magnitude between 2 and 4 with a random sign.
    /// </summary>
    private float GetNewAccelBoth()
    {
        float ret = TNRandom.RandBetweenFloat(2f, 4f);

        if ( TNRandom.RandBool() )
        {
            ret = -ret;
        }

        return ret;
    }

    private float GetNewYVelBoth()
    {
        float ret = GetNewYVel();

        if ( TNRandom.RandBool() )
        {
            ret = -ret;
        }

        return ret;
    }

    private float GetNewYVel()
    {
        return TNRandom.RandBetweenFloat(holder.yvel0, holder.yvel1);
    }

    private float GetNewXVelBoth()
    {
        float ret = GetNewXVel();

        if ( TNRandom.RandBool() )
        {
            ret = -ret;
        }

        return ret;
    }

    private float GetNewXVel()
    {
        return TNRandom.RandBetweenFloat(holder.xvel0, holder.xvel1);
    }

    /// <summary>
    /// Picks a uniformly random angle and a speed between radialBallSpeedA and radialBallSpeedB.
    /// </summary>
    private Vector3 GetRandomRadialVel()
    {
        float angle = TNRandom.RandBetweenFloat(0f, 360f);
        float angleRads = Mathf.Deg2Rad * angle;

        Vector3 dir = new Vector3(Mathf.Cos(angleRads), Mathf.Sin(angleRads), 0f);
        dir *= TNRandom.RandBetweenFloat(holder.radialBallSpeedA, holder.radialBallSpeedB);

        return dir;
    }

    private Vector3 GetNewRadialVel()
    {
        float targetRadialDirection;

        Vector3 targetPos = holder.centreMarker.localPosition;
        // The angle points from the ball toward the centre marker in local space. It is then
        // shifted by up to radialBounceOffset degrees either way, so with an offset of 20 the ball
        // leaves within 20 degrees of straight inward.
        targetRadialDirection = Mathf.Atan2(targetPos.y - pos.y, targetPos.x - pos.x);

        float angleSpread = Mathf.Deg2Rad * holder.radialBounceOffset;
        float addAngle = TNRandom.RandBetweenFloat(-angleSpread, angleSpread);
        targetRadialDirection += addAngle;

        Vector3 normal = new Vector3(Mathf.Cos(targetRadialDirection), Mathf.Sin(targetRadialDirection), 0f);
        normal *= TNRandom.RandBetweenFloat(holder.radialBallSpeedA, holder.radialBallSpeedB);

        return normal;
    }
}
