/*
 * Builds a tabbed shop screen in which each tab maps to a category of buyable definitions, with
 * one item view per definition in the open category. Switching tabs destroys the item views and
 * instantiates new ones. A refresh pass then copies definition data, ownership, selection,
 * XP-level locks and affordability into each view and recolors the tabs. Clicking an item buys it
 * with cash, opens a coin-purchase overlay, or selects it, and every click ends with a refresh and
 * a save. Ownership and selection are stored in GameVars.bingo, keyed by each definition's index.
 */
using AdvancedInspector;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


    public class UI_Shop : UI_Screen_Base
    {
       
        
        [SerializeField, Group("Links")]
        AudioPlayerGroup audioGroup;

        /// <summary>
        /// Holds the instantiated item views; UpdateShopItemGroup reads them back by position, so
        /// their order must match the order GetAll returns.
        /// </summary>
        [SerializeField, Group("Links")]
        UI_SelectionGroup shopItemGroup;

        [SerializeField, Group("Links")]
        Pop_Buyables buyables;
        [SerializeField, Group("Links")]
        UI_ShopItem shopItemPrefab;


        [SerializeField, Group("Links")]
        GameObject shopItemHolderGO;
        /// <summary>
        /// InitScreen wires three entries, and each index is also cast to a buyable category, so
        /// the tab order must follow the category enum.
        /// </summary>
        [SerializeField, Group("Links")]
        Button[] tabButtons;

        [SerializeField, Group("Links")]
        ScrollRect scrollRect;
        /// <summary>
        /// Wires the tabs, captures the first tab's original color before any highlight changes it,
        /// then opens tab 0 without a click sound.
        /// </summary>
        public override void InitScreen()
        {
            InitScreenBase();
       
            UIHelper.AddButton(tabButtons[0], TabClicked1, false);
            UIHelper.AddButton(tabButtons[1], TabClicked2, false);
            UIHelper.AddButton(tabButtons[2], TabClicked3, false);
            // Must run before SetTabHighlights, otherwise the stored original color could already
            // be the highlight color.
            GetOrigTabColor();

            currentTab = 0;
            InitShopItemGroup();
            Refresh();
            // Builds and refreshes the same tab again, and also scrolls the list to the top
            // without playing a sound.
            TabClicked(0, false);
            TNAnalytics.LogScreen(name);
        }

        /// <summary>
        /// Updates item contents and tab colors without rebuilding views, so the view count must
        /// already match the open category.
        /// </summary>
        void Refresh()
        {
            UpdateShopItemGroup();
            SetTabHighlights();
        }

        /// <summary>
        /// Destroys the GameObjects of the current item views, and does nothing for a null or empty
        /// list; the list itself is replaced by the caller.
        /// </summary>
        void DeleteAllButtons()
        {
            if (shopItemGroup.selectableItems == null)
                return;
            if (shopItemGroup.selectableItems.Count == 0)
                return;

            foreach (UI_Selectable_Base sel in shopItemGroup.selectableItems)
            {
                Destroy(sel.gameObject);
            }
        }

        void InitShopItemGroup()
        {
            DeleteAllButtons();
   
            // A fresh list, so the group no longer refers to the destroyed views.
            shopItemGroup.selectableItems = new List<UI_Selectable_Base>();

            // currentTab is cast straight to the category enum: tab 0 is category value 0, and so
            // on.
            List<Pop_BuyableDef> items = buyables.GetAll((Pop_BuyableDef.Category)currentTab);
            for (int i = 0; i < items.Count; i++)
            {
                UI_ShopItem si = Instantiate(shopItemPrefab);
                // Setting the parent property keeps the world scale, so the local scale is reset
                // afterwards to make the view match the holder.
                si.transform.parent = shopItemHolderGO.transform;
                si.transform.localScale = Vector3.one;
                // Every view routes its click to ShopItemClicked, which finds the view again
                // through its GameObject.
                si.AddButton(ShopItemClicked);
                shopItemGroup.selectableItems.Add(si);
            }
            shopItemGroup.Init();
            shopItemGroup.SetSelection(0);
        }

        /// <summary>
        /// Acts on the flags set by UpdateShopItemGroup: unowned and affordable buys, unowned but
        /// not buyable opens the buy-coins overlay, and owned selects. Reward items and
        /// level-locked items always have canBuy false, so clicking an unowned one reaches the
        /// overlay branch.
        /// </summary>
        void ShopItemClicked(GameObject go)
        {
            UI_ShopItem item = go.GetComponent<UI_ShopItem>();
            GameVars_Bingo gvb = GameVars.bingo;
           
            if (item.owned == false)
            {

                if (item.canBuy)
                {
                    // Cash is spent, the spend is logged, and the item is marked owned, then
                    // selected, so a new purchase becomes the active choice in its category.
                    GameVars.SpendCash(item.price);
                    TNAnalytics.SpendCurrency(TNAnalyticsCurrency.Coins, item.textItemName.text, item.price);
                    gvb.SetOwnedShopItem(item.def.index, true);
                   
                    SetSelected(item.def);
                    audioGroup.Play("Purchase");
                }
                else
                {
                    StartOverlay("pop_scene_buy_coins_overlay", null);
                }
            }
            else
            {
                SetSelected(item.def);
                audioGroup.Play("Select");

            }


            // Runs for every branch so the views pick up the new cash, ownership and selection,
            // and the save persists them.
            Refresh();
            SaveData.SaveAll();
        }

        /// <summary>
        /// Clears the selected flag for every definition in def's category and sets it only for the
        /// one with def's index. Example: the category holds indices 3, 7 and 9 and def has index
        /// 7, so 3 and 9 become false and 7 true.
        /// </summary>
        void SetSelected(Pop_BuyableDef def)
        {
            GameVars_Bingo gvb = GameVars.bingo;
            List<Pop_BuyableDef> items = buyables.GetAll(def.category);
            for (int i = 0; i < items.Count; i++)
            {
                gvb.SetSelectedShopItem(items[i].index, items[i].index == def.index);
            }
        }

        /// <summary>
        /// Rewrites each view of the open tab from its definition and saved state, indexing the
        /// group by the same position as the definition list, so the group must have been built for
        /// the same category.
        /// </summary>
        void UpdateShopItemGroup()
        {
            GameVars_Bingo gvb = GameVars.bingo;
            List<Pop_BuyableDef> items = buyables.GetAll((Pop_BuyableDef.Category)currentTab);
           
            for (int i = 0; i < items.Count; i++)
            {

                int index = items[i].index;

                UI_ShopItem item = (UI_ShopItem)shopItemGroup.GetItem(i);
                Pop_BuyableDef def = items[i];
                item.def = def;
                item.textItemName.text = def.displayName;
                item.textCost.text = def.price.ToString();                
                item.iconImage.sprite = def.shopSprite;
                // Every flag and toggle is reset first, so the branches below only switch on what
                // applies.
                item.saleGO.SetActive(false);

                item.isRewardItem = def.isReward;
                item.price = def.price;
                item.canBuy = false;
                item.owned = false;
                item.isSelected = false;
                item.buyButtonGO.SetActive(false);
                item.shopSelectedGO.SetActive(false);
                item.selectButtonGO.SetActive(false);

                // requiredXPLevel is zero-based but shown one-based: a value of 4 displays "5" and
                // unlocks once GetXPLevel() returns 4 or more, since isLevel compares against num
                // - 1.
                int num = def.requiredXPLevel + 1;
                item.requiredXPText.text = num.ToString();
                bool canBuy = GameVars.GetCash() >= def.price;
                bool isLevel = GameVars.bingo.GetXPLevel() >= (num - 1);
                
              

                // Reward items can never be bought here; unowned ones show the reward marker and a
                // black silhouette, owned ones show either the selected marker or the select
                // button.
                if (item.isRewardItem)
                {
                    item.canBuy = false; 
                    if(gvb.GetOwnedShopItem(index) == false)
                    {
                        item.owned = false;
                        item.rewardItemGO.SetActive(true);
                        item.shopSelectedGO.SetActive(false);
                        item.selectButtonGO.SetActive(false);
                        // A black tint on a UI Image multiplies the sprite to black, leaving only
                        // its shape.
                        item.iconImage.color = new Color(0, 0, 0, 1);
                    }
                    else
                    {
                        item.iconImage.color = new Color(1, 1, 1, 1);
                        item.owned = true;
                        item.rewardItemGO.SetActive(false);
                        if (gvb.GetSelectedShopItem(index) == true)
                        {
                            item.shopSelectedGO.SetActive(true);
                            item.selectButtonGO.SetActive(false);
                        }
                        else
                        {
                            item.shopSelectedGO.SetActive(false);
                            item.selectButtonGO.SetActive(true);
                        }
                    }
                    item.buyButtonGO.SetActive(false);
                    item.requiredXPGO.SetActive(false);
                    item.requiredXPGO.SetActive(false);       
                }
                else
                {
                    item.rewardItemGO.SetActive(false);
                   
                    
                    // The level check only sets the look here: normal colors and the enabled
                    // button sprite once reached, and a black icon, required-level badge and
                    // disabled sprite before.
                    if (isLevel)
                    {
                        item.iconImage.color = new Color(1, 1, 1, 1);
                        item.requiredXPGO.SetActive(false);
                        item.buyButtonImage.sprite = item.buttonEnabledSprite;
                    }
                    else
                    {
                        item.iconImage.color = new Color(0, 0, 0, 1);
                        item.requiredXPGO.SetActive(true);
                        item.buyButtonImage.sprite = item.buttonDisabledSprite;
                    }

                    if (gvb.GetOwnedShopItem(index) == false)
                    {
                        // The buy button stays hidden until the level is reached; canBuy needs
                        // both the level and enough cash, so a price of 500 with 450 cash stays
                        // false.
                        item.buyButtonGO.SetActive(isLevel);
                        if (isLevel == true)
                        {
                            if (canBuy == true)
                            {
                                item.canBuy = true;
                            }
                        }
                        item.owned = false;
                    }
                    else
                    {                        
                        item.owned = true;
                        item.canBuy = false;
                        if (gvb.GetSelectedShopItem(index) == true)
                        {
                            item.shopSelectedGO.SetActive(true);
                            item.selectButtonGO.SetActive(false);
                        }
                        else
                        {
                            item.shopSelectedGO.SetActive(false);
                            item.selectButtonGO.SetActive(true);
                        }
                    }
                }    
            }
        }

        /// <summary>
        /// Index of the open tab, used both for tabButtons and as the category value.
        /// </summary>
        int currentTab = 0;
        Color origTabColor;
        /// <summary>
        /// Tint for the open tab's image; the other tabs get origTabColor back.
        /// </summary>
        Color highlightTabColor = new Color(1, 0.6f, 0.6f, 1);
        

        void GetOrigTabColor()
        {
            Image im = tabButtons[0].GetComponent<Image>();
            origTabColor = im.color;
        }

        void SetTabHighlights()
        {
            for (int i = 0; i < tabButtons.Length; i++)
            {
                Image im = tabButtons[i].GetComponent<Image>();
                if(i == currentTab)
                {
                    im.color = highlightTabColor;
                }
                else
                {
                    im.color = origTabColor;
                }
            }
        }

        /// <summary>
        /// A new tab has a different item count, so the views are rebuilt rather than only
        /// refreshed, then the list scrolls to the top (normalized position 1). The sound is chosen
        /// by index, and indices outside 0 to 2 play none.
        /// </summary>
        void TabClicked(int _index, bool playSound = true)
        {
            currentTab = _index;
            
            InitShopItemGroup();
            Refresh();

            scrollRect.verticalNormalizedPosition = 1;
            
            if(playSound) 
            {
                if (_index == 0)
                    audioGroup.Play("ClickTab1");

                if (_index == 1)
                    audioGroup.Play("ClickTab2");

                if (_index == 2)
                    audioGroup.Play("ClickTab3");
            }
        }
        /// <summary>
        /// Click callbacks for the three tab buttons; the GameObject argument is ignored.
        /// </summary>
        void TabClicked1(GameObject go)
        {
            TabClicked(0);
        }
        void TabClicked2(GameObject go)
        {
            TabClicked(1);
        }
        void TabClicked3(GameObject go)
        {
            TabClicked(2);
        }

    }
