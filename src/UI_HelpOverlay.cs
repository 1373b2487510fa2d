using UnityEngine;

/// <summary>
/// Controller of the "UI_HelpOverlay" overlay scene that the round opens the first time. It shows
/// its Pop_HelpOverlay (a child object) with the page for its screen; isActive stays true while it
/// is open, which pauses the round. When the help's close button has destroyed the help, the
/// overlay scene is popped and isActive cleared.
/// </summary>
public class UI_HelpOverlay : UI_Overlay_Base
{
	public static bool isActive;

	[SerializeField]
	private Pop_HelpOverlay helpOverlay;
	[SerializeField]
	private HelpScreen screen = HelpScreen.Game;

	bool isOpen;

	public override void InitOverlay()
	{
		base.InitOverlay();
		if (helpOverlay == null)
		{
			helpOverlay = GetComponentInChildren<Pop_HelpOverlay>();
		}
		isActive = true;
		isOpen = true;
		helpOverlay.InitFromButton(screen, transform);
	}

	void Update()
	{
		if (isOpen && helpOverlay == null)
		{
			isOpen = false;
			isActive = false;
			PopOverlayPressed(null);
		}
	}

	void OnDestroy()
	{
		isActive = false;
	}
}
