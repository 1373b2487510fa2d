using UnityEngine;

/// <summary>
/// The daily screens: the gem mine (Pop_TheMine), the daily eggs (Pop_DailyBallBonus with its
/// sixteen eggs and box of sixteen) and the daily and weekly tasks (Pop_DailyTasks over the
/// data's shared Pop_TaskController). The buttons get their listeners from the game's own code.
/// </summary>
public static partial class Scenes
{
    static void RegisterDaily()
    {
        EngineHost.RegisterScene("pop_scene_the_mine", BuildMine);
        EngineHost.RegisterScene("pop_scene_daily_ball_bonus", BuildDailyEggs);
        EngineHost.RegisterScene("pop_scene_daily_tasks", BuildDailyTasks);
    }

    static void BuildMine()
    {
        GameObject root = SceneKit.Root("pop_scene_the_mine");
        var mine = root.AddComponent<Pop_TheMine>();
        SceneKit.Fill(mine);
        SceneKit.Nest(mine, "watchVideoButton", "watchVideoText");
        BackButton(root);
        HelpButton(root, HelpScreen.TheMine);
        SceneKit.Activate(root);
    }

    static void BuildDailyEggs()
    {
        GameObject root = SceneKit.Root("pop_scene_daily_ball_bonus");
        var screen = root.AddComponent<Pop_DailyBallBonus>();
        SceneKit.Set(screen, "rewardOverlayPrefab", RewardOverlayPrefab(root));
        SceneKit.Set(screen, "backButtonGO", BackButton(root, "backButtonGO").gameObject);
        // Sixteen eggs to pick from, one for each slot of the box.
        foreach (var egg in SceneKit.Array<DailyBonus_BingoEgg>(screen, "eggs", 16, SceneKit.Child(root, "eggsHolder")))
        {
            Label(egg.openGO, "opened");
        }
        foreach (var slot in SceneKit.Array<DailyBonus_BingoEggInBox>(screen, "eggBoxEggs", 16, SceneKit.Child(root, "eggBox")))
        {
            Label(slot.filledGO, "egg");
        }
        SceneKit.Fill(screen);
        Label(SceneKit.Get<GameObject>(screen, "clickEggGO"), "Pick an egg");
        Label(SceneKit.Get<GameObject>(screen, "comeBackTomorrowGO"), "Come back tomorrow for more eggs");
        HelpButton(root, HelpScreen.DailyBallBonus);
        SceneKit.Activate(root);
    }

    static void BuildDailyTasks()
    {
        GameObject root = SceneKit.Root("pop_scene_daily_tasks");
        var screen = root.AddComponent<Pop_DailyTasks>();
        SceneKit.Set(screen, "rewardOverlayPrefab", RewardOverlayPrefab(root));
        SceneKit.Set(screen, "taskController", GlobalDatabase.GetAsset().taskController);
        // A row's icon is chosen by its reward type; its tick shows once the task is claimed.
        var item = SceneKit.Prefab<Pop_UI_DailyTaskItem>(root, "TaskItem");
        item.imageSprites = new Sprite[4];
        Label(item.tickGO, "claimed");
        SceneKit.Set(screen, "itemPrefab", item);
        SceneKit.Fill(screen);
        // The claim button's badge counts the finished tasks; the button is pressable while there are some.
        Badge(screen, "buttonClaim", Pop_UIItemAvailable.ItemType.Task);
        BackButton(root);
        HelpButton(root, HelpScreen.DailyTasks);
        SceneKit.Activate(root);
    }
}
