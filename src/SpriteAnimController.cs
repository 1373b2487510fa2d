using UnityEngine;

/// <summary>
/// Shows one frame of a sprite sequence on a SpriteRenderer, chosen by a 0..1 position.
/// </summary>
public class SpriteAnimController : MonoBehaviour
{
	[SerializeField]
	public SpriteRenderer spriteRenderer;
	[SerializeField]
	public Sprite[] frames;

	public void SetNormalizedFrame(float t)
	{
		if (frames == null || frames.Length == 0)
		{
			return;
		}
		int currentFrame = Mathf.Clamp(Mathf.RoundToInt(t * (frames.Length - 1)), 0, frames.Length - 1);
		if (spriteRenderer != null)
		{
			spriteRenderer.sprite = frames[currentFrame];
		}
	}
}
