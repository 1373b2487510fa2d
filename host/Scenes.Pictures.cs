using UnityEngine;
using UnityEngine.UI;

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
        RewardTrackAndBack(screen, root);
        SceneKit.Set(screen, "backButton", root.transform.Find("backButton").GetComponent<Button>());
        // A tile shrinks away in half a second.
        screen.revealSpeed = 2f;
        screen.scaleCurve = AnimationCurve.Linear(0, 0, 1, 1);
        screen.possibleSizes = GlobalDatabase.GetAsset().possiblePictureRevealSizes;
        var box = SceneKit.Add<UI_PictureRevealBox>(root, "revealerBox");
        SceneKit.Set(box, "itemPrefab", SceneKit.Prefab<UI_PictureRevealItem>(root, "PictureRevealItem"));
        SceneKit.Set(box, "maxPixelW", 600);
        SceneKit.Set(box, "maxPixelH", 400);
        SceneKit.Set(screen, "revealerBox", box);
        SceneKit.Fill(screen);
        SceneKit.Nest(screen, "useTokensButton", "textNumTokensOnButton");
        HelpAndBackButtons(root, HelpScreen.PictureRevealer);
        SceneKit.Activate(root);
    }

    static void BuildCreatureCollection()
    {
        GameObject root = SceneKit.Root(nameof(UI_CreatureCollection));
        var screen = root.AddComponent<UI_CreatureCollection>();
        SceneKit.Set(screen, "rewardOverlayPrefab", RewardOverlayPrefab(root));
        var box = SceneKit.Add<UI_LevelAndValueBox2>(root, "levelAndValueBox");
        var item = SceneKit.Prefab<UI_RewardHolderItem2>(root, "RewardHolderItem");
        item.imageSprites = new Sprite[4];
        // The track's steps are shown, not pressed.
        Object.DestroyImmediate(item.button.gameObject);
        SceneKit.Set(box.rewardHolder, "rewardHolderItemPrefab", item);
        SceneKit.Set(screen, "levelAndValueBox", box);
        // The screen finds the footprint on the pressed button's object.
        var footprints = new UI_CreatureFootprint[4];
        for (int i = 0; i < footprints.Length; i++)
        {
            footprints[i] = SceneKit.Child(root, "footprint" + i).AddComponent<UI_CreatureFootprint>();
            footprints[i].button = footprints[i].gameObject.AddComponent<Button>();
            SceneKit.Fill(footprints[i]);
        }
        SceneKit.Set(screen, "footprints", footprints);
        SceneKit.Set(screen, "backButton", BackButton(root).GetComponent<Button>());
        SceneKit.Fill(screen);
        HelpAndBackButtons(root, HelpScreen.CreatureCollection);
        SceneKit.Activate(root);
    }
}
