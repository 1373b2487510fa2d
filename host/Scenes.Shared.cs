using System;
using System.Linq;
using UnityEngine;

/// <summary>Pieces that several scenes hold.</summary>
public static partial class Scenes
{
    /// <summary>
    /// The reward overlay prefab that screens clone to pay a reward (Pop_RewardOverlay): its close
    /// button is `closeButton`, its texts textTitle, textType and textValue.
    /// </summary>
    public static Pop_RewardOverlay RewardOverlayPrefab(GameObject root)
    {
        var overlay = SceneKit.Prefab<Pop_RewardOverlay>(root, "RewardOverlay");
        overlay.rewardSpritesUI = new Sprite[Enum.GetValues(typeof(RewardType)).Cast<int>().Max() + 1];
        SceneKit.Array<RectTransform>(overlay, "endPositions", 2);
        SceneKit.Set(overlay, "timerMax", 0.5f);
        return overlay;
    }

    /// <summary>A screen's back button (UI_Generic_Screen_BackButton on a Button), named name.</summary>
    public static GameObject BackButton(GameObject parent, string name = "backButton")
    {
        GameObject back = SceneKit.Child(parent, name);
        back.AddComponent<UnityEngine.UI.Button>();
        back.AddComponent<UI_Generic_Screen_BackButton>();
        return back;
    }
}
