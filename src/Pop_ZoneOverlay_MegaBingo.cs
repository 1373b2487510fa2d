/*
 * Colors the Mega Bingo overlay from the current Mega Bingo zone and animates its tiled pattern
 * every frame. Like Pop_ZoneOverlay, it gets its own camera when an in-game loader is present.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using UnityEngine.SceneManagement;

public class Pop_ZoneOverlay_MegaBingo : MonoBehaviour
{
	[SerializeField] Image backgroundGradientImage;
	[SerializeField] RawImage backgroundPatternRawImage;

	[SerializeField] Vector2 patternTiling;
	[SerializeField] Vector2 patternOffsetVelMax;

	[SerializeField] Vector2 patternTilingOffsetMax;
	[SerializeField] Vector2 patternTilingOffsetVel;

	Pop_ZoneBackgroundLoaderInGame loader;

	Vector2 patternOffset = Vector2.zero;
	float timer = 0;

	void Update()
	{
		timer += Time.deltaTime;

		// The tiling swings around patternTiling by up to patternTilingOffsetMax on a 2π-second
		// cycle, while the offset drifts at patternOffsetVelMax per second. With tiling (4,4) and
		// max (0.5,0.5), the size is 4.5 by 4 at the start and 4 by 4.5 about 1.57 s later.
		float xx = Mathf.Cos( timer ) * patternTilingOffsetMax.x;
		float yy = Mathf.Sin( timer ) * patternTilingOffsetMax.y;


		patternOffset += patternOffsetVelMax * Time.deltaTime;
		Rect r = new Rect();
		r.width = patternTiling.x + xx;
		r.height = patternTiling.y + yy;
		r.x = patternOffset.x;
		r.y = patternOffset.y;
		backgroundPatternRawImage.uvRect = r;
	}


	void Start()
	{
		int zoneIndex = GameVars.bingo.zoneIndex_megaBingo;
		backgroundGradientImage.sprite = GameVars.bingo.GetGradientSprite( zoneIndex );
		backgroundPatternRawImage.texture = GameVars.bingo.GetPatternTexture( zoneIndex );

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

		cam.depth = -2;
	}

}
