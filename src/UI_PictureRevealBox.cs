/*
 * Builds a grid of cover tiles over a picture, loads the picture's texture, and sets which tiles
 * start uncovered. SetupPic rebuilds the grid for a given tile count, and SetImage loads the
 * texture. GetItemsOrder returns the tiles in a shuffled order that depends only on the zone and
 * the picture index, so SetInitialReveals and any caller walking that order agree on which tiles
 * come first. SetImage, SetupPic and the shuffle seed all share pictureIndex.
 */
using UnityEngine;
using System.Collections.Generic;
using AdvancedInspector;
using TMPro;
using UnityEngine.UI;

public class UI_PictureRevealBox : MonoBehaviour
{
	[SerializeField, Group("Links")]
	private RawImage pictureImage;

	[SerializeField, Group("Links")]
	private GridLayoutGroup itemHolderGridLayout;

	[SerializeField, Group("Grid")]
	private int maxPixelW;

	[SerializeField, Group("Grid")]
	private int maxPixelH;

	[SerializeField, Group("Links")]
	private UI_PictureRevealItem itemPrefab;

	[SerializeField, Group("Settings")]
	public float perImageTime;

	[SerializeField, Group("Settings")]
	public float revealSpeed;

	[SerializeField, Group("Settings")]
	public AnimationCurve scaleCurve;

	/// <summary>
	/// Tiles in creation order, row by row. This is null until SetupPic runs, and until then
	/// GetItemsOrder returns an empty list.
	/// </summary>
	private List<UI_PictureRevealItem> items;
	private int pictureIndex;

	/// <summary>
	/// Returns the first configured size whose width times height equals the tile count; for
	/// example, 12 matches (3,4) or (4,3), whichever is listed first. (0,0) marks that nothing
	/// matched.
	/// </summary>
	private IntVector2 GetDimensionsFromSize(int size)
	{
		foreach (var v in GlobalDatabase.GetAsset().possiblePictureRevealSizes)
		{
			int val = v.x * v.y;
			if (val == size)
			{
				return v;
			}
		}

		return new IntVector2(0, 0);
	}

	public void SetInitialReveals(int numRevealed)
	{
		List<UI_PictureRevealItem> itemsOrder = GetItemsOrder();
		for (int i = 0; i < itemsOrder.Count; i++)
		{
			var item = itemsOrder[i];
			// Revealed tiles form a prefix of the shuffled order: with numRevealed 3, the first
			// three tiles in the order shrink to zero scale and all the others stay at full size.
			item.SetRevealed(i < numRevealed);
		}
	}

	public void SetImage(int _pictureIndex)
	{
		pictureIndex = _pictureIndex;
		string fileName = "Bingo_images/" + GlobalDatabase.GetAsset().levelInfo[GameVars.bingo.zoneIndex].fileNames[pictureIndex];
		ImageLoader.Inst().LoadJpeg(fileName, delegate (Texture2D t) { pictureImage.texture = t; });
	}

	public void SetupPic(int _pictureIndex, int amtNeeded)
	{
		pictureIndex = _pictureIndex;
		IntVector2 dim = GetDimensionsFromSize(amtNeeded);

		if (dim.x == 0)
		{
			Debug.LogError("Incorrect dimensions " + amtNeeded);
		}

		UI_PictureRevealItem[] items = itemHolderGridLayout.gameObject.GetComponentsInChildren<UI_PictureRevealItem>();
		foreach (var item in items)
		{
			Destroy(item.gameObject);
		}

		this.items = new List<UI_PictureRevealItem>();

		int numCellW = dim.x;
		int numCellH = dim.y;

		// A fixed column count makes the layout wrap after numCellW tiles, so the width times
		// height tiles added below fill numCellH rows.
		itemHolderGridLayout.constraintCount = numCellW;
		itemHolderGridLayout.constraint = GridLayoutGroup.Constraint.FixedColumnCount;

		// Each cell gets an equal share of the maximum area; for example, maxPixelW 600 over 4
		// columns gives 150 pixels per cell.
		float perCellW = (float)maxPixelW / (float)numCellW;
		float perCellH = (float)maxPixelH / (float)numCellH;

		itemHolderGridLayout.cellSize = new Vector2(perCellW, perCellH);
		for (int row = 0; row < numCellH; row++)
		{
			for (int col = 0; col < numCellW; col++)
			{
				var item = Instantiate(itemPrefab);
				item.transform.parent = itemHolderGridLayout.gameObject.transform;
				// The scale is set to one after parenting, so each new tile starts fully covering
				// its cell.
				item.transform.localScale = Vector3.one;
				this.items.Add(item);
			}
		}
	}

	public List<UI_PictureRevealItem> GetItemsOrder()
	{
		var oldList = new List<UI_PictureRevealItem>();
		if (items == null)
		{
			return oldList;
		}

		int i;
		for (i = 0; i < items.Count; i++)
		{
			oldList.Add(items[i]);
		}

		// Seed example: zone 2 and picture 5 give 2*999+5 = 2003, so the same zone and picture
		// always produce the same shuffle.
		int seed = GameVars.bingo.zoneIndex * 999 + pictureIndex;
		TNSeededRandom seededRand = new TNSeededRandom(seed);
		TNUtils.Shuffle(seededRand, oldList, 1000);
		return oldList;
	}
}
