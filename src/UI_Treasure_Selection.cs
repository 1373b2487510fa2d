/*
 * One cell in the treasure grid: it shows a treasure's art, name, count and sell values, and keeps
 * the gem and coin amounts that the sell handler pays out.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UI_Treasure_Selection : UI_Selectable_Base 
{
	[SerializeField]
	public Image treasureImage;

	[SerializeField]
	public TextMeshProUGUI treasureText;

	[SerializeField]
	public TextMeshProUGUI textGems;

	[SerializeField]
	public TextMeshProUGUI textCoins;

	[SerializeField]
	public TextMeshProUGUI textAmount;

	[SerializeField]
	public GameObject amountHolderGO;

	[SerializeField]
	public GameObject gemGO;

	[SerializeField]
	public GameObject coinsGO;

	public int gems;
	public int coins;
	public int numOwned;

	public void SetGemsAmt(int amt)
	{
		gems = amt;
		textGems.text = amt.ToString();
	}

	public void SetCoinsAmt(int amt)
	{
		coins = amt;
		textCoins.text = amt.ToString();
	}

	public void SetNumOwned(int amt)
	{
		numOwned = amt;
		textAmount.text = amt.ToString();
		amountHolderGO.SetActive(amt > 0);
		// With none owned, the sell button and the count, gem and coin displays are all hidden, so
		// only owned treasures offer a sale.
		button.gameObject.SetActive(amt > 0);
		gemGO.SetActive(amt > 0);
		coinsGO.SetActive(amt > 0);
	}

	public void SetNameText(string n)
	{
		treasureText.text = n;
	}

	public void SetTreasureActive(bool active)
	{
		if (active == true)
		{
			treasureImage.color = new Color(1f, 1f, 1f, 1f);
		}
		else
		{
			// Unowned treasures show as a black silhouette with the name hidden.
			treasureImage.color = new Color(0f, 0f, 0f, 1f);
		}

		treasureText.gameObject.SetActive(active);
	}

	public void SetSprite(Sprite s)
	{
		treasureImage.sprite = s;
	}

}
