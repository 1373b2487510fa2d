using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One item of a UI_SelectionGroup: its index in the group, its button, and the optional
/// selected / locked / owned markers that the group and screens switch.
/// </summary>
public class UI_Selectable_Base : MonoBehaviour
{
	[SerializeField]
	public Button button;
	[SerializeField]
	public GameObject selectedGO;
	[SerializeField]
	public GameObject lockedGO;
	[SerializeField]
	public GameObject ownedGO;

	public int index;
	public bool isSelected;

	System.Action<GameObject> onSelected;

	/// <summary>
	/// A press calls onClick with this item's own GameObject, so handlers can GetComponent the
	/// item. onSelected (optional) is called when the group selects this item.
	/// </summary>
	public void AddButton(System.Action<GameObject> onClick, System.Action<GameObject> onSelected = null)
	{
		if (button == null)
		{
			button = GetComponentInChildren<Button>();
		}
		this.onSelected = onSelected;
		GameObject go = gameObject;
		UIHelper.AddButton(button, (GameObject b) => onClick(go));
	}

	public void SetSelected(bool selected)
	{
		isSelected = selected;
		if (selectedGO != null)
		{
			selectedGO.SetActive(selected);
		}
		if (selected && onSelected != null)
		{
			onSelected(gameObject);
		}
	}

	public void SetLockedActive(bool active)
	{
		if (lockedGO != null)
		{
			lockedGO.SetActive(active);
		}
	}

	public void SetOwnedActive(bool active)
	{
		if (ownedGO != null)
		{
			ownedGO.SetActive(active);
		}
	}
}
