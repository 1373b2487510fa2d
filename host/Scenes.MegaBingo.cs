using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Mega Bingo: the pre-level (Pop_PreLevel_MegaBingo, one row per mega room cloned from the row
/// prefab, the token button and the token track) and the mega backdrop scene that the round loads
/// beside it (Pop_ZoneOverlay_MegaBingo under a canvas).
/// </summary>
public static partial class Scenes
{
    static void RegisterMegaBingo()
    {
        EngineHost.RegisterScene("pop_scene_pre_level_megabingo", BuildMegaPreLevel);
        EngineHost.RegisterScene("ZoneOverlay_MegaBingo", BuildMegaBackdrop);
    }

    static void BuildMegaPreLevel()
    {
        GameObject root = SceneKit.Root("pop_scene_pre_level_megabingo");
        var screen = root.AddComponent<Pop_PreLevel_MegaBingo>();

        // The room row: its lock shows a "locked" label; InitPlay clones it into the scroll content.
        var room = SceneKit.Prefab<Pop_PreLevel_MegaBingo_LevelItem>(root, "MegaRoom");
        Label(room.lockedGO, "lock", "locked");
        SceneKit.Set(screen, "levelItemToClone", room);
        var overlay = RewardOverlayPrefab(root);
        SceneKit.Set(screen, "rewardOverlayPrefab", overlay);
        SceneKit.Fill(screen);
        SceneKit.Nest(screen, "scrollRect", "contentHolderGO");
        SceneKit.Nest(screen, "useTokensButton", "textNumTokensOnButton");

        // The token track lists one step per reward of the mega reward group.
        var step = TrackStep<UI_RewardHolderItem2>(root, "RewardStep", overlay.rewardSpritesUI.Length);
        SceneKit.Set(screen.GetComponentInChildren<UI_RewardHolder2>(true), "rewardHolderItemPrefab", step);
        HelpButton(root, HelpScreen.PreLevelMegaBingo);
        BackButton(root);
        SceneKit.Activate(root);
    }

    static void BuildMegaBackdrop()
    {
        GameObject root = SceneKit.Root("ZoneOverlay_MegaBingo");
        var backdrop = root.AddComponent<Pop_ZoneOverlay_MegaBingo>();
        GameObject canvas = SceneKit.Add<Canvas>(root, "canvas").gameObject;
        SceneKit.Set(backdrop, "backgroundGradientImage", SceneKit.Add<Image>(canvas, "backgroundGradientImage"));
        SceneKit.Set(backdrop, "backgroundPatternRawImage", SceneKit.Add<RawImage>(canvas, "backgroundPatternRawImage"));
        SceneKit.Set(backdrop, "patternTiling", new Vector2(4f, 4f));
        SceneKit.Set(backdrop, "patternOffsetVelMax", new Vector2(0.05f, 0.05f));
        SceneKit.Set(backdrop, "patternTilingOffsetMax", new Vector2(0.5f, 0.5f));
        SceneKit.Activate(root);
    }
}
