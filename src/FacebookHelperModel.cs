/*
 * Serializable data holders for Graph API replies. FacebookHelper fills FBAPI_Gift and
 * FBAPI_HighScore by hand, while FacebookTestButton fills FBAPI_MyInfo and FBAPI_PictureData
 * through JsonUtility, which matches JSON keys to these field names.
 */
using UnityEngine;

[System.Serializable]
public class FBAPI_Gift
{
	public string id;
	public string fromName;
	public string fromID;
	public string objectCreatedTime;
	public string objectTitle;
	public string objectType;
	public string objectID;
	/// <summary>
	/// Produces two lines: the first holds the id and the sender, and the second holds the object
	/// fields, each followed by three spaces. A null field prints as empty text.
	/// </summary>
	public override string ToString ()
	{
		string returnString = id + " : From " + fromName + " / " + fromID;
		returnString += "\n";
		returnString += objectCreatedTime + "   ";
		returnString += objectTitle + "   ";
		returnString += objectType + "   ";
		returnString += objectID + "   ";
		return returnString;
	}
}
[System.Serializable]
public class FBAPI_MyInfo
{
	public string id;
	public string name;
	public string birthday;
	public string email;
	public string gender;
	public string hometown;
}
[System.Serializable]
public class FBAPI_HighScore
{
	public int score;
	public string userName;
	public string userID;
}
[System.Serializable]
public class FBAPI_PictureData
{
	public bool is_silhouette = false;
	public string url;
}
