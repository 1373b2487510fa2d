/// <summary>
/// A pair of ints (a grid cell, a width and height, or a min and max).
/// </summary>
[System.Serializable]
public class IntVector2
{
	public int x;
	public int y;

	public IntVector2()
	{
	}

	public IntVector2(int x, int y)
	{
		this.x = x;
		this.y = y;
	}

	public override string ToString()
	{
		return "(" + x + ", " + y + ")";
	}
}
