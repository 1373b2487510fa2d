using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The results screen (UI_LevelOver): the pot and its stat boxes, the XP level-up award with its
/// reward overlay, and the hi-lo gamble panel (inactive until Gamble shows it).
/// </summary>
public static partial class Scenes
{
    static readonly string[] StatIcons = { "gems", "single lines", "double lines", "triple lines", "coins", "xp", "treasure", "gallery tokens", "stickers", "lotto", "mega tokens" };

    static void RegisterLevelOver()
    {
        EngineHost.RegisterScene("pop_scene_level_over", BuildLevelOver);
    }

    static void BuildLevelOver()
    {
        GameObject root = SceneKit.Root("pop_scene_level_over");
        var canvas = SceneKit.Child(root, "canvas").AddComponent<Canvas>();
        var screen = SceneKit.Child(canvas.gameObject, "levelOver").AddComponent<UI_LevelOver>();

        // A stat box shows its icon (named after the stat it counts) and its value once dealt.
        var stat = SceneKit.Prefab<UI_LevelOverStat>(root, "statBox");
        SceneKit.Set(stat, "imageSprites", StatIcons.Select(n => Resources.Load<Sprite>(n)).ToArray());
        SceneKit.Set(stat, "appearCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));
        SceneKit.Set(stat, "appearTimerMax", 0.3f);
        SceneKit.Nest(stat, "innerGO", "iconImage", "textValue");
        SceneKit.Set(screen, "statsBoxPrefab", stat);
        SceneKit.Set(screen, "dealOutRadiusX", 400f);
        SceneKit.Set(screen, "dealOutRadiusY", 200f);
        SceneKit.Set(screen, "degreesPerCard0", 20f);
        SceneKit.Set(screen, "degreesPerCard1", 12f);

        var gamble = SceneKit.Child(canvas.gameObject, "gamble").AddComponent<UI_LevelOverGamble_HiLow>();
        // The balls are only shown: no button of their own.
        foreach (UI_LevelOverGambleBall ball in SceneKit.Array<UI_LevelOverGambleBall>(gamble, "gambleBalls", 5, null, typeof(Button)))
        {
            // The number, its colour and the tick or cross show only when the ball is turned up.
            SceneKit.Nest(ball, "innerGO", "text", "colorImage", "tickGO", "crossGO");
            Label(SceneKit.Get<GameObject>(ball, "tickGO"), "tick", "right");
            Label(SceneKit.Get<GameObject>(ball, "crossGO"), "cross", "wrong");
            Label(SceneKit.Get<GameObject>(ball, "nextBallGO"), "cover", "?");
            SceneKit.Get<GameObject>(ball, "tickGO").SetActive(false);
            SceneKit.Get<GameObject>(ball, "crossGO").SetActive(false);
        }
        SceneKit.Fill(gamble);
        SceneKit.Nest(gamble, "winningsGO", "winningsText");
        // Restart (also key S outside a final build) deals again at any time, a tester's button that the game never shows.
        SceneKit.Get<Button>(gamble, "buttonRestart").gameObject.SetActive(false);
        SceneKit.Set(screen, "gambleOverlay", gamble);
        SceneKit.Fill(screen, 3, typeof(Pop_TaskController));
        gamble.gameObject.SetActive(false);

        // The level-up award sits over the results; it removes itself unless the round gained a level.
        var xp = SceneKit.Child(canvas.gameObject, "xpLevelUpOverlay").AddComponent<UI_XpLevelUpOverlay>();
        SceneKit.Set(xp, "canvas", canvas);
        SceneKit.Set(xp, "rewardOverlayPrefab", RewardOverlayPrefab(root));
        SceneKit.Fill(xp);
        HelpButton(root, HelpScreen.LevelOver);
        SceneKit.Activate(root);
    }
}
