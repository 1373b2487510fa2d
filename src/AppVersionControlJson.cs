/// <summary>
/// Pairs a text with a version string, which Clone copies field by field and ToString joins with
/// one space.
/// </summary>
public class AppVersionControlJson
{
	public string text;
	public string version;


	public AppVersionControlJson Clone()
	{
		AppVersionControlJson cloned = new AppVersionControlJson();
		cloned.text = this.text;
		cloned.version = this.version;

		return cloned;
	}

	public override string ToString ()
	{
		return text+" "+version;
	}
}
