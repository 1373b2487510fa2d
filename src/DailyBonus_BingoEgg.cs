/*
 * One pressable egg of the bonus screen. InitFromController gives it a look from the seeded
 * sequence and the two callbacks. A press reaches the controller only while the egg is closed and
 * not already opening. The controller then calls Open, after which Update counts openTime down,
 * shows the open object and reports through the finished callback. The isOpened and opening flags
 * together block repeat presses.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One egg of the daily ball bonus. Its look comes from the day's seeded sequence; pressing it asks
/// the screen to open it, and when the opening has played it reports back and stays open.
/// </summary>
public class DailyBonus_BingoEgg : MonoBehaviour
{
	[SerializeField]
	public Button button;
	[SerializeField]
	public GameObject closedGO;
	[SerializeField]
	public GameObject openGO;
	[SerializeField]
	public Image eggImage;
	[SerializeField]
	public Sprite[] eggSprites;
	[SerializeField]
	public Image rewardImage;
	[SerializeField]
	public Sprite[] rewardSprites;
	[SerializeField]
	public float openTime = 1f;

	public int index;
	public int eggSpriteIndex;
	public bool isOpened;

	System.Action<DailyBonus_BingoEgg> pressedCallback;
	System.Action<DailyBonus_BingoEgg> finishedOpeningCallback;
	bool buttonAdded;
	bool opening;
	float openTimer;

	public Sprite EggSprite
	{
		// Gives null when there are no egg sprites; otherwise eggSpriteIndex is used without a
		// range check, so it must lie inside the array.
		get { return eggSprites != null && eggSprites.Length > 0 ? eggSprites[eggSpriteIndex] : null; }
	}

	public void InitFromController(TNSeededRandom random, int index, System.Action<DailyBonus_BingoEgg> pressed, System.Action<DailyBonus_BingoEgg> finishedOpening, bool opened)
	{
		this.index = index;
		pressedCallback = pressed;
		finishedOpeningCallback = finishedOpening;
		int numSprites = eggSprites == null ? 0 : eggSprites.Length;
		// Mathf.Max keeps the upper bound at 0 when the array is null or empty; with 4 sprites the
		// bounds are 0 and 3.
		eggSpriteIndex = random.RandBetweenInt(0, Mathf.Max(0, numSprites - 1));
		if (eggImage != null && EggSprite != null)
		{
			eggImage.sprite = EggSprite;
		}
		opening = false;
		SetOpened(opened);

		// buttonAdded stops a second init from registering Pressed twice on the same button.
		if (!buttonAdded && button != null)
		{
			UIHelper.AddButton(button, Pressed);
			buttonAdded = true;
		}
	}

	void Pressed(GameObject go)
	{
		if (isOpened || opening)
		{
			return;
		}
		pressedCallback(this);
	}

	public void SetRewardImage(int rewardIndex)
	{
		// An index at or past the end of rewardSprites leaves the current sprite unchanged.
		if (rewardImage != null && rewardSprites != null && rewardIndex < rewardSprites.Length)
		{
			rewardImage.sprite = rewardSprites[rewardIndex];
		}
	}

	public void Open()
	{
		opening = true;
		openTimer = openTime;
	}

	void Update()
	{
		if (!opening)
		{
			return;
		}
		openTimer -= Time.deltaTime;
		// SetOpened runs before the callback, so the controller already sees isOpened as true.
		if (openTimer <= 0f)
		{
			opening = false;
			SetOpened(true);
			finishedOpeningCallback(this);
		}
	}

	void SetOpened(bool opened)
	{
		isOpened = opened;
		if (closedGO != null)
		{
			closedGO.SetActive(!opened);
		}
		if (openGO != null)
		{
			openGO.SetActive(opened);
		}
	}

	public void PrintSettings()
	{
		Debug.Log("egg " + index + " look " + eggSpriteIndex + " opened " + isOpened);
	}
}
