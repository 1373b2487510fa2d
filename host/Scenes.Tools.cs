using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The editor's export tool scene (SCENE_ExportPictureImages, its [Inspect] actions pressed with
/// `inspect`); below, the small components and the autoplay tool that the title and the map hold.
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
        var pulse = SceneKit.Get<Button>(login, "playButton").gameObject.AddComponent<ScaleAnimator>();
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
        var backdrop = SceneKit.Add<ScrollRect>(root, "backdropScrollRect").gameObject.AddComponent<ScrollRectLinker>();
        SceneKit.Set(backdrop, "controllingScrollRect", SceneKit.Get<ScrollRect>(screen, "levelsScrollRect"));
        var clouds = SceneKit.Add<ParallaxTest>(root, "clouds");
        SceneKit.Set(clouds, "scaler", 0.5f);
        SceneKit.Set(clouds, "otherObject", SceneKit.Get<ScrollRect>(screen, "levelsScrollRect").transform.Find("content").gameObject);
        Animated(root, "sunflower").AddComponent<randomAnim>();
        var birds = Animated(root, "birds").AddComponent<AnimationModifier>();
        SceneKit.Set(birds, "startRandomTime", true);
        SceneKit.Set(birds, "useSpeedModifier", true);
        SceneKit.Set(birds, "speedModA", 0.8f);
        SceneKit.Set(birds, "speedModB", 1.2f);
        var flag = SceneKit.Child(screen.levelGroup.GetItem(0).gameObject, "flag");
        ((RectTransform)flag.transform).sizeDelta = new Vector2(60, 40);
        flag.AddComponent<FlagImage>();

        var megaButton = SceneKit.Get<Button>(screen, "buttonMegaBingo");
        var megaLock = SceneKit.Child(megaButton.gameObject, "xpLock").AddComponent<Pop_XPLock>();
        SceneKit.Set(megaLock, "innerGO", SceneKit.Child(megaLock.gameObject, "lock"));
        SceneKit.Set(megaLock, "button", megaButton);
        SceneKit.Set(megaLock, "xpText", SceneKit.Add<TextMeshProUGUI>(SceneKit.Get<GameObject>(megaLock, "innerGO"), "xpText"));
        LevelInfo megaRoom = GlobalDatabase.GetAsset().levelInfo_MegaBingo[0];
        megaLock.Init(megaRoom.GetXpLevelIndex());

        var popup = SceneKit.Add<UI_Popup>(root, "popup");
        SceneKit.Nest(popup, "innerGO", "text");
        var cover = SceneKit.Add<UnlockUIAreaAtXpOverlay>(SceneKit.Get<Button>(screen, "buttonSpin").gameObject, "spinLock");
        cover.xpRequired = GlobalDatabase.GetAsset().bingoGlobalDatabase.SpinAppearsAtXpLevel;
        SceneKit.Set(cover, "message", "Spin unlocks at level");
        SceneKit.Add<Button>(cover.gameObject, "spinLockButton").onClick.AddListener(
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
        ButtonWith<ToggleAutoplayButton>(root, "autoplayButton");
        var stats = ButtonWith<ShowAutoplayStatsButton>(root, "autoplayStatsButton");
        SceneKit.Fill(stats);
        SceneKit.Nest(stats, "statsBox", "statsText");
        foreach (string name in new[] { "Stickers", "Treasure", "Tasks", "Mine" })
        {
            Transform button = SceneKit.Get<Button>(screen, "button" + name).transform;
            GameObject holder = SceneKit.Child(button.parent.gameObject, "UI_Button_" + name);
            button.SetParent(holder.transform, false);
        }
    }

    /// <summary>An object with an Animation holding one 2-second clip of that name.</summary>
    static GameObject Animated(GameObject parent, string clip)
    {
        var anim = SceneKit.Child(parent, clip).AddComponent<Animation>();
        anim.AddClip(new AnimationClip { name = clip, length = 2f }, clip);
        return anim.gameObject;
    }
}
