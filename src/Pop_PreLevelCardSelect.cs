/*
 * Card-count option that carries a cost label and shows only the card layout matching a given
 * index.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class Pop_PreLevelCardSelect : UI_Selectable_Base
{

	[SerializeField] public TextMeshProUGUI textCost ;
	[SerializeField] public GameObject[] cards;

	public void SetCardsLayout(int index)
	{
		for (int i = 0; i < cards.Length; i++)
		{
			cards[i].SetActive(index == i);
		}
	}
}
