/*
 * Row for one reward tier, filled in by UI_RewardHolder.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class UI_RewardHolderItem : UI_Selectable_Base
{
	[SerializeField] public TextMeshProUGUI rewardValueText;
	[SerializeField] public TextMeshProUGUI amtNeededText;
	[SerializeField] public Image rewardIconImage;
	[SerializeField] public Image completedImage;
	[SerializeField] public Image currentImage;
	[SerializeField] public Sprite[] imageSprites;


	public void SetImageSpriteAndText( RewardItem rewardItem )
	{
		// Shop items look up their buyable by rewardValue and show its sprite and category name.
		// Other types show the amount and the sprite at the reward type's enum value, so
		// imageSprites must follow the RewardType order.
		if (rewardItem.rewardType==RewardType.ShopItem)
		{
			Pop_BuyableDef buyableDef = GlobalDatabase.GetAsset().buyablesDatabase.GetDef( rewardItem.rewardValue );
			this.rewardIconImage.sprite = buyableDef.shopSprite;
			rewardValueText.text = buyableDef.category.ToString();
		}
		else 
		{
			this.rewardValueText.text = rewardItem.rewardValue.ToString();
			this.rewardIconImage.sprite = imageSprites[(int)rewardItem.rewardType];
		}
	}

}
