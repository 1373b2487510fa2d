/// <summary>
/// A number with its label, such as a rank threshold and the rank's name.
/// </summary>
public class IntAndString
{
	public int intValue;
	public string stringValue;

	public IntAndString(int _intValue, string _stringValue)
	{
		intValue = _intValue;
		stringValue = _stringValue;
	}
}
