/*
 * Shows a popup that grants one reward or a list of rewards, plays a sound, scales the panel in
 * and sprays cloned reward icons toward random points between two markers. InitFromButton either
 * grants everything and closes at once when the auto player is active, or parents the popup and
 * hooks up the close button. A single reward then goes straight to DoPopup. A list is shown by
 * UpdateMultiRewards, which calls DoPopup for the current index whenever isPoppedUp is false.
 * ClosePressed moves to the next index, or saves and destroys the popup after the last one. Every
 * frame Update also gives the value text a random glow.
 */
using AdvancedInspector;
using PathologicalGames;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Pop_RewardOverlay : MonoBehaviour
{
    /// <summary>
    /// Plays the "Coins", "Gems" or "DailyGems" clip that DoPopup picks by reward type.
    /// </summary>
    [SerializeField, Group("Links")]
    AudioPlayerGroup audioGroup;

    [SerializeField, Group("Links")]
    Button closeButton;
    [SerializeField, Group("Links")]
    TextMeshProUGUI textTitle;

    [SerializeField, Group("Links")]
    TextMeshProUGUI textType;

    [SerializeField, Group("Links")]
    TextMeshProUGUI textValue;
    [SerializeField, Group("Links")]
    Image shopItemImage;
    [SerializeField, Group("Links")]
    GameObject innerGO;

    /// <summary>
    /// Template cloned once per shower icon; its world position is where every clone starts.
    /// </summary>
    [SerializeField]
    Pop_RewardOverlayItem gemToCloneGO; //Gem To Clone
    /// <summary>
    /// Its sprite is set from rewardSpritesUI by reward type, and only when the shower is on.
    /// </summary>
    [SerializeField]
    Image gemToCloneImage; //Image for cloning to UI Version

    /// <summary>
    /// Indexed by (int)RewardType, so the order must follow the enum's values.
    /// </summary>
    [SerializeField]
    public Sprite[] rewardSpritesUI;

    /// <summary>
    /// Only the first two are read; each clone's target is a random point on the line between them.
    /// </summary>
    [SerializeField]
    Transform[] endPositions; //Entrance Spot

    /// <summary>
    /// Both curves are read at a normalized time from 0 to 1 and set innerGO's x and y scale.
    /// </summary>
    [SerializeField]
    AnimationCurve animCurveScaleX;

    [SerializeField]
    AnimationCurve animCurveScaleY;

    /// <summary>
    /// Length of the scale-in in seconds.
    /// </summary>
    [SerializeField]
    float timerMax;

    float timer;
    int state; //0=idle,1=gem spawning and scaling,2=done

    /// <summary>
    /// True only after the list form of InitFromButton; it switches ClosePressed to step through
    /// the list and lets UpdateMultiRewards run.
    /// </summary>
    bool usingRIList;
    int currentRIIndex;

    bool doShower;

    List<string> multiTitles;

    List<RewardItem> multiItems;
    /// <summary>
    /// While false in list mode, the next Update shows the reward at currentRIIndex.
    /// </summary>
    bool isPoppedUp;

    /// <summary>
    /// Countdown to the next shower clone; clones are spaced at least 0.05 s apart, and at most one
    /// spawns per frame.
    /// </summary>
    float genTimer;
    int numGenerated;
    /// <summary>
    /// Set to the reward's value, so a 30-coin reward sprays 30 icons.
    /// </summary>
    int numToGenerate;

    void Awake()
    {
        state = 0;
        currentRIIndex = 0;
        usingRIList = false;
        isPoppedUp = false;
        doShower = false;
    }

    void Start()
    {
    }

    void OnDestroy()
    {
        // The popup's own material copy, made in InitFromButton, goes with it.
        Destroy(textValue.fontMaterial);
    }

    /// <summary>
    /// Builds a 30-coin InstantCoins reward and runs it through the single-reward path with no
    /// parent.
    /// </summary>
    void DoTestStart()
    {
        RewardItem ri = new RewardItem();
        ri.rewardType = RewardType.InstantCoins;
        ri.rewardValue = 30;
        InitFromButton(null, "TestTitle", ri);
    }

    void UpdateMultiRewards()
    {
        if (!usingRIList)
        {
            return;
        }

        if (!isPoppedUp)
        {
            DoPopup(multiItems[currentRIIndex], multiTitles[currentRIIndex]);
        }
    }

    /// <summary>
    /// Used by the auto-player path, which skips the close button.
    /// </summary>
    void CloseImmediate()
    {
        SaveData.SaveAll();
        Destroy(this.gameObject);
    }

    /// <summary>
    /// With three rewards, the third press makes currentRIIndex 3, which is not below Count 3, so
    /// the popup saves and closes. Earlier presses only clear isPoppedUp so the next reward shows
    /// on the next frame.
    /// </summary>
    void ClosePressed(GameObject go)
    {
        if (!usingRIList)
        {
            SaveData.SaveAll();
            Destroy(this.gameObject);
        }
        else
        {
            currentRIIndex++;
            //if we're on the last one..
            if (currentRIIndex >= multiItems.Count)
            {
                SaveData.SaveAll();
                Destroy(this.gameObject);
            }
            else
            {
                isPoppedUp = false;
            }
        }
    }

    /// <summary>
    /// Titles and items are paired by index, so _titles needs an entry for every item that gets
    /// shown.
    /// </summary>
    public void InitFromButton(Transform parentTransform, List<string> _titles, List<RewardItem> _items)
    {
        textValue.fontMaterial = Instantiate(textValue.fontSharedMaterial); //So we can set separate glow on each one...

        multiTitles = _titles;
        // In this path multiItems is never stored; every item is granted and the popup is
        // destroyed before any display.
        if (AutoPlayerBase.isActive)
        {//Do these immediately, no animation
            foreach (RewardItem ri in _items)
            {
                DoImmediate(ri);
            }
            CloseImmediate();
            return; //Done
        }
        
        multiItems = _items;
        currentRIIndex = 0;
        usingRIList = true;

        // A null parent keeps the current one.
        if (parentTransform != null)
            transform.parent = parentTransform;
        transform.SetAsLastSibling();//Just so it's always on top
        // Setting parent keeps the world position, so local scale and position are reset to center
        // the popup at unit size in its new parent.
        transform.localScale = Vector3.one;
        transform.localPosition = Vector3.zero;
        UIHelper.AddButton(closeButton, ClosePressed);

    }

    /// <summary>
    /// Same setup as the list form, but it shows the one reward at once through DoPopup.
    /// </summary>
    public void InitFromButton(Transform parentTransform, string _title, RewardItem ri)
    {
        textValue.fontMaterial = Instantiate(textValue.fontSharedMaterial); //So we can set separate glow on each one...

        if (AutoPlayerBase.isActive)
        {//Do these immediately, no animation
            DoImmediate(ri);
            CloseImmediate();
            return; //Done
        }

        usingRIList = false;

        if (parentTransform != null)
            transform.parent = parentTransform;
        transform.SetAsLastSibling();//Just so it's always on top
        transform.localScale = Vector3.one;
        transform.localPosition = Vector3.zero;
        UIHelper.AddButton(closeButton, ClosePressed);
        DoPopup(ri, _title);
    }

    void DoImmediate(RewardItem ri)
    {
        ri.AwardValues();         //On start
    }

    /// <summary>
    /// Restarts the scale-in animation and the shower for one reward. The values are granted at
    /// once, before any animation, so the reward is kept however soon the popup is closed.
    /// </summary>
    void DoPopup(RewardItem ri, string title)
    {
        textTitle.text = title;
        timer = 0f;
        state = 1;//gem spawning state

        numGenerated = 0;
        numToGenerate = ri.rewardValue;

        ri.AwardValues();         //On start
        doShower = true;

        //Default to these
        shopItemImage.enabled = false;
        textValue.enabled = true;

        textValue.text = ri.rewardValue.ToString();
        textType.text = ri.GetRewardText();

        // Each type picks its own clip; a type that matches none of these checks plays nothing.
        if (ri.rewardType == RewardType.InstantCoins)
            audioGroup.Play("Coins");
        if (ri.rewardType == RewardType.InstantCherry)
            audioGroup.Play("Gems");
        if (ri.rewardType == RewardType.DailyCherries)
            audioGroup.Play("DailyGems");

        // For ShopItem, rewardValue is used as a buyable id, not an amount. The item's sprite and
        // category are shown instead of a number, and the shower is turned off.
        if (ri.rewardType == RewardType.ShopItem)
        {
            textValue.enabled = false;
            shopItemImage.enabled = true;
            doShower = false;
            audioGroup.Play("DailyGems");

            Pop_BuyableDef bd = GlobalDatabase.GetAsset().buyablesDatabase.GetDef(ri.rewardValue);
            shopItemImage.sprite = bd.shopSprite;
            textType.text = bd.category.ToString();
        }

        //Set the showgem images...
        if (doShower)
            gemToCloneImage.sprite = rewardSpritesUI[(int)ri.rewardType];

        isPoppedUp = true;
    }

    /// <summary>
    /// UpdateMultiRewards runs first, so a list reward readied by ClosePressed is shown and starts
    /// animating in the same frame.
    /// </summary>
    void Update()
    {
        UpdateMultiRewards();

        //Keep generating 'gems'
        if (state != 0 && doShower && numGenerated < numToGenerate)
        {
            genTimer -= Time.deltaTime;
            if (genTimer <= 0f)
            {
                Pop_RewardOverlayItem overlayItem = Instantiate(gemToCloneGO);
                overlayItem.transform.parent = innerGO.transform;
                overlayItem.transform.localScale = Vector3.one;
                // Set after parenting, so the clone starts at the template's world position
                // whatever innerGO's scale is.
                overlayItem.transform.position = gemToCloneGO.transform.position;
                Vector3 overlayItemEndPos = Vector3.Lerp(endPositions[0].position, endPositions[1].position, TNRandom.RandBetweenFloat(0f, 1f));
                overlayItem.InitFromController(overlayItemEndPos);
                genTimer = 0.05f;
                numGenerated++;
            }
        }

        //Animate the text
        if (state == 1)
        {
            timer += Time.deltaTime;
            if (timer >= timerMax)
            {
                timer = timerMax;
                state = 2; 
            }


            //scale the text
            float t = TNUtils.ScaleTo(0, 1, 0, timerMax, timer);
            float valX = animCurveScaleX.Evaluate(t);
            float valY = animCurveScaleY.Evaluate(t);

            innerGO.transform.localScale = new Vector3(valX, valY, 1f);

        }

        // A new random glow power from 0 to 1 each frame makes the number flicker; it goes on the
        // popup's own material copy.
        float rand = TNRandom.RandBetweenFloat(0f, 1f);
        Material mat = textValue.fontMaterial;
        mat.SetFloat(ShaderUtilities.ID_GlowPower, rand);
    }
}
