/*
 * One entry in the reward list, showing a reward's icon, value and number along with the completed
 * and current markers.
 */
using UnityEngine;
using AdvancedInspector;
using TMPro;
using UnityEngine.UI;

public class UI_RewardHolderItem2 : UI_Selectable_Base
{
	[SerializeField]
	public TextMeshProUGUI rewardValueText;

	[SerializeField]
	public TextMeshProUGUI rewardNumbertext;

	[SerializeField]
	public Image rewardIconImage;

    [SerializeField]
    public Image completedImage;

    [SerializeField]
    public Image currentImage;

    [SerializeField]
	public Sprite[] imageSprites;

	public void SetImageSpriteAndText(RewardItem rewardItem)
	{
		// Shop items show the buyable's sprite and category. Any other type shows its value, with
		// imageSprites indexed by the RewardType value, so that array must follow the enum's
		// order.
		if (rewardItem.rewardType == RewardType.ShopItem)
		{
			var buyableDef = GlobalDatabase.GetAsset().buyablesDatabase.GetDef(rewardItem.rewardValue);
			rewardIconImage.sprite = buyableDef.shopSprite;
			rewardValueText.text = buyableDef.category.ToString();
		}
		else
		{
			rewardValueText.text = rewardItem.rewardValue.ToString();
			rewardIconImage.sprite = imageSprites[(int)rewardItem.rewardType];
		}		
	}

	
}
