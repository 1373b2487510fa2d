/*
 * Runs a login screen that shows either the sign-in options or a logged-in panel, depending on
 * Firebase login state. Awake starts Facebook initialisation, and Start wires the buttons and sets
 * the first visibility. Every frame, Update calls UpdateButtons to swap the areas to match
 * FirebaseHelper.IsLoggedIn, then refreshes the debug texts. On the first logged-in frame it
 * starts a coroutine that downloads the user's photo into the avatar image. The Email, SMS and
 * Twitter buttons only open popups, the Facebook button calls FacebookHelper.Login, and both play
 * buttons open the level select screen.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using AdvancedInspector;

public class GeneralLoginHolder : MonoBehaviour
{
    [SerializeField, Group("Facebook")]
    GameObject facebookAreaGO;
    [SerializeField, Group("Facebook")]
    Button facebookLoginButton;
    [SerializeField, Group("Email")]
    GameObject emailAreaGO;
    [SerializeField, Group("Email")]
    Button emailLoginButton;
    [SerializeField, Group("Email")]
    GameObject emailPopupWindow;
    [SerializeField, Group("SMS")]
    GameObject smsAreaGO;
    [SerializeField, Group("SMS")]
    Button smsLoginButton;
    [SerializeField, Group("SMS")]
    GameObject smsPopupWindow;
    [SerializeField, Group("Twitter")]
    GameObject twitterAreaGO;
    [SerializeField, Group("Twitter")]
    Button twitterLoginButton;
    [SerializeField, Group("Twitter")]
    GameObject twitterPopupWindow;
    [SerializeField, Group("General")]
    GameObject holderGO;
    [SerializeField, Group("General")]
    GameObject loginAreaGO;
    [SerializeField, Group("General")]
    Button playButton;
    [SerializeField, Group("LoggedIn")]
    Texture defaultUserTexture;
    [SerializeField, Group("LoggedIn")]
    RawImage defaultUserRawImage;
    [SerializeField, Group("LoggedIn")]
    GameObject loggedInAreaGO;
    [SerializeField, Group("LoggedIn")]
    Button loggedInPlayButton;
    [SerializeField, Group("LoggedIn")]
    TextMeshProUGUI loggedInText;
    [SerializeField, Group("Debug")]
    TextMeshProUGUI textUserID;
    [SerializeField, Group("Debug")]
    TextMeshProUGUI textUserName;

    /// <summary>
    /// Chooses which area SetActive toggles. LoggedIn maps to the logged-in panel and the rest map
    /// to their provider's area.
    /// </summary>
    enum LoginType { LoggedIn, Facebook, SMS, Twitter, Email }

    /// <summary>
    /// Set on the first logged-in frame whether or not a photo URL exists, so the photo download is
    /// tried at most once for each instance of this component.
    /// </summary>
    bool hasSetImage;

    //***********************************************************************************************
    // AWAKE
    //***********************************************************************************************
    void Awake()
    {
        // This runs in Awake, so initialisation is requested before Start wires the Facebook
        // button that calls FacebookHelper.Login.
        TNAnalytics.LogEvent("Facebook", "InitFacebook", string.Empty);
        FacebookHelper.Inst().InitFacebook();
    }

    //***********************************************************************************************
    // START
    //***********************************************************************************************
    void Start()
    {
        // The default picture stays in place until LoadImage finishes a download without error.
        defaultUserRawImage.texture = defaultUserTexture;

        // playButton and loggedInPlayButton share PlayPressed, so the login area and the logged-in
        // area both lead to the same screen.
        UIHelper.AddButton(facebookLoginButton, FacebookPressed);
        UIHelper.AddButton(emailLoginButton, EmailPressed);
        UIHelper.AddButton(smsLoginButton, SMSPressed);
        UIHelper.AddButton(twitterLoginButton, TwitterPressed);
        UIHelper.AddButton(playButton, PlayPressed);
        UIHelper.AddButton(loggedInPlayButton, PlayPressed);

        // This is only a starting layout. The first Update calls UpdateButtons, which swaps the
        // areas at once if Firebase already reports a login.
        loginAreaGO.SetActive(true);
        loggedInAreaGO.SetActive(false);
        emailPopupWindow.SetActive(false);
        smsPopupWindow.SetActive(false);
        twitterPopupWindow.SetActive(false);
    }

    //***********************************************************************************************
    // SET ACTIVE
    //***********************************************************************************************
    void SetActive(LoginType loginType, bool active)
    {
        // Each check is independent, and only the area matching loginType changes. LoggedIn drives
        // the same loggedInAreaGO that UpdateButtons also sets directly.
        if (loginType == LoginType.LoggedIn)
        {
            loggedInAreaGO.SetActive(active);
        }

        if (loginType == LoginType.Email)
        {
            emailAreaGO.SetActive(active);
        }
        if (loginType == LoginType.Twitter)
        {
            twitterAreaGO.SetActive(active);
        }
        if (loginType == LoginType.Facebook)
        {
            facebookAreaGO.SetActive(active);
        }
        if (loginType == LoginType.SMS)
        {
            smsAreaGO.SetActive(active);
        }
    }

    //***********************************************************************************************
    // SET ALL LOGINS ACTIVE
    //***********************************************************************************************
    void SetAllLoginsActive(bool active)
    {
        // Only the Email and Facebook areas are switched here. The SMS and Twitter areas keep
        // whatever state they have in the scene.
        SetActive(LoginType.Email, active);
        SetActive(LoginType.Facebook, active);
    }

    //***********************************************************************************************
    // TWITTER PRESSED
    //***********************************************************************************************
    void TwitterPressed()
    {
        // The popup is moved back to its parent's origin before it is shown, so it opens in the
        // same place each time even if it was moved earlier.
        twitterPopupWindow.transform.localPosition = new Vector3(0, 0, 0);
        twitterPopupWindow.SetActive(true);
    }

    //***********************************************************************************************
    // FACEBOOK PRESSED
    //***********************************************************************************************
    void FacebookPressed()
    {
        TNAnalytics.LogEvent("Facebook", "Login", string.Empty);

        // The login outcome is not handled here. UpdateButtons picks it up on a later frame
        // through FirebaseHelper.IsLoggedIn.
        FacebookHelper.Inst().Login();
    }

    void EmailPressed()
    {
        emailPopupWindow.transform.localPosition = new Vector3(0, 0, 0);
        emailPopupWindow.SetActive(true);
    }

    void SMSPressed()
    {
        smsPopupWindow.transform.localPosition = new Vector3(0, 0, 0);
        smsPopupWindow.SetActive(true);
    }

    //***********************************************************************************************
    // PLAY PRESSED
    //***********************************************************************************************
    void PlayPressed()
    {
        // Both play buttons end up here, whether or not the user is logged in.
        GlobalUIController.StartScreen("pop_scene_level_select", 0.3f, true);
    }

    //***********************************************************************************************
    // UPDATE BUTTONS
    //***********************************************************************************************
    void UpdateButtons()
    {
        // Called every frame from Update, so the panels follow the login state without any event
        // wiring. A logout switches the screen back on the next frame.
        bool isLoggedIn = FirebaseHelper.IsLoggedIn();

        if (isLoggedIn)
        {
            // loggedInAreaGO is activated twice, once through SetActive(LoggedIn) and once
            // directly. The result is the same either way.
            SetAllLoginsActive(false);
            SetActive(LoginType.LoggedIn, true);
            loginAreaGO.SetActive(false);
            loggedInAreaGO.SetActive(true);

            string name = FirebaseHelper.GetUserName(true);

            // The plain text is written first and replaced only when a name exists. For example, a
            // name of "" leaves "Logged In", and "Sam" gives "Logged in as Sam".
            loggedInText.text = "Logged In";

            if (name != string.Empty)
            {
                loggedInText.text = "Logged in as " + name;
            }
        }
        else
        {
            // Logged out is the mirror image: the login area and the Email and Facebook options
            // are shown, and the logged-in panel is hidden.
            loginAreaGO.SetActive(true);
            loggedInAreaGO.SetActive(false);
            SetAllLoginsActive(true);
            SetActive(LoginType.LoggedIn, false);
        }

      
    }

    //***********************************************************************************************
    // UPDATE
    //***********************************************************************************************
    void Update()
    {
        UpdateButtons();
        // Both debug texts are reset every frame before the login check, so they fall back to "Not
        // Logged In" and blank as soon as the login ends.
        textUserID.text = "Not Logged In";
        textUserName.text = string.Empty;


        if (FirebaseHelper.IsLoggedIn())
        {
            textUserID.text = "UserID: " + FirebaseHelper.GetUserID();
            textUserName.text = "Logged In As: " + FirebaseHelper.GetUserName(true);

            if(!hasSetImage)
            {
                System.Uri url = FirebaseHelper.GetUserPhotoUrl();
                // A null URL means there is no photo to fetch, and the default texture stays.
                if (url != null) StartCoroutine(LoadImage(url.AbsoluteUri));
                hasSetImage = true;
            }
        }
    }

    /// <summary>
    /// Waits for the download to finish and for the end of the frame, then runs WWWUtils.doLoad on
    /// the request. Only after that does it read the result.
    /// </summary>
    IEnumerator LoadImage(string url)
    {
        Debug.Log("Loading Image for " + url);
        WWW www = new WWW(url);
        yield return www;
        yield return new WaitForEndOfFrame();
        yield return StartCoroutine(WWWUtils.doLoad(www));
        // A failed download keeps the default picture.
        if (string.IsNullOrEmpty(www.error))
        {
            defaultUserRawImage.texture = www.texture;
            Debug.Log("Has Loaded image for " + www.texture.name);
        }
        // The request is disposed on both the success path and the error path.
        www.Dispose();
    }
}
