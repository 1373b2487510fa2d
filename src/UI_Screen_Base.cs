using UnityEngine;

/// <summary>
/// Base of every screen scene's controller. GlobalUIController calls InitScreen once the scene is
/// loaded; screens open overlays above themselves with StartOverlay and hear OverlayUpdated when
/// one closes.
/// </summary>
public class UI_Screen_Base : MonoBehaviour
{
	public virtual void InitScreen()
	{
		InitScreenBase();
	}

	/// <summary>The part every screen's InitScreen does first: it becomes the current screen.</summary>
	public void InitScreenBase()
	{
		GlobalUIController.RegisterScreen(this);
	}

	/// <summary>Called when an overlay above this screen has closed, so it can refresh.</summary>
	public virtual void OverlayUpdated()
	{
	}

	public void StartOverlay(string sceneName, System.Action onClosed = null)
	{
		GlobalUIController.StartOverlayDontCallThisDirectly(sceneName, onClosed);
	}
}
