using System.Linq;
using UnityEngine;

/// <summary>
/// The pre-level screen (Pop_PreLevel: bet, cards, the zone's picture and the lotto numbers) and
/// the powerups screen (UI_Powerups: the free draw and the paid draws). Their buttons get their
/// listeners from the game's own code (InitScreen).
/// </summary>
public static partial class Scenes
{
    static void RegisterPreLevel()
    {
        EngineHost.RegisterScene("pop_scene_pre_level", BuildPreLevel);
        EngineHost.RegisterScene("pop_scene_powerups", BuildPowerups);
    }

    static void BuildPreLevel()
    {
        GameObject root = SceneKit.Root("pop_scene_pre_level");
        var screen = root.AddComponent<Pop_PreLevel>();
        // One card layout per card count (the game never offers index 2, three cards).
        SceneKit.Set(screen, "cardsGOs", Enumerable.Range(0, 4).Select(i => SceneKit.Child(root, "cards" + i)).ToArray());
        SceneKit.Array<TMPro.TextMeshProUGUI>(screen, "lottoBallNumbers", 5);
        RevealerBox(screen, root);
        SceneKit.Fill(screen);
        HelpButton(root, HelpScreen.PreLevel);
        BackButton(root);
        SceneKit.Activate(root);
    }

    static void BuildPowerups()
    {
        GameObject root = SceneKit.Root("pop_scene_powerups");
        var screen = root.AddComponent<UI_Powerups>();
        PowerupSlots(screen, "freeDrawList");
        PowerupSlots(screen, "currentDrawList");
        SceneKit.Fill(screen);
        HelpButton(root, HelpScreen.Powerups);
        SceneKit.Activate(root);
    }

    /// <summary>The three slots of a draw, only shown: each with its blank and powerup faces and scarcity marks.</summary>
    static void PowerupSlots(UI_Powerups screen, string field)
    {
        foreach (PowerupSelected slot in SceneKit.Array<PowerupSelected>(screen, field, 3, null, typeof(UnityEngine.UI.Button)))
        {
            slot.scarcityGOs = Enumerable.Range(0, 3).Select(i => SceneKit.Child(slot.gameObject, "scarcity" + i)).ToArray();
            SceneKit.Nest(slot, "powerupGO", "iconImage", "powerupName");
            slot.moveOnAnimCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
            slot.moveOnTimerMax = 0.3f;
        }
    }
}
