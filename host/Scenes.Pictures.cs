using UnityEngine;

/// <summary>
/// The picture revealer (UI_PictureRevealer: the zone's picture under a grid of tiles, Use Tokens,
/// the picture track, the share panel) and the creature collection (UI_CreatureCollection: four
/// footprints, the creature, the creature track). No button opens the creature collection: its
/// scene is named after its class, for the host's start argument. Both screens wire their own
/// buttons.
/// </summary>
public static partial class Scenes
{
    static void RegisterPictures()
    {
        EngineHost.RegisterScene("pop_scene_picture_revealer", BuildPictureRevealer);
        EngineHost.RegisterScene(nameof(UI_CreatureCollection), BuildCreatureCollection);
    }

    static void BuildPictureRevealer()
    {
        GameObject root = SceneKit.Root("pop_scene_picture_revealer");
        var screen = root.AddComponent<UI_PictureRevealer>();
        SceneKit.Set(screen, "backButton", RewardTrackAndBack(screen, root));
        // A tile shrinks away in half a second.
        screen.revealSpeed = 2f;
        screen.scaleCurve = AnimationCurve.Linear(0, 0, 1, 1);
        screen.possibleSizes = GlobalDatabase.GetAsset().possiblePictureRevealSizes;
        RevealerBox(screen, root);
        SceneKit.Fill(screen);
        SceneKit.Nest(screen, "useTokensButton", "textNumTokensOnButton");
        HelpButton(root, HelpScreen.PictureRevealer);
        SceneKit.Activate(root);
    }

    static void BuildCreatureCollection()
    {
        GameObject root = SceneKit.Root(nameof(UI_CreatureCollection));
        var screen = root.AddComponent<UI_CreatureCollection>();
        SceneKit.Set(screen, "rewardOverlayPrefab", RewardOverlayPrefab(root));
        var box = SceneKit.Add<UI_LevelAndValueBox2>(root, "levelAndValueBox");
        SceneKit.Set(box.rewardHolder, "rewardHolderItemPrefab", TrackStep<UI_RewardHolderItem2>(root, "RewardHolderItem", 4));
        SceneKit.Set(screen, "levelAndValueBox", box);
        // The screen finds the footprint on the pressed button's object.
        var footprints = new UI_CreatureFootprint[4];
        for (int i = 0; i < footprints.Length; i++)
        {
            footprints[i] = ButtonWith<UI_CreatureFootprint>(root, "footprint" + i);
            SceneKit.Fill(footprints[i]);
        }
        SceneKit.Set(screen, "footprints", footprints);
        SceneKit.Set(screen, "backButton", BackButton(root));
        SceneKit.Fill(screen);
        HelpButton(root, HelpScreen.CreatureCollection);
        SceneKit.Activate(root);
    }
}
