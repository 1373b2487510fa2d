/// <summary>
/// Shared random numbers. Both bounds are inclusive for ints.
/// </summary>
public static class TNRandom
{
	static readonly System.Random random = new System.Random();

	public static int RandBetweenInt(int min, int max)
	{
		return Between(random, min, max);
	}

	public static float RandBetweenFloat(float min, float max)
	{
		return min + (max - min) * (float)random.NextDouble();
	}

	public static bool RandBool()
	{
		return random.Next(2) == 0;
	}

	public static float RandCircleDegrees()
	{
		return RandBetweenFloat(0f, 360f);
	}

	/// <summary>An int from min to max, both included (the bounds may come in either order).</summary>
	public static int Between(System.Random r, int min, int max)
	{
		if (max < min)
		{
			int t = min;
			min = max;
			max = t;
		}
		return (int)(min + (long)(r.NextDouble() * ((long)max - min + 1)));
	}
}
