/*
 * Animates one reel of a slot machine: a shuffled strip of fruit items scrolls vertically by a
 * float position, then snaps to a whole item so a result can be read. A controller calls
 * InitFromController once, then StartSpin, and polls HasStopped before reading GetResultFruitIndex
 * or GetResultIndex. Update drives a state machine from a pre-spin delay through spinning and
 * deceleration to stopped. While moving, it advances pos with UpdatePos, lays items out with
 * UpdatePositions and hides items outside the cull range.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class UI_SlotMachineSlot : MonoBehaviour
{
	private enum State
	{
		Waiting,
		PreSpinWaiting,
		Spinning,
		Spinning_Stopping,
		Stopped
	}

	[SerializeField] private AudioPlayerGroup audioGroup;
	[SerializeField] private UI_SlotMachineItem itemPrefab;
	[SerializeField] private float verticalSpacing;
	[SerializeField] public float initialSpinSpeed;
	[SerializeField] public float spinTimeA;
	[SerializeField] public float spinTimeB;
	[SerializeField] public float spinDecelA;
	[SerializeField] public float spinDecelB;
	/// <summary>
	/// Inclusive bounds on each item's integer pos as set in UpdatePositions; items outside them
	/// are deactivated every frame.
	/// </summary>
	[SerializeField] public int cullMin = -2;
	[SerializeField] public int cullMax = 2;
	/// <summary>
	/// Replaced by the total of fruitAmounts in InitFromController; pos wraps within 0 to numItems.
	/// </summary>
	private int numItems = 30;

	private List<UI_SlotMachineItem> items = null;

	State state = State.Waiting;
	float pos = 0;
	float spinSpeed = 0;
	float spinTime;
	float spinDecel;
	float timer;

	AudioPlayer loopAudio;

	public void InitFromController(int slotIndex, List<int> fruitAmounts, Sprite[] fruitSprites)
	{
		items = new List<UI_SlotMachineItem>();

		List<int> typeToFill = new List<int>();
		int type = 0;
		// Expands counts into one entry per item, so amounts [2,1] give [0,0,1]; each entry's
		// value is the fruit type and sprite index.
		foreach(int amt in fruitAmounts)
		{
			for(int i = 0; i < amt; ++i)
				typeToFill.Add(type);
			
			type ++;
		}

		// Seeding with slotIndex+1 gives each reel its own order, and the same order every time
		// for that index.
		TNSeededRandom rnd = new TNSeededRandom(slotIndex+1);
		TNUtils.Shuffle(rnd, typeToFill, 500);

		numItems = typeToFill.Count;

		// We make three sets. One for the y=0 pos, one for pos negative, one for pos positive.
		// This ensures that we always have numItems visible.

		for(int i = 0; i < numItems; ++i)
		{
			var item = Instantiate(itemPrefab);
			item.transform.parent = transform;
			item.transform.localScale = Vector3.one;
			item.InitFromController(i, typeToFill[i], fruitSprites[typeToFill[i]]);
			items.Add(item);
		}

		for(int i = 0; i < numItems; ++i)
		{
			var item = Instantiate(itemPrefab);
			item.transform.parent = transform;
			item.transform.localScale = Vector3.one;
			item.InitFromController(i, typeToFill[i], fruitSprites[typeToFill[i]]);
			items.Add(item);
		}

		for(int i = 0; i < numItems; ++i)
		{
			var item = Instantiate(itemPrefab);
			item.transform.SetParent(transform);
			item.transform.localScale = Vector3.one;
			item.InitFromController(i, typeToFill[i], fruitSprites[typeToFill[i]]);
			items.Add(item);
		}

		pos = 0;
		state = State.Waiting;
		UpdatePositions();
	}

	public void StartSpin(float preDelay)
	{
		state = State.PreSpinWaiting;
		timer = preDelay;
		spinSpeed = initialSpinSpeed;
		spinTime = TNRandom.RandBetweenFloat(spinTimeA, spinTimeB);
		spinDecel = TNRandom.RandBetweenFloat(spinDecelA, spinDecelB);
	}

	void UpdatePos()
	{
		float numPieces = numItems;
		pos += spinSpeed * Time.deltaTime;
		if(pos >= numPieces)
			pos = pos - numPieces;
	}

	void UpdateVisibility()
	{
		int ind = 0;
		foreach(var item in items)
		{
			int p = item.pos;
			if(p < cullMin || p > cullMax)
			{
				item.gameObject.SetActiveCached(false);
			}
			else
			{
				item.gameObject.SetActiveCached(true);
			}
			++ind;
		}
	}

	void UpdatePositions()
	{
		// Items stack upward one spacing apart, starting numItems below the current position. With
		// numItems 10 and pos 3.4, the first item sits at -13.4 spacings with pos -13. Item 13,
		// the second set's index 3, then gets pos 0 at y -0.4 spacings and holds the same fruit as
		// items[3].
		float cursor = -pos * verticalSpacing;
		int posCursor = (int)(-pos);
		cursor -= numItems*verticalSpacing;
		foreach(var item in items)
		{
			Vector3 newPos = new Vector3(0,cursor,0);
			item.transform.localPosition = newPos;
			item.pos = posCursor - numItems;
			cursor += verticalSpacing;
			posCursor++;
		}
	}

	public bool HasStopped()
	{
		return (state == State.Stopped);
	}

	public int GetResultFruitIndex()
	{
		// The first set has the same fruit order as the centred second set, so indexing by the
		// whole position gives the fruit shown at pos 0.
		return items[(int)pos].fruitIndex;
	}

	public int GetResultIndex()
	{
		return (int)pos;
	}

	public void PickRandom()
	{
		// Item transforms are not moved here; UpdatePositions only runs on init and while spinning
		// or stopping.
		pos = TNRandom.RandBetweenInt(0,numItems-1);
	}

	void Update()
	{
		if (state == State.Waiting)
		{
		}
		else if (state == State.PreSpinWaiting)
		{
			timer -= Time.deltaTime;
			// When the delay runs out, timer is zeroed so the Spinning state can reuse it to count
			// up to spinTime.
			if(timer <= 0)
			{
				timer = 0;
				state = State.Spinning;
				audioGroup.Play("StartSpin");
				loopAudio = audioGroup.Play("Spin");
			}
		}
		else if (state == State.Spinning)
		{
			UpdatePos();
			UpdatePositions();
			timer += Time.deltaTime;
			if(timer >= spinTime)
			{
				state = State.Spinning_Stopping;
			}
		}
		else if (state == State.Spinning_Stopping)
		{
			// Speed drops by spinDecel once per frame and is not scaled by frame time.
			spinSpeed -= spinDecel;
			if(spinSpeed <= 0)
			{
				spinSpeed = 0;
				// Snapping to a whole item lets GetResultIndex truncate cleanly. With 10 items,
				// 9.6 rounds to 10, which wraps to 0.
				pos = Mathf.Round(pos);
				if(pos >= numItems)
					pos = 0;
				state = State.Stopped;
				loopAudio.StopLoop();
				audioGroup.Play("StopSpin");
			}
			// Also runs on the frame that stops; with speed 0 it only redraws the snapped layout.
			UpdatePos();
			UpdatePositions();
		}
		else if (state == State.Stopped)
		{
		}
		UpdateVisibility();
	}
}
