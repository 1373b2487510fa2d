using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The screen stack over SceneManager. A screen is a scene loaded single; the screens it was
/// started from are kept to go back to. Overlays are scenes loaded additive above the current
/// screen. Once a scene it asked for is loaded, InitScreen is called on that scene's screens.
/// </summary>
public static class GlobalUIController
{
	class Overlay
	{
		public string sceneName;
		public System.Action onClosed;
		public List<UI_Screen_Base> screens = new List<UI_Screen_Base>();
	}

	static readonly Stack<string> backStack = new Stack<string>();
	static readonly List<Overlay> overlays = new List<Overlay>();
	static readonly List<string> pendingScenes = new List<string>();
	static readonly List<UI_Screen_Base> currentScreens = new List<UI_Screen_Base>();
	static string currentScreen;

	/// <summary>
	/// Loads the screen scene single. With pushCurrent the screen shown now is kept so PopScreen
	/// comes back to it. Nothing is drawn here, so the fade time does not delay the load; but as a
	/// fading controller, it starts no second screen change while one is still being opened.
	/// </summary>
	public static void StartScreen(string sceneName, float fadeTime = 0.3f, bool pushCurrent = true)
	{
		if (pendingScenes.Contains(currentScreen) || !CanLoad(sceneName))
		{
			return;
		}
		if (pushCurrent && !string.IsNullOrEmpty(currentScreen))
		{
			backStack.Push(currentScreen);
		}
		LoadScreen(sceneName);
	}

	/// <summary>Closes the top overlay if one is open, else goes back to the previous screen.</summary>
	public static void PopScreen(float fadeTime = 0.3f)
	{
		if (overlays.Count > 0)
		{
			CloseOverlay(overlays[overlays.Count - 1]);
			return;
		}
		if (backStack.Count == 0)
		{
			Debug.LogWarning("GlobalUIController: no screen to go back to");
			return;
		}
		LoadScreen(backStack.Pop());
	}

	/// <summary>Forgets every screen to go back to; the root becomes the only one.</summary>
	public static void ResetStack(string rootScene)
	{
		backStack.Clear();
		if (!string.IsNullOrEmpty(rootScene))
		{
			backStack.Push(rootScene);
		}
	}

	/// <summary>
	/// Loads an overlay scene additive above the current screen. Screens open one through
	/// UI_Screen_Base.StartOverlay; onClosed runs when it is popped.
	/// </summary>
	public static void StartOverlayDontCallThisDirectly(string sceneName, System.Action onClosed)
	{
		if (!CanLoad(sceneName))
		{
			return;
		}
		Overlay o = new Overlay();
		o.sceneName = sceneName;
		o.onClosed = onClosed;
		overlays.Add(o);
		RequestLoad(sceneName, LoadSceneMode.Additive);
	}

	/// <summary>
	/// Closes the overlay scene that holds this screen, then tells the current screen. An overlay
	/// that was not opened as a scene (e.g. a prefab) is destroyed.
	/// </summary>
	public static void PopOverlay(UI_Screen_Base overlayScreen)
	{
		for (int i = overlays.Count - 1; i >= 0; i--)
		{
			if (overlays[i].screens.Contains(overlayScreen))
			{
				CloseOverlay(overlays[i]);
				return;
			}
		}
		if (overlayScreen != null)
		{
			Object.Destroy(overlayScreen.gameObject);
		}
	}

	/// <summary>Called from UI_Screen_Base.InitScreenBase: the screen gets OverlayUpdated calls.</summary>
	public static void RegisterScreen(UI_Screen_Base screen)
	{
		foreach (Overlay o in overlays)
		{
			if (o.screens.Contains(screen))
			{
				return;
			}
		}
		if (!currentScreens.Contains(screen))
		{
			currentScreens.Add(screen);
		}
	}

	/// <summary>A scene that isn't in the build is logged and changes nothing.</summary>
	static bool CanLoad(string sceneName)
	{
		if (Application.CanStreamedLevelBeLoaded(sceneName))
		{
			return true;
		}
		Debug.LogError("Scene '" + sceneName + "' couldn't be loaded");
		return false;
	}

	static void LoadScreen(string sceneName)
	{
		currentScreen = sceneName;
		// A single load removes the overlays and the old screen with their scenes.
		overlays.Clear();
		currentScreens.Clear();
		RequestLoad(sceneName, LoadSceneMode.Single);
	}

	static void CloseOverlay(Overlay o)
	{
		overlays.Remove(o);
		pendingScenes.Remove(o.sceneName);
		SceneManager.UnloadSceneAsync(o.sceneName);

		if (o.onClosed != null)
		{
			o.onClosed();
		}
		foreach (UI_Screen_Base screen in currentScreens.ToArray())
		{
			if (screen != null)
			{
				screen.OverlayUpdated();
			}
		}
	}

	static void RequestLoad(string sceneName, LoadSceneMode mode)
	{
		SceneManager.sceneLoaded -= OnSceneLoaded;
		SceneManager.sceneLoaded += OnSceneLoaded;
		pendingScenes.Add(sceneName);
		SceneManager.LoadScene(sceneName, mode);
	}

	static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		if (!pendingScenes.Remove(scene.name))
		{
			return;
		}

		// The screens are the active UI_Screen_Base components of the objects in that scene.
		List<UI_Screen_Base> screens = new List<UI_Screen_Base>();
		foreach (UI_Screen_Base screen in Object.FindObjectsOfType<UI_Screen_Base>())
		{
			if (screen.gameObject.scene.name == scene.name)
			{
				screens.Add(screen);
			}
		}

		Overlay overlay = null;
		for (int i = overlays.Count - 1; i >= 0; i--)
		{
			if (overlays[i].sceneName == scene.name && overlays[i].screens.Count == 0)
			{
				overlay = overlays[i];
				break;
			}
		}
		if (overlay != null && mode == LoadSceneMode.Additive)
		{
			overlay.screens.AddRange(screens);
		}
		else
		{
			currentScreens.AddRange(screens);
		}

		foreach (UI_Screen_Base screen in screens)
		{
			screen.InitScreen();
		}
	}
}
