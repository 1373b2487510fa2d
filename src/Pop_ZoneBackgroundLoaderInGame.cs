/*
 * Loads the same zone scene as Pop_ZoneBackgroundLoader on start. Pop_ZoneOverlay and
 * Pop_ZoneOverlay_MegaBingo look for an object of this type to switch into in-game mode.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using UnityEngine.SceneManagement;

public class Pop_ZoneBackgroundLoaderInGame : MonoBehaviour
{
	[SerializeField] string zoneBaseName;
	[SerializeField] public Vector3 offset;
	[SerializeField] string zoneName_MegaBingo = "ZoneOverlay_MegaBingo";

	
	private void Start()
	{
		if ( GameVars.bingo.isPlayingMegaBingo )
		{
			SceneManager.LoadScene( zoneName_MegaBingo, LoadSceneMode.Additive );	
		}
		else
		{
			string zoneName = zoneBaseName + GameVars.bingo.zoneIndex.ToString();

			SceneManager.LoadScene( zoneName, LoadSceneMode.Additive );	
		}
	}
	
}
