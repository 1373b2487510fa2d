using UnityEngine;

/// <summary>The title screen: the login holder with its Play button.</summary>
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
        SceneKit.Activate(root);
    }
}
