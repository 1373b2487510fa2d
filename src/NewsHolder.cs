/*
 * Shows one local news sprite, chosen at random when the object starts, and removes the object
 * when the sprite list is empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewsHolder : MonoBehaviour {

	[SerializeField]
	Sprite[] localNewsItemSprites;
	[SerializeField]
	Image newsItemImage;

	// Use this for initialization
	void Start () {

		if (localNewsItemSprites.Length <= 0) {

			Destroy (gameObject);
			return;
		}

		int r = TNRandom.RandBetweenInt (0, localNewsItemSprites.Length - 1);
		newsItemImage.sprite = localNewsItemSprites [r];
	}
}
