using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One slot of the egg box on the daily ball bonus screen: empty, or holding a collected egg.
/// </summary>
public class DailyBonus_BingoEggInBox : MonoBehaviour
{
	[SerializeField]
	public GameObject emptyGO;
	[SerializeField]
	public GameObject filledGO;
	[SerializeField]
	public Image eggImage;

	public int index;
	public int eggIndex = -1;

	public void InitFromController(int index)
	{
		this.index = index;
		eggIndex = -1;
		SetFilled(false);
	}

	public void SetCollected(DailyBonus_BingoEgg egg)
	{
		eggIndex = egg.index;
		if (eggImage != null)
		{
			eggImage.sprite = egg.EggSprite;
		}
		SetFilled(true);
	}

	/// <summary>Puts the egg just opened into this slot.</summary>
	public void DoReveal(DailyBonus_BingoEgg egg)
	{
		SetCollected(egg);
	}

	void SetFilled(bool filled)
	{
		if (emptyGO != null)
		{
			emptyGO.SetActive(!filled);
		}
		if (filledGO != null)
		{
			filledGO.SetActive(filled);
		}
	}

	public void PrintSettings()
	{
		Debug.Log("egg box slot " + index + " holds egg " + eggIndex);
	}
}
