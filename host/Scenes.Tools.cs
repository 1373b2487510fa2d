using System.IO;
using UnityEngine;

/// <summary>
/// The editor's export tool scene (SCENE_ExportPictureImages, its [Inspect] actions pressed with
/// `inspect`); below, the small components and the autoplay tool that the title and the map hold,
/// and the help and back buttons of the screens.
/// </summary>
public static partial class Scenes
{
    static void RegisterTools()
    {
        EngineHost.RegisterScene("SCENE_ExportPictureImages", BuildExportPictureImages);
    }

    /// <summary>
    /// The tool writes the share pages that FacebookHelper links to (LinkShares/PictureLinkShare
    /// zone_picture.html), five pictures a zone, into the LinkShares folder of the save folder.
    /// </summary>
    static void BuildExportPictureImages()
    {
        GameObject root = SceneKit.Root("SCENE_ExportPictureImages");
        var tool = root.AddComponent<SCENE_ExportPictureImages>();
        string folder = Path.Combine(Application.persistentDataPath, "LinkShares");
        Directory.CreateDirectory(folder);
        SceneKit.Set(tool, "filePath", folder);
        SceneKit.Set(tool, "htmlBaseName", "PictureLinkShare");
        SceneKit.Set(tool, "imageBaseName", "PictureLinkShare");
        SceneKit.Set(tool, "numImagesPerLevel", 5);
        SceneKit.Fill(tool);
        SceneKit.Activate(root);
    }
}

/// <summary>
/// The small components that the title screen and the map hold (Unity Ads' start, pulses, build
/// date, the map's moving backdrop, waving flag, XP locks and the popup that explains a lock).
/// </summary>
public static partial class Scenes
{
    /// <summary>Title: Unity Ads starts; Play pulses; the options accordion; the build date.</summary>
    static void TitleExtras(GameObject root, GeneralLoginHolder login)
    {
        new GameObject("unityAds").AddComponent<UnityAdCodeInit>();
        var pulse = SceneKit.Get<UnityEngine.UI.Button>(login, "playButton").gameObject.AddComponent<ScaleAnimator>();
        SceneKit.Set(pulse, "speed", 2f);
        SceneKit.Set(pulse, "scaler", 0.1f);
        SceneKit.Add<UnityEngine.UI.Extensions.Accordion>(root, "optionsAccordion").transition = UnityEngine.UI.Extensions.Accordion.Transition.Tween;
        SceneKit.Add<BuildDateTime>(root, "buildDate").gameObject.AddComponent<BuildDate>();
    }

    /// <summary>
    /// Map: a backdrop scroll rect mirroring the zones' scroll, clouds moving at half the zones'
    /// speed, animated sunflowers and birds, a flag on the first zone, the Mega Bingo room's XP
    /// lock, and a cover over the Spin area until its XP level, whose press pops up why.
    /// Called before the root is activated.
    /// </summary>
    static void MapExtras(GameObject root, Pop_LevelSelect screen)
    {
        var backdrop = SceneKit.Add<UnityEngine.UI.ScrollRect>(root, "backdropScrollRect").gameObject.AddComponent<ScrollRectLinker>();
        SceneKit.Set(backdrop, "controllingScrollRect", SceneKit.Get<UnityEngine.UI.ScrollRect>(screen, "levelsScrollRect"));
        var clouds = SceneKit.Add<ParallaxTest>(root, "clouds");
        SceneKit.Set(clouds, "scaler", 0.5f);
        SceneKit.Set(clouds, "otherObject", SceneKit.Get<UnityEngine.UI.ScrollRect>(screen, "levelsScrollRect").transform.Find("content").gameObject);
        Animated(root, "sunflower").AddComponent<randomAnim>();
        var birds = Animated(root, "birds").AddComponent<AnimationModifier>();
        SceneKit.Set(birds, "startRandomTime", true);
        SceneKit.Set(birds, "useSpeedModifier", true);
        SceneKit.Set(birds, "speedModA", 0.8f);
        SceneKit.Set(birds, "speedModB", 1.2f);
        var flag = SceneKit.Child(screen.levelGroup.GetItem(0).gameObject, "flag");
        ((RectTransform)flag.transform).sizeDelta = new Vector2(60, 40);
        flag.AddComponent<FlagImage>();

        var megaLock = SceneKit.Child(SceneKit.Get<UnityEngine.UI.Button>(screen, "buttonMegaBingo").gameObject, "xpLock").AddComponent<Pop_XPLock>();
        SceneKit.Set(megaLock, "innerGO", SceneKit.Child(megaLock.gameObject, "lock"));
        SceneKit.Set(megaLock, "xpText", SceneKit.Add<TMPro.TextMeshProUGUI>(SceneKit.Get<GameObject>(megaLock, "innerGO"), "xpText"));
        LevelInfo megaRoom = GlobalDatabase.GetAsset().levelInfo_MegaBingo[0];
        megaLock.Init(megaRoom.GetXpLevelIndex());

        var popup = SceneKit.Add<UI_Popup>(root, "popup");
        SceneKit.Nest(popup, "innerGO", "text");
        var cover = SceneKit.Add<UnlockUIAreaAtXpOverlay>(SceneKit.Get<UnityEngine.UI.Button>(screen, "buttonSpin").gameObject, "spinLock");
        cover.xpRequired = GlobalDatabase.GetAsset().bingoGlobalDatabase.SpinAppearsAtXpLevel;
        SceneKit.Set(cover, "message", "Spin unlocks at level");
        SceneKit.Add<UnityEngine.UI.Button>(cover.gameObject, "spinLockButton").onClick.AddListener(
            () => popup.StartPopup("Reach level " + cover.xpRequired + " to spin the wheel"));
        MapAutoplay(root, screen);
    }

