using UnityEngine;
using UnityEngine.UI;

/// <summary>The title screen: the login holder with its Play button, the e-mail window and the Facebook buttons.</summary>
public static partial class Scenes
{
    static void RegisterTitle()
    {
        EngineHost.RegisterScene("UI_TitleScreen", BuildTitle);
    }

    static void BuildTitle()
    {
        GameObject root = SceneKit.Root("UI_TitleScreen");
        var login = root.AddComponent<GeneralLoginHolder>();
        SceneKit.Fill(login);
        EmailWindow(SceneKit.Get<GameObject>(login, "emailPopupWindow"));
        // The logged-in area's Facebook buttons: connect (hidden once Facebook has a session) and log out.
        GameObject loggedIn = SceneKit.Get<GameObject>(login, "loggedInAreaGO");
        var connect = SceneKit.Child(loggedIn, "facebookConnectButton");
        var fbLogin = loggedIn.AddComponent<FacebookLoginButton>();
        SceneKit.Set(fbLogin, "button", connect.AddComponent<Button>());
        SceneKit.Set(fbLogin, "facebookLoginGO", connect);
        ButtonWith<FacebookLogoutButton>(loggedIn, "facebookLogoutButton");
        // Each login button sits in its area; the areas and Play in the login area; the player's
        // picture, name and Play in the logged-in area.
        SceneKit.Nest(login, "facebookAreaGO", "facebookLoginButton");
        SceneKit.Nest(login, "emailAreaGO", "emailLoginButton");
        SceneKit.Nest(login, "smsAreaGO", "smsLoginButton");
        SceneKit.Nest(login, "twitterAreaGO", "twitterLoginButton");
        SceneKit.Nest(login, "loginAreaGO", "facebookAreaGO", "emailAreaGO", "smsAreaGO", "twitterAreaGO", "playButton");
        SceneKit.Nest(login, "loggedInAreaGO", "defaultUserRawImage", "loggedInPlayButton", "loggedInText");
        SceneKit.Nest(login, "holderGO", "loginAreaGO", "loggedInAreaGO", "emailPopupWindow", "smsPopupWindow", "twitterPopupWindow");
        // SMS and Twitter sign-in have no service here: their areas stay hidden, as the code leaves
        // them as the scene sets them.
        SceneKit.Get<GameObject>(login, "smsAreaGO").SetActive(false);
        SceneKit.Get<GameObject>(login, "twitterAreaGO").SetActive(false);
        // The ads' lasting handler, which the game's first scene holds: it loads the reward video.
        new GameObject("admob").AddComponent<AdmobSplashscreenHandler>();
        TitleExtras(root, login);
        SceneKit.Activate(root);
    }

    /// <summary>
    /// The e-mail sign-in window on the object the holder opens: its login and sign-up panels with
    /// their fields and buttons, and the error and message boxes with their Continue buttons.
    /// </summary>
    static void EmailWindow(GameObject go)
    {
        var window = go.AddComponent<FirebaseEmailLoginWindow>();
        SceneKit.Fill(window);
        SceneKit.Nest(window, "errorGO", "errorText", "errorContinueButton");
        SceneKit.Nest(window, "messageGO", "messageText", "messageContinueButton");
        SceneKit.Nest(window, "loginGO", "LOGIN_emailInput", "LOGIN_passwordInput", "LOGIN_buttonLogin", "LOGIN_buttonSignup", "LOGIN_buttonResetPassword");
        SceneKit.Nest(window, "signupGO", "SIGNUP_userNameInput", "SIGNUP_emailInput", "SIGNUP_passwordInput", "SIGNUP_buttonCreateAccount", "SIGNUP_buttonBackToLogin");
    }
}
