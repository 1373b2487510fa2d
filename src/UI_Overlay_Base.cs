using UnityEngine;

/// <summary>
/// Base of an overlay scene's controller (an overlay is a screen loaded above the current one).
/// InitScreen does InitOverlay; PopOverlayPressed closes the overlay.
/// </summary>
public class UI_Overlay_Base : UI_Screen_Base
{
	public bool overlayHasBeenInitialised;

	public override void InitScreen()
	{
		InitOverlay();
	}

	public virtual void InitOverlay()
	{
		overlayHasBeenInitialised = true;
	}

	public void PopOverlayPressed(GameObject go)
	{
		GlobalUIController.PopOverlay(this);
	}
}
