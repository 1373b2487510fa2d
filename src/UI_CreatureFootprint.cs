/*
 * Visual states for one footprint slot on the creature screen. The states are selectable (dark,
 * clickable), selected (full colour, disabled), and two locked states that differ only in whether
 * the footprint image shows. Every state sets colour, interactability, lock icon and image
 * visibility, so the states can be applied in any order.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_CreatureFootprint : MonoBehaviour
{
	[SerializeField]
	public Button button;
	[SerializeField]
	public Image image;
	[SerializeField]
	public Image lockImage;

	/// <summary>
	/// Assigned by the collection screen from array order and compared with the collected count to
	/// pick the locked state.
	/// </summary>
	public int index;

	public bool hasBeenPressed;

	public void SetIsSelectable()
    {
		image.color = new Color(0, 0, 0, 1);
		button.interactable = true;
		lockImage.enabled = false;

		image.enabled = true;
	}

	public void SetSelected()
	{
		image.color = new Color(1, 1, 1, 1);
		button.interactable = false;
		lockImage.enabled = false;

		image.enabled = true;
	}

	public void SetIsNotClickableEmpty()
	{
		image.color = new Color(0, 0, 0, 1);
		button.interactable = false;
		lockImage.enabled = true;

		image.enabled = false;
	}

	public void SetIsNotClickableHasFootprint()
	{
		image.color = new Color(0, 0, 0, 1);
		button.interactable = false;
		lockImage.enabled = true;

		image.enabled = true;
	}
}
