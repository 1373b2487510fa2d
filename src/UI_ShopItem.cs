/*
 * Item view for one shop entry: references to its texts, icons and button objects, plus the state
 * UI_Shop writes on each refresh and reads on click.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

    public class UI_ShopItem : UI_Selectable_Base
    {
        [SerializeField] public TextMeshProUGUI textCost;
        [SerializeField] public TextMeshProUGUI textItemName;
        [SerializeField] public TextMeshProUGUI requiredXPText;
        [SerializeField] public GameObject requiredXPGO;
        [SerializeField] public GameObject saleGO;
        [SerializeField] public Image iconImage;
        [SerializeField] public Image buyButtonImage;
        [SerializeField] public GameObject selectButtonGO;
        [SerializeField] public GameObject shopSelectedGO;
        [SerializeField] public GameObject buyButtonGO;
        [SerializeField] public Sprite buttonEnabledSprite;
        [SerializeField] public Sprite buttonDisabledSprite;

        [SerializeField] public GameObject rewardItemGO;
        public bool isRewardItem; 
        
        /// <summary>
        /// owned, canBuy and price are recomputed by UI_Shop on every refresh; a click acts on
        /// these values, not on the saved data.
        /// </summary>
        public bool owned;
        public bool canBuy;
        public int price;
        public bool isSelected;

        public Pop_BuyableDef def;
    }
