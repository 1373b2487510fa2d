using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shop (UI_Shop: three category tabs over rows the screen clones, item0..) and the buy
/// overlays: coins and gems (a row per pack, packN), the special offer, each with the bought panel,
/// a close button (closeButton) and, on the packs, the restore purchases button.
/// </summary>
public static partial class Scenes
{
    static void RegisterShop()
    {
        EngineHost.RegisterScene("pop_scene_shop", BuildShop);
        EngineHost.RegisterScene("pop_scene_buy_coins_overlay", () => BuildPacks<UI_BuyCoinsOverlay>("pop_scene_buy_coins_overlay"));
        EngineHost.RegisterScene("pop_scene_buy_gems_overlay", () => BuildPacks<UI_BuyGemsOverlay>("pop_scene_buy_gems_overlay"));
        EngineHost.RegisterScene("pop_scene_buy_special_offer", () => SceneKit.Activate(BuyOverlay<UI_BuySpecialOfferOverlay>("pop_scene_buy_special_offer").gameObject));
    }

    static void BuildShop()
    {
        GameObject root = SceneKit.Root("pop_scene_shop");
        var shop = root.AddComponent<UI_Shop>();
        SceneKit.Set(shop, "buyables", GlobalDatabase.GetAsset().buyablesDatabase);
        SceneKit.Set(shop, "tabButtons", new[] { "tabDaubers", "tabCardSkins", "tabCallers" }.Select(n =>
        {
            GameObject tab = SceneKit.Child(root, n);
            tab.AddComponent<Image>();
            return tab.AddComponent<Button>();
        }).ToArray());

        // A row: pressed as a whole; its buy, select and selected marks, its level lock.
        var item = ButtonWith<UI_ShopItem>(SceneKit.Prefabs(root), "item");
        item.gameObject.AddComponent<IndexedName>().prefix = "item";
        SceneKit.Fill(item);
        Label(item.buyButtonGO, "Buy");
        Label(item.selectButtonGO, "Select");
        Label(item.shopSelectedGO, "Selected");
        Label(item.rewardItemGO, "Reward item");
        Label(item.requiredXPGO, "Needs XP level");
        SceneKit.Nest(item, "requiredXPGO", "requiredXPText");
        SceneKit.Nest(item, "buyButtonGO", "buyButtonImage");
        SceneKit.Set(shop, "shopItemPrefab", item);

        SceneKit.Fill(shop);
        SceneKit.Nest(shop, "scrollRect", "shopItemHolderGO");
        BackButton(root);
        HelpButton(root, HelpScreen.Shop);
        SceneKit.Activate(root);
    }

    /// <summary>The coins or gems overlay: one row per pack of the IAP table, the video offer.</summary>
    static void BuildPacks<T>(string scene) where T : UI_BuyOverlayBase
    {
        T overlay = BuyOverlay<T>(scene);
        GameObject root = overlay.gameObject;
        string prefix = typeof(T) == typeof(UI_BuyCoinsOverlay) ? "coins_" : "gems_";
        int numPacks = GlobalDatabase.GetAsset().iapData.Count(d => d.Id.StartsWith(prefix) && char.IsDigit(d.Id[prefix.Length]));
        var group = SceneKit.Get<UI_SelectionGroup>(overlay, "itemsGroup");
        for (int i = 1; i <= numPacks; i++)
        {
            var pack = ButtonWith<UI_BuyItem>(root, "pack" + i);
            SceneKit.Set(pack, "iconSprites", Enumerable.Range(1, numPacks).Select(n => Resources.Load<Sprite>("Shop/" + prefix + n)).ToArray());
            SceneKit.Fill(pack);
            SceneKit.Nest(pack, "originalAmountGO", "textOriginalAmount");
            group.selectableItems.Add(pack);
        }
        SceneKit.Nest(overlay, "watchVideoButton", "watchVideoText");
        ButtonWith<UI_ButtonRestorePurchases>(root, "restorePurchasesButton");
        SceneKit.Activate(root);
    }

    /// <summary>
    /// An overlay's root (inactive) with its links, the bought panel holding its texts, and the
    /// close button that the scene wires to PopOverlayPressed.
    /// </summary>
    static T BuyOverlay<T>(string scene) where T : UI_BuyOverlayBase
    {
        GameObject root = SceneKit.Root(scene);
        T overlay = root.AddComponent<T>();
        SceneKit.Fill(overlay);
        SceneKit.Nest(overlay, "boughtOverlayGO", "boughtOverlayText", "boughtOverlayText1");
        if (overlay is UI_BuySpecialOfferOverlay)
        {
            SceneKit.Nest(overlay, "buyOfferButton", "buyOfferButtonText");
        }
        SceneKit.Add<Button>(root, "closeButton").onClick.AddListener(() => overlay.PopOverlayPressed(null));
        return overlay;
    }
}
