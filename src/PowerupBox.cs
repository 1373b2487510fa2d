/*
 * Selectable box that only holds widget references and the powerup, cost and sale flag of one
 * offer; it has no logic, so callers fill and show it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class PowerupBox : UI_Selectable_Base
{
	[SerializeField] public TextMeshProUGUI costText;
	[SerializeField] public TextMeshProUGUI powerupNameText;
	[SerializeField] public Image boxImage;
	[SerializeField] public CanvasGroup canvasGroup;

	[SerializeField] public GameObject discountedGO;
	[SerializeField] public GameObject availableGO;
	[SerializeField] public GameObject unAvailableGO;


	public PowerupDatabaseItem powerupItem;
	public int cost;
	public bool onSale;
}
