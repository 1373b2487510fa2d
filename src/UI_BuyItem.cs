/*
 * One purchasable slot in a shop selection group. It holds the text, image and marker references
 * that the shop overlays fill, the IAP entry the slot is bound to, and its bonus-adjusted reward
 * amount.
 */
using AdvancedInspector;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;

public class UI_BuyItem : UI_Selectable_Base
{
	[SerializeField]
	[Group("Setup")]
	private List<Sprite> iconSprites;

	[SerializeField]
	public TextMeshProUGUI textCost;
	[SerializeField]
	public GameObject originalAmountGO;
	[SerializeField]
	public TextMeshProUGUI textOriginalAmount;
	[SerializeField]
	public TextMeshProUGUI textAmount;
	[SerializeField]
	public GameObject saleGO;
	[SerializeField]
	public Image iconImage;

	public JsonImport_IAP iapItem;
	public int rewardAmt;

	/// <summary>
	/// index must be within iconSprites; the shop overlays pass the slot's position in the group.
	/// </summary>
	public void SetIcon(int index)
    {
		iconImage.sprite = iconSprites[index];
    }
}