    /// <summary>
    /// Map: the autoplay test tool (AutoPlayer, which lasts across scenes, its toggle and stats
    /// buttons), and the side buttons named as AutoPlayer finds them (UI_Button_Stickers...).
    /// </summary>
    static void MapAutoplay(GameObject root, Pop_LevelSelect screen)
    {
        new GameObject("autoPlayer").AddComponent<AutoPlayer>();
        ToolButton<ToggleAutoplayButton>(root, "autoplayButton");
        var stats = ToolButton<ShowAutoplayStatsButton>(root, "autoplayStatsButton");
        SceneKit.Fill(stats);
        SceneKit.Nest(stats, "statsBox", "statsText");
        foreach (string name in new[] { "Stickers", "Treasure", "Tasks", "Mine" })
        {
            Transform button = SceneKit.Get<UnityEngine.UI.Button>(screen, "button" + name).transform;
            GameObject holder = SceneKit.Child(button.parent.gameObject, "UI_Button_" + name);
            button.SetParent(holder.transform, false);
        }
    }

    /// <summary>A button object also holding T, whose `button` field is that button.</summary>
    static T ToolButton<T>(GameObject parent, string name) where T : Component
    {
        GameObject go = SceneKit.Child(parent, name);
        T tool = go.AddComponent<T>();
        SceneKit.Set(tool, "button", go.AddComponent<UnityEngine.UI.Button>());
        return tool;
    }

    /// <summary>An object with an Animation holding one 2-second clip of that name.</summary>
    static GameObject Animated(GameObject parent, string clip)
    {
        var anim = SceneKit.Child(parent, clip).AddComponent<Animation>();
        anim.AddClip(new AnimationClip { name = clip, length = 2f }, clip);
        return anim.gameObject;
    }
}

/// <summary>The help button that screens hold, with the help overlay it opens, and their back button.</summary>
public static partial class Scenes
{
    /// <summary>One help page for each screen that HelpScreen names.</summary>
    static readonly string[] HelpTexts =
    {
        "Accept (M) balls on your cards, keys, powerups and tokens; reject (X) the rest. Wrong answers cost time.",
        "Pick a zone to play. New zones open as your XP level rises.",
        "Choose your bet and how many cards to play, then press Play.",
        "Spend Mega tokens to play the Mega rooms for bigger prizes.",
        "Draw powerups with coins; they appear as bonus balls in the round.",
        "Your winnings from the round. Gamble them on higher or lower, or press Next.",
        "Buy items for your zones with gems.",
        "Stickers from your cards add up to rewards.",
        "Open your chests to win prizes.",
        "Spin the wheel once a day for a prize.",
        "Finish tasks to claim their rewards.",
        "Gems collect in the mine over the day; collect them here.",
        "Use tokens to reveal the picture tile by tile.",
        "Bet coins and spin the reels; matching lines pay.",
        "Pick an egg each day for a bonus ball.",
        "Collect creatures as you play.",
    };

    /// <summary>
    /// Puts a help button (Pop_Scene_HelpButton, opening that screen's help page under the root)
    /// on a screen, and, when back is true and the screen has none yet, a back button.
    /// </summary>
    public static void HelpAndBackButtons(GameObject root, HelpScreen? screen, bool back = true)
    {
        if (screen != null)
        {
            var overlay = SceneKit.Prefab<Pop_HelpOverlay>(root, "HelpOverlay");
            var pages = SceneKit.Array<Pop_HelpOverlayPage>(overlay, "pages", HelpTexts.Length);
            for (int i = 0; i < pages.Length; i++)
            {
                pages[i].screenID = (HelpScreen)i;
                SceneKit.Add<TMPro.TextMeshProUGUI>(pages[i].gameObject, "helpText").text = HelpTexts[i];
            }
            GameObject go = SceneKit.Child(root, "helpButton");
            var help = go.AddComponent<Pop_Scene_HelpButton>();
            SceneKit.Set(help, "helpScreen", screen.Value);
            SceneKit.Set(help, "button", go.AddComponent<UnityEngine.UI.Button>());
            SceneKit.Set(help, "overlayPrefab", overlay);
        }
        if (back && root.GetComponentInChildren<UI_Generic_Screen_BackButton>(true) == null)
        {
            BackButton(root);
        }
    }
}
