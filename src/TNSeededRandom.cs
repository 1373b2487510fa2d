/// <summary>
/// A random sequence that repeats for the same seed (card layouts, eggs, slot reels).
/// </summary>
public class TNSeededRandom
{
	readonly System.Random random;

	public TNSeededRandom(int seed)
	{
		random = new System.Random(seed);
	}

	/// <summary>Both bounds inclusive.</summary>
	public int RandBetweenInt(int min, int max)
	{
		return TNRandom.Between(random, min, max);
	}
}
