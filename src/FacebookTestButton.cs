/*
 * A debug component for Graph API calls. GetUser requests the user's friends and logs the raw
 * reply. Callback_1 reads a profile reply and loads its picture into rawImage.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FacebookTestButton : MonoBehaviour
{
#pragma warning disable 649
	[SerializeField] Button button;
	[SerializeField] RawImage rawImage;
#pragma warning restore 649

	void Start ()
	{
	}

	void Log(string s)
	{
		Debug.Log(s);
	}

	void ButtonPressed(GameObject go)
	{
		GetUser();
	}
	
	void GetUser()
	{
		Facebook.Unity.FB.API("/me/friends", Facebook.Unity.HttpMethod.GET, Callback);
	}
	
	void Callback(Facebook.Unity.IResult result)
	{
		Log (result.RawResult);
	}
	void Callback_1(Facebook.Unity.IResult result)
	{
		// The top-level fields are mapped by JsonUtility, but the nested picture data is first
		// pulled out with JSONObject, because those fields sit two levels deep.
		FBAPI_MyInfo myinfo = JsonUtility.FromJson<FBAPI_MyInfo>(result.RawResult);
		JSONObject resultObject = new JSONObject(result.RawResult, -2, false, false);
		// Turned back into a string so that JsonUtility can map it onto FBAPI_PictureData. This
		// needs both "picture" and "data" to be present.
		string dataString = resultObject["picture"]["data"].ToString();
		FBAPI_PictureData pictureData = JsonUtility.FromJson<FBAPI_PictureData>(dataString);


		Log("Name: " + myinfo.name);
		Log("Birthday: " + myinfo.birthday);
		Log("Email: " + myinfo.email);
		Log("Gender: " + myinfo.gender);
		Log("Hometown: " + myinfo.hometown);

		StartCoroutine( LoadImage( pictureData.url));
	}   
	/// <summary>
	/// Waits for the download, then for the end of a frame, then for WWWUtils.doLoad, and only then
	/// reads the texture.
	/// </summary>
	IEnumerator LoadImage(string url)
	{
		WWW www = WWWUtils.getCachedWWW(url, "FacebookProfileImage");

		yield return www;
		yield return new WaitForEndOfFrame();

		yield return StartCoroutine( WWWUtils.doLoad(www) );
		
		rawImage.texture = www.texture;
	}
}
