using UnityEngine;

/// <summary>
/// The round's HUD root; Script is the one in the loaded game scene.
/// </summary>
public class HUDControllerScript : MonoBehaviour
{
	public static HUDControllerScript Script;

	[SerializeField]
	public HUD_Bingo hud_bingo;

	void Awake()
	{
		Script = this;
	}

	void OnDestroy()
	{
		if (Script == this)
		{
			Script = null;
		}
	}
}
