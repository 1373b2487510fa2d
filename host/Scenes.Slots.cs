using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The slot machine (UI_SlotMachine: three reels, the payout table, bet and auto spin, the token
/// track) and the wheel of fortune (UI_WheelOfFortune: twelve segments, bet, the result popup, the
/// star track). Both screens wire their own buttons.
/// </summary>
public static partial class Scenes
{
    /// <summary>The wheel's segments in wheel order, as UI_WheelOfFortune's private RewardType: 0 None, 1 Gem, 3 Star, 4 Cash.</summary>
    static readonly int[] WheelSegments = { 4, 1, 3, 4, 0, 3, 4, 1, 4, 3, 0, 4 };

    static void RegisterSlots()
    {
        EngineHost.RegisterScene("pop_scene_slot_machine", BuildSlotMachine);
        EngineHost.RegisterScene("pop_scene_wheeloffortune", BuildWheel);
    }

    static void BuildSlotMachine()
    {
        GameObject root = SceneKit.Root("pop_scene_slot_machine");
        var machine = root.AddComponent<UI_SlotMachine>();
        RewardTrackAndBack(machine, root);
        // Bet levels unlock every 5 XP levels; the data has 20, so level 3 is the last reachable.
        SceneKit.Set(machine, "maxBetLevel", 3);
        machine.fruitSprites = new Sprite[6];
        machine.payoutSprites = new Sprite[4];

        var item = SceneKit.Prefab<UI_SlotMachineItem>(root, "SlotItem");
        foreach (var reel in SceneKit.Array<UI_SlotMachineSlot>(machine, "slots", 3))
        {
            SceneKit.Set(reel, "itemPrefab", item);
            SceneKit.Set(reel, "verticalSpacing", 100f);
            reel.initialSpinSpeed = 40;
        }

        var payoutBox = SceneKit.Add<Slots_PayoutBox>(root, "payoutBox");
        SceneKit.Set(machine, "payoutBox", payoutBox);
        foreach (var line in SceneKit.Array<Slots_PayoutLineBox>(payoutBox, "lineBoxes", GlobalDatabase.GetAsset().slotsPayouts.Count))
        {
            SceneKit.Array<Image>(line, "fruitImages", 3);
            SceneKit.Array<Image>(line, "questionMarkImages", 3);
        }
        SceneKit.Fill(machine);
        SceneKit.Nest(machine, "buttonSpin", "buttonSpinAmountText");
        // The auto-spin toggle shows a tick or a cross.
        SceneKit.Nest(machine, "buttonRealAutoplay", "autoPlayTick", "autoPlayCross");
        Label(SceneKit.Get<GameObject>(machine, "autoPlayTick"), "autoSpin", "auto spin on");
        Label(SceneKit.Get<GameObject>(machine, "autoPlayCross"), "autoSpin", "auto spin off");
        HelpButton(root, HelpScreen.SlotMachine);
        SceneKit.Activate(root);
    }

    static void BuildWheel()
    {
        GameObject root = SceneKit.Root("pop_scene_wheeloffortune");
        var wheel = root.AddComponent<UI_WheelOfFortune>();
        RewardTrackAndBack(wheel, root);
        GameObject wheelGO = SceneKit.Child(root, "wheelGO");
        SceneKit.Set(wheel, "wheelGO", wheelGO);
        SceneKit.Array<TextMeshProUGUI>(wheel, "segTexts", 12, wheelGO);
        SceneKit.Array<Image>(wheel, "segImages", 12, wheelGO);
        SceneKit.Array<Image>(wheel, "segBackImages", 12, wheelGO);
        SceneKit.Set(wheel, "typeSprites", new Sprite[5]);
        SceneKit.Set(wheel, "typeRewardAmts", new List<int>(new int[5]));
        SceneKit.Set(wheel, "segColors", new List<Color>(new Color[5]));
        // Idle drift, then full speed (degrees per second) for 2 to 3.5 s, slowing to a stop in about 2 s.
        SceneKit.Set(wheel, "preStartVel", 5f);
        SceneKit.Set(wheel, "startVel", 720f);
        SceneKit.Set(wheel, "spinTime", 2f);
        SceneKit.Set(wheel, "spinRandomTime", 1.5f);
        SceneKit.Set(wheel, "decel", 360f);
        SceneKit.Set(wheel, "minVel", 10f);
        SceneKit.Fill(wheel);
        // segRewards, which Fill made empty, is a List of the screen's private RewardType.
        var segRewards = SceneKit.Get<IList>(wheel, "segRewards");
        Type segType = segRewards.GetType().GetGenericArguments()[0];
        foreach (int s in WheelSegments)
        {
            segRewards.Add(Enum.ToObject(segType, s));
        }
        SceneKit.Nest(wheel, "buttonSpin", "spinCostText");
        SceneKit.Nest(wheel, "popupGO", "popupAmtText", "popupTitleText", "popupWinInfoGO", "popupImage", "buttonPopup");
        HelpButton(root, HelpScreen.WheelOfFortune);
        SceneKit.Activate(root);
    }
}
