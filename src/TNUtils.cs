using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Small helpers: value mapping, shuffles, swaps, a counting-up incrementer, time strings, sprite
/// lookup, and extension methods on GameObject, RectTransform, List and Animation.
/// </summary>
public static class TNUtils
{
	public enum TimeStringFormat
	{
		HoursMinutesSeconds
	}

	/// <summary>Maps value from inMin..inMax onto outMin..outMax (not clamped).</summary>
	public static float ScaleTo(float outMin, float outMax, float inMin, float inMax, float value)
	{
		if (inMax == inMin)
		{
			return outMin;
		}
		return outMin + (outMax - outMin) * (value - inMin) / (inMax - inMin);
	}

	/// <summary>Like ScaleTo, with value first clamped into the input range.</summary>
	public static float ScaleToPreLimit(float outMin, float outMax, float inMin, float inMax, float value)
	{
		float lo = Mathf.Min(inMin, inMax);
		float hi = Mathf.Max(inMin, inMax);
		value = Mathf.Clamp(value, lo, hi);
		return ScaleTo(outMin, outMax, inMin, inMax, value);
	}

	/// <summary>Shuffles by swapping random pairs, swaps times.</summary>
	public static void Shuffle<T>(this List<T> list, int swaps)
	{
		for (int i = 0; i < swaps && list.Count > 1; i++)
		{
			Swap(list, TNRandom.RandBetweenInt(0, list.Count - 1), TNRandom.RandBetweenInt(0, list.Count - 1));
		}
	}

	/// <summary>Shuffles with a seeded sequence, so the same seed gives the same order.</summary>
	public static void Shuffle<T>(TNSeededRandom random, List<T> list, int swaps)
	{
		for (int i = 0; i < swaps && list.Count > 1; i++)
		{
			Swap(list, random.RandBetweenInt(0, list.Count - 1), random.RandBetweenInt(0, list.Count - 1));
		}
	}

	static void Swap<T>(List<T> list, int a, int b)
	{
		T t = list[a];
		list[a] = list[b];
		list[b] = t;
	}

	public static void SwapFloat(ref float a, ref float b)
	{
		float t = a;
		a = b;
		b = t;
	}

	/// <summary>Makes a the smaller of the two.</summary>
	public static void SwapFloatIfOutOfOrder(ref float a, ref float b)
	{
		if (a > b)
		{
			SwapFloat(ref a, ref b);
		}
	}

	/// <summary>
	/// Moves current a step towards target (a tenth of the gap, at least 1). Returns true if it
	/// changed.
	/// </summary>
	public static bool UpdateIntIncrementer(ref int current, int target)
	{
		if (current == target)
		{
			return false;
		}
		int step = Mathf.Max(1, Mathf.Abs(target - current) / 10);
		current = current < target ? Mathf.Min(current + step, target) : Mathf.Max(current - step, target);
		return true;
	}

	public static string FloatToTimeString(float seconds, TimeStringFormat format)
	{
		int total = Mathf.Max(0, Mathf.FloorToInt(seconds));
		int h = total / 3600;
		int m = (total / 60) % 60;
		int s = total % 60;
		return h.ToString() + ":" + m.ToString("00") + ":" + s.ToString("00");
	}

	/// <summary>The sprite folder/name from the game's resources (art here is a placeholder).</summary>
	public static Sprite FindSprite(string folder, string spriteName)
	{
		if (string.IsNullOrEmpty(spriteName))
		{
			return null;
		}
		string path = string.IsNullOrEmpty(folder) ? spriteName : folder.TrimEnd('/') + "/" + spriteName;
		return Resources.Load<Sprite>(path);
	}

	/// <summary>SetActive only when the state changes.</summary>
	public static void SetActiveCached(this GameObject go, bool active)
	{
		if (go.activeSelf != active)
		{
			go.SetActive(active);
		}
	}

	public static void SetWidth(this RectTransform rt, float width)
	{
		rt.sizeDelta = new Vector2(width, rt.sizeDelta.y);
	}

	public static void SetHeight(this RectTransform rt, float height)
	{
		rt.sizeDelta = new Vector2(rt.sizeDelta.x, height);
	}

	/// <summary>The index-th state of the animation (in clip order), or null.</summary>
	public static AnimationState GetAnimStateByIndex(this Animation anim, int index)
	{
		int i = 0;
		foreach (AnimationState state in anim)
		{
			if (i == index)
			{
				return state;
			}
			i++;
		}
		return null;
	}
}
