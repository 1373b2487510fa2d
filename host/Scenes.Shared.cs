using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Pieces that several scenes hold.</summary>
public static partial class Scenes
{
    /// <summary>One help page for each screen that HelpScreen names.</summary>
    static readonly string[] HelpTexts =
    {
        "Accept (M) a ball whose number is on your cards, and keys, powerups and tokens; "
            + "reject (X) bad balls and numbers on none of your cards. A wrong answer costs time.",
        "Pick a zone to play. New zones open as your XP level rises.",
        "Choose your bet and how many cards to play, then press Play.",
        "Spend Mega tokens to play the Mega rooms for bigger prizes.",
        "Draw powerups with coins; they appear as bonus balls in the round.",
        "Your winnings from the round. Gamble them on higher or lower, or press Next.",
        "Buy items for your zones with gems.",
        "Stickers from your cards add up to rewards.",
        "Open your chests to win prizes.",
        "Spin the wheel once a day for a prize.",
        "Finish tasks to claim their rewards.",
        "Gems collect in the mine over the day; collect them here.",
        "Use tokens to reveal the picture tile by tile.",
        "Bet coins and spin the reels; matching lines pay.",
        "Pick an egg each day for a bonus ball.",
        "Collect creatures as you play.",
    };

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

    /// <summary>The reward overlay, the reward track with its item prefab, and the screen's back button (returned).</summary>
    static Button RewardTrackAndBack(Component screen, GameObject root)
    {
        SceneKit.Set(screen, "rewardOverlayPrefab", RewardOverlayPrefab(root));
        var step = TrackStep<UI_RewardHolderItem>(root, "RewardHolderItem", 4);
        var holder = SceneKit.Add<UI_RewardHolder>(root, "rewardHolder");
        SceneKit.Set(holder, "rewardHolderItemPrefab", step);
        SceneKit.Set(screen, "rewardHolder", holder);
        return BackButton(root);
    }

    /// <summary>A reward track's step prefab, shown, not pressed, with room for that many reward icons.</summary>
    static T TrackStep<T>(GameObject root, string name, int icons) where T : UI_Selectable_Base
    {
        T step = SceneKit.Prefab<T>(root, name, typeof(Button));
        SceneKit.Set(step, "imageSprites", new Sprite[icons]);
        return step;
    }

    /// <summary>The zone's picture under its grid of tiles (UI_PictureRevealBox), the screen's revealerBox.</summary>
    static void RevealerBox(Component screen, GameObject root)
    {
        var box = SceneKit.Add<UI_PictureRevealBox>(root, "revealerBox");
        SceneKit.Set(box, "itemPrefab", SceneKit.Prefab<UI_PictureRevealItem>(root, "PictureRevealItem"));
        SceneKit.Set(box, "maxPixelW", 600);
        SceneKit.Set(box, "maxPixelH", 400);
        SceneKit.Set(screen, "revealerBox", box);
    }

    /// <summary>A screen's back button (UI_Generic_Screen_BackButton on a Button), named name.</summary>
    public static Button BackButton(GameObject parent, string name = "backButton")
    {
        var back = SceneKit.Child(parent, name).AddComponent<Button>();
        back.gameObject.AddComponent<UI_Generic_Screen_BackButton>();
        return back;
    }

    /// <summary>
    /// A screen's help button (Pop_Scene_HelpButton), opening that screen's page of a help overlay
    /// prefab under the root.
    /// </summary>
    static void HelpButton(GameObject root, HelpScreen screen)
    {
        var overlay = HelpPages(SceneKit.Prefab<Pop_HelpOverlay>(root, "HelpOverlay"));
        var help = ButtonWith<Pop_Scene_HelpButton>(root, "helpButton");
        SceneKit.Set(help, "helpScreen", screen);
        SceneKit.Set(help, "overlayPrefab", overlay);
    }

    /// <summary>Gives a help overlay its pages, one per screen, each with its helpText.</summary>
    static Pop_HelpOverlay HelpPages(Pop_HelpOverlay overlay)
    {
        var pages = SceneKit.Array<Pop_HelpOverlayPage>(overlay, "pages", HelpTexts.Length);
        for (int i = 0; i < pages.Length; i++)
        {
            pages[i].screenID = (HelpScreen)i;
            Label(pages[i].gameObject, "helpText", HelpTexts[i]);
        }
        return overlay;
    }

    /// <summary>A child object holding T and a Button, T's `button` field being that button.</summary>
    static T ButtonWith<T>(GameObject parent, string name) where T : Component
    {
        GameObject go = SceneKit.Child(parent, name);
        T owner = go.AddComponent<T>();
        SceneKit.Set(owner, "button", go.AddComponent<Button>());
        return owner;
    }

    /// <summary>A child text named name.</summary>
    static TextMeshProUGUI Label(GameObject parent, string name, string text)
    {
        var label = SceneKit.Add<TextMeshProUGUI>(parent, name);
        label.text = text;
        return label;
    }

    /// <summary>A text on the object itself, shown while it is active.</summary>
    static void Label(GameObject go, string text)
    {
        go.AddComponent<TextMeshProUGUI>().text = text;
    }
}
