/*
 * On start, additively loads a zone background scene over the current scene: the Mega Bingo scene,
 * or zoneBaseName plus the zone index, so Zone with index 3 gives Zone3.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using UnityEngine.SceneManagement;

public class Pop_ZoneBackgroundLoader : MonoBehaviour
{
	[SerializeField] string zoneBaseName;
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
