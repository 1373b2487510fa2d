/// <summary>
/// One name/value pair of an analytics event.
/// </summary>
public class TNAnalyticsParam
{
	public string name;
	public string value;

	public TNAnalyticsParam(string name, string value)
	{
		this.name = name;
		this.value = value;
	}

	public override string ToString()
	{
		return name + "=" + value;
	}
}
