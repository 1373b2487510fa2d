/*
 * Switches the overlay's canvas to render through its own new camera when a
 * Pop_ZoneBackgroundLoaderInGame exists in the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using UnityEngine.SceneManagement;

public class Pop_ZoneOverlay : MonoBehaviour
{
	[SerializeField] GameObject innerGO;


	Pop_ZoneBackgroundLoaderInGame loader;

	void Start()
	{
		
		loader = FindObjectOfType<Pop_ZoneBackgroundLoaderInGame>();
		if ( loader != null )
		{
			SetIngame();
		}
	}

	void SetIngame()
	{
		GameObject go = new GameObject( "Camera" );
		Camera cam = go.AddComponent<Camera>();
		go.transform.parent = null;

		Canvas can = GetComponentInChildren<Canvas>();
		can.worldCamera = cam;
		can.renderMode = RenderMode.ScreenSpaceCamera;

		// Depth -2 makes this camera render before cameras of higher depth, such as one at Unity's
		// default -1, so those draw over the overlay.
		cam.depth = -2;
	}

	void Update()
	{
		if (loader==null)
		{
			return;
		}
	}

	
}
