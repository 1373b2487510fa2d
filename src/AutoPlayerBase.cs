using UnityEngine;

/// <summary>
/// Base of the test auto-player. isActive (off by default) lets screens and the round play
/// themselves; doSubTasks lets it make side trips from the map.
/// </summary>
public class AutoPlayerBase : MonoBehaviour
{
	public static bool isActive;

	[SerializeField]
	public bool doSubTasks = true;
}
