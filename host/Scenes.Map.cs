using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The zone map: Pop_LevelSelect with one item per zone of the data, the side buttons with their
/// count badges, the XP box and the friends' markers. The buttons get their listeners from the
/// game's own code (InitScreen).
/// </summary>
public static partial class Scenes
{
    static void RegisterMap()
    {
        EngineHost.RegisterScene("pop_scene_level_select", BuildMap);
    }

    static void BuildMap()
    {
        GameObject root = SceneKit.Root("pop_scene_level_select");
        var screen = root.AddComponent<Pop_LevelSelect>();
        SceneKit.Set(screen, "facebookLikeOverlayPrefab", SceneKit.Prefab<Pop_FacebookLikeOverlay>(root, "FacebookLikeOverlay"));

        // The zones sit in the scroll view's content, spaced along the map, each its own button.
        var scroll = SceneKit.Add<ScrollRect>(root, "levelsScrollRect");
        SceneKit.Set(screen, "levelsScrollRect", scroll);
        GameObject content = SceneKit.Child(scroll.gameObject, "content");
        int numZones = Mathf.Min(GlobalDatabase.GetAsset().levelInfo.Count, 100);
        var items = new List<UI_Selectable_Base>();
        for (int i = 0; i < numZones; i++)
        {
            var item = ButtonWith<Pop_LevelSelectItem>(content, "zone" + i);
            item.transform.localPosition = new Vector3(i * 300, (i % 2) * 150, 0);
            SceneKit.Array<Image>(item, "pictureImages", 5);
            SceneKit.Fill(item);
            SceneKit.Set(item.itemAvailable, "itemType", Pop_UIItemAvailable.ItemType.External);
            SceneKit.Nest(item.itemAvailable, "holderGO", "textNumber");
            // The lock over a zone that the player's XP has not reached yet.
            Label(item.lockedGO, "lock", "locked");
            items.Add(item);
        }
        SceneKit.Fill(screen);
        screen.levelGroup.selectableItems = items;

        Badge(screen, "buttonTreasure", Pop_UIItemAvailable.ItemType.Treasure);
        Badge(screen, "buttonSpin", Pop_UIItemAvailable.ItemType.Spin);
        Badge(screen, "buttonTasks", Pop_UIItemAvailable.ItemType.Task);
        Badge(screen, "buttonShop", Pop_UIItemAvailable.ItemType.Shop);
        Badge(screen, "buttonStickers", Pop_UIItemAvailable.ItemType.Stickers);
        Badge(screen, "buttonMine", Pop_UIItemAvailable.ItemType.Mine);
        Badge(screen, "buttonGallery", Pop_UIItemAvailable.ItemType.Gallery);
        Badge(screen, "buttonGifts", Pop_UIItemAvailable.ItemType.Gifts);
        Badge(screen, "buttonMegaBingo", Pop_UIItemAvailable.ItemType.MegaToken);
        Badge(screen, "buttonDailyBonus", Pop_UIItemAvailable.ItemType.DailyNumber);

        // The first-time help is closed by its own button, wired in the scene.
        var help = SceneKit.Get<GameObject>(screen, "firstTimeOverlayGO");
        SceneKit.Add<Button>(help, "closeHelpButton").onClick.AddListener(() => help.SetActive(false));

        SceneKit.Add<UI_XPBox>(root, "xpBox");
        SceneKit.Add<Pop_DatabaseHolder>(root, "databaseHolder").buyablesDatabase = GlobalDatabase.GetAsset().buyablesDatabase;
        var friends = SceneKit.Child(root, "friendMarkers").AddComponent<LevelSelectFriendImageHandler>();
        SceneKit.Set(friends, "controller", screen);
        SceneKit.Set(friends, "progressImagePrefab", SceneKit.Prefab<FBFriendProgressImage>(root, "FriendProgressImage"));
        SceneKit.Fill(friends);
        MapServerParts(root, screen);
        MapExtras(root, screen);
        HelpButton(root, HelpScreen.LevelSelect);
        SceneKit.Activate(root);
    }

    /// <summary>A count badge (its number in its holder) on the button of the given field.</summary>
    static void Badge(Component screen, string buttonField, Pop_UIItemAvailable.ItemType type)
    {
        var badge = SceneKit.Add<Pop_UIItemAvailable>(SceneKit.Get<Button>(screen, buttonField).gameObject, "badge");
        SceneKit.Set(badge, "itemType", type);
        SceneKit.Nest(badge, "holderGO", "textNumber");
    }
}
