using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The treasure screen (UI_Treasure: the treasure grid, the chest overlay with its animation, the
/// unique-treasure track) and the stickers screen (UI_Stickers: this week's nine stickers and
/// their points track).
/// </summary>
public static partial class Scenes
{
    static void RegisterTreasure()
    {
        EngineHost.RegisterScene("pop_scene_treasure", BuildTreasure);
        EngineHost.RegisterScene("pop_scene_stickers", BuildStickers);
    }

    static void BuildTreasure()
    {
        GameObject root = SceneKit.Root("pop_scene_treasure");
        var screen = root.AddComponent<UI_Treasure>();
        // One cell per treasure, cloned by the screen; its sell button is `treasureN/button`.
        var cell = SceneKit.Prefab<UI_Treasure_Selection>(root, "treasure");
        cell.gameObject.AddComponent<IndexedName>().prefix = "treasure";
        SceneKit.Nest(cell, "amountHolderGO", "textAmount");
        SceneKit.Nest(cell, "gemGO", "textGems");
        SceneKit.Nest(cell, "coinsGO", "textCoins");
        SceneKit.Set(screen, "treasureSelectionPrefab", cell);
        SceneKit.Set(screen, "chestClosedSprite", Resources.Load<Sprite>("Treasure/chest_closed"));
        SceneKit.Set(screen, "chestOpenSprite", Resources.Load<Sprite>("Treasure/chest_open"));
        RewardTrackAndBack(screen, root);
        SceneKit.Fill(screen);
        SceneKit.Nest(screen, "treasureRectTransform", "itemHolderGrid");
        SceneKit.Nest(screen, "treasureScrollRect", "treasureRectTransform");
        SceneKit.Nest(screen, "overlayGO", "overlayButton", "chestImage", "openChestText", "chestItemNameText", "openChestAnim", "chestTreasureImage");

        // The chest's clips: it idles until tapped, then opens (the opened sound comes at 5.2 s).
        var anim = SceneKit.Get<Animation>(screen, "openChestAnim");
        anim.AddClip(new AnimationClip { name = "IdleTreasureChest", length = 1f }, "IdleTreasureChest");
        anim.AddClip(new AnimationClip { name = "OpenTreasureChest", length = 6f }, "OpenTreasureChest");
        // The overlay waits off screen, its button off until a chest is shown.
        SceneKit.Get<Button>(screen, "overlayButton").enabled = false;
        HelpButton(root, HelpScreen.Treasure);
        SceneKit.Activate(root);
    }

    static void BuildStickers()
    {
        GameObject root = SceneKit.Root("pop_scene_stickers");
        var screen = root.AddComponent<UI_Stickers>();
        SceneKit.Set(screen, "stickerCollectPrefab", SceneKit.Prefab<UI_StickerCollect>(root, "StickerCollect"));
        RewardTrackAndBack(screen, root);
        SceneKit.Fill(screen);

        // The board: the week's nine stickers, then the area between the corners where the
        // collected ones fly.
        GameObject board = SceneKit.Get<GameObject>(screen, "stickerHolderGO");
        var group = SceneKit.Get<UI_SelectionGroup>(screen, "stickersGroup");
        for (int i = 0; i < 9; i++)
        {
            var item = SceneKit.Add<Pop_StickerItem>(board, "sticker" + i, typeof(Button));
            item.transform.localPosition = new Vector3(i % 3 * 100, i / 3 * 100, 0);
            group.selectableItems.Add(item);
        }
        SceneKit.Get<Transform>(screen, "stickerBoardCornerB").localPosition = new Vector3(400, 300, 0);
        HelpButton(root, HelpScreen.Stickers);
        SceneKit.Activate(root);
    }

    /// <summary>Names a cloned item prefix+index once the screen has numbered it, so `click` can tell the copies apart.</summary>
    class IndexedName : MonoBehaviour
    {
        public string prefix;

        void Start()
        {
            name = prefix + GetComponent<UI_Selectable_Base>().index;
        }
    }
}
