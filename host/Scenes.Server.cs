using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The server's and friends' screens: the XP high score table, the gifts screen (send, receive,
/// invite), and the map's server parts (news feed, new version popup, game data reload).
/// </summary>
public static partial class Scenes
{
    static void RegisterServer()
    {
        EngineHost.RegisterScene("pop_scene_score_table", BuildScoreTable);
        EngineHost.RegisterScene("pop_scene_gifts", BuildGifts);
    }

    /// <summary>Pop_XPHighScoreTable: a row prefab cloned into the grid per score, and the player's own row.</summary>
    static void BuildScoreTable()
    {
        GameObject root = SceneKit.Root("pop_scene_score_table");
        var table = root.AddComponent<Pop_XPHighScoreTable>();
        SceneKit.Set(table, "itemPrefab", SceneKit.Prefab<Pop_HighScoreItem>(root, "HighScoreItem"));
        SceneKit.Fill(table);
        SceneKit.Nest(table, "scrollRect", "gridLayout");
        SceneKit.Nest(table, "gridLayout", "itemHolderGO");
        BackButton(root);
        SceneKit.Activate(root);
    }

    /// <summary>The gifts screen: the Facebook buttons, each its own Button.</summary>
    static void BuildGifts()
    {
        GameObject root = SceneKit.Root("pop_scene_gifts");
        ButtonWith<FacebookSendGiftButton>(root, "sendGiftButton");
        ButtonWith<FacebookReceiveGiftButton>(root, "receiveGiftsButton");
        ButtonWith<FacebookInviteFriends>(root, "inviteFriendsButton");
        BackButton(root);
        SceneKit.Activate(root);
    }

    /// <summary>
    /// The map's server parts: the news feed with its picture holder, the new version popup, and
    /// the game data reload (its overlay prefab, opened by the scene's reload button).
    /// </summary>
    static void MapServerParts(GameObject root, Pop_LevelSelect screen)
    {
        var feed = SceneKit.Add<NewsFeed>(root, "newsFeed");
        var holder = SceneKit.Add<NewsHolder>(feed.gameObject, "newsHolder");
        SceneKit.Set(holder, "localNewsItemSprites", new[] { Resources.Load<Sprite>("News/news0"), Resources.Load<Sprite>("News/news1") });
        SceneKit.Add<NewVersionAvailablePopup>(root, "newVersionPopup");

        var load = SceneKit.Prefab<Pop_LoadServerDataOverlay>(root, "LoadServerDataOverlay");
        var pages = new GameObject[2];
        for (int i = 0; i < pages.Length; i++)
        {
            pages[i] = Label(load.gameObject, "page" + i, "Loading the latest game data").gameObject;
        }
        SceneKit.Set(load, "pages", pages);
        SceneKit.Set(screen, "loadServerDataPrefab", load);
        // ShowLoadServerDataPopup is private and nothing in the code calls it: reflection is the only way in.
        MethodInfo show = typeof(Pop_LevelSelect).GetMethod("ShowLoadServerDataPopup", BindingFlags.Instance | BindingFlags.NonPublic);
        SceneKit.Add<Button>(root, "buttonLoadServerData").onClick.AddListener(() => show.Invoke(screen, null));
    }
}
