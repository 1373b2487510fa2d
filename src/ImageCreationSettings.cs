/// <summary>
/// Size and file format of the share images the export scene writes.
/// </summary>
[System.Serializable]
public class ImageCreationSettings
{
	public enum FileFormat
	{
		JPEG,
		PNG
	}

	public int width = 1200;
	public int height = 630;
	public FileFormat fileFormat = FileFormat.JPEG;
}
