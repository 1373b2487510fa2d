/*
 * Wraps the Facebook Unity SDK in one shared component that is found or created on first use and
 * kept across scene loads. Each request goes out through FB.Init, a login, a Graph API call or a
 * dialog, and its reply arrives later in a private callback. The callback parses the raw JSON and
 * passes the result on: to FirebaseHelper after init or login, to Pop_UserScores for scores, or to
 * a delegate the caller supplied for gifts. The gift delegates are kept in single fields, so a
 * second call made before the first reply arrives replaces the first caller's delegate. Most
 * public methods expect InitFacebook to have run and a user to be logged in, and several of them
 * return silently otherwise.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using System;
using System.Xml.Serialization;

public class FacebookHelper : MonoBehaviour
{
	/// <summary>
	/// Filled by Inst on its first call and returned by every later call.
	/// </summary>
	private static FacebookHelper instance;

	public delegate void GetPendingGiftsDelegate(List<FBAPI_Gift> list);
	/// <summary>
	/// Holds the delegate passed to the latest GetPendingGifts call until GetGiftsCallback replies
	/// through it.
	/// </summary>
	GetPendingGiftsDelegate getPendingGiftsDelegate;

	public delegate void SendGiftCallback(bool success);
	/// <summary>
	/// Set by SendGift and read by GiftCallback once the dialog closes.
	/// </summary>
	SendGiftCallback sendGiftCallback;

	public static string GetAppID()
	{
		return FacebookHelperDefines.appID;
	}

	/// <summary>
	/// Looks in three places in turn: the cached field, then any FacebookHelper already in the
	/// scene, then a new GameObject with the component added. A component created here runs its own
	/// Awake and so also survives scene loads.
	/// </summary>
	public static FacebookHelper Inst()
	{
		if(instance==null)
		{
			instance = GameObject.FindObjectOfType<FacebookHelper>();
			if(instance==null)
			{
				GameObject go = new GameObject("FacebookHelper");
				instance = go.AddComponent<FacebookHelper>();
			}
		}
		return instance;
	}
    
	void Awake()
    {
        // Keeps the helper alive across scene changes, so SDK callbacks that arrive after a scene
        // switch still have an object to call.
        DontDestroyOnLoad(gameObject);
	}

	void Log(string s)
	{
		Debug.Log(s);
	}

	/// <summary>
	/// Sends the score as a query parameter in a POST to the current user's scores. When no user is
	/// logged in, nothing is sent and no callback runs. The reply is only logged.
	/// </summary>
	public void PostScore(int score)
    {
        if (!FB.IsLoggedIn)
        {
            return;
        }

        FB.API("/me/scores?score="+score, HttpMethod.POST, PostScoreCallback );
	}

    void PostScoreCallback(IResult result)
    {
		Debug.Log("PostScoreCallback: " + result.RawResult );
    }

	public bool IsLoggedIn()
	{
		return FB.IsLoggedIn;
	}

	/// <summary>
	/// Login takes two steps. This call asks for read permissions, and the publish permission is
	/// requested from the callback only after the read login succeeds.
	/// </summary>
	public void Login()
	{
		var perms = new List<string>() { "public_profile", "email", "user_friends" };
		FB.LogInWithReadPermissions(perms, LoginReadPermissionsCallback);
    }

	void LoginReadPermissionsCallback( ILoginResult result)
    {
        if (FB.IsLoggedIn)
        {
			Debug.Log("LoginReadPermissionsCallback IsLoggedIn");
			AccessToken tk = AccessToken.CurrentAccessToken;
			Log(tk.UserId);
			foreach( string s in tk.Permissions) {
				Log(s);				
			}
			// Firebase is signed in before the publish request is made, so the Firebase sign-in
			// does not wait on the publish permission.
			FirebaseHelper.AuthenticateOnFacebookLogin();

			var perms = new List<string>() { "publish_actions" };
			// A second login call is made just for the publish permission. Its result only logs
			// the user ID and the permissions it was granted.
			FB.LogInWithPublishPermissions(perms, LoginPublishPermissionsCallback );
        }
        else
        {
			Log("User cancelled login");
        }
    }
	void LoginPublishPermissionsCallback( ILoginResult result)
	{
		if (FB.IsLoggedIn)
		{
			AccessToken tk = AccessToken.CurrentAccessToken;
			Log(tk.UserId);
			foreach( string s in tk.Permissions) {
				Log(s);				
			}
		}
		else
		{
			Log("User cancelled login");
		}
	}

	/// <summary>
	/// The first call initializes the SDK asynchronously, and its work continues in
	/// InitFacebookCallback. Later calls skip init: they mark the app as activated and sign in to
	/// Firebase again, but do not register the auth listener a second time.
	/// </summary>
	public void InitFacebook()
	{
		if( FB.IsInitialized == false ) 
		{
			FB.Init(InitFacebookCallback, OnHideUnity, null);
		}
		else
		{
			FB.ActivateApp();

			FirebaseHelper.AuthenticateOnFacebookLogin();
		}
	}

	void InitFacebookCallback()
	{
		if (FB.IsInitialized)
		{
			FB.ActivateApp();
			// The auth listener is registered only on this first-init path, and it is registered
			// before the Firebase sign-in.
			FirebaseHelper.InitAuthListener();
			FirebaseHelper.AuthenticateOnFacebookLogin();
		}
		else
		{
			Debug.Log("Failed to Initialize the Facebook SDK");
		}
	}

	/// <summary>
	/// The SDK calls this when its own UI covers or uncovers the game. A timeScale of 0 freezes
	/// time-scaled updates until the game is shown again.
	/// </summary>
	void OnHideUnity(bool isGameShown)
	{
		if (!isGameShown)
		{
			// Pause the game - we will need to hide
			Time.timeScale = 0;
		}
		else
		{
			// Resume the game - we're getting focus again 
			Time.timeScale = 1;
		}
	}

	/// <summary>
	/// Compares s with the user ID in the current access token, so a token must already exist.
	/// </summary>
	public bool IsCurrentUserID(string s)
	{
		AccessToken tk = AccessToken.CurrentAccessToken;
		return tk.UserId == s ;
	}



	/// <summary>
	/// Asks for the app's score list. Each entry in the reply is turned into an FBAPI_HighScore and
	/// handed to Pop_UserScores one at a time.
	/// </summary>
	public void LoadFriendScores()
	{
		if (!FB.IsLoggedIn)
		{
			return;
		}
		FB.API("/"+FacebookHelperDefines.appID+"/scores", HttpMethod.GET, GetScoresCallback );
	}
	void GetScoresCallback(IResult result)
	{
		// An error reply has no "data" field and brings no scores.
		JSONObject resultObject = new JSONObject(result.RawResult, -2, false, false);
		if (resultObject.GetField("data") == null)
			return;
		for(int i=0;i<resultObject.GetField("data").Count;i++)
		{
			JSONObject dataObject = resultObject.GetField("data")[i];

			FBAPI_HighScore highScore = new FBAPI_HighScore();
			// A missing score becomes 0, and a missing name or id becomes an empty string.
			dataObject.GetField(out highScore.score, "score", 0);
			
			JSONObject userObject = dataObject.GetField("user");
			userObject.GetField(out highScore.userName, "name", string.Empty );
			userObject.GetField(out highScore.userID, "id", string.Empty );
			
			Pop_UserScores.Inst().AddScore(highScore);
		}
	}

	public void InviteFriends()
	{
		// Opens the SDK's mobile invite dialog using the app link from FacebookHelperDefines and a
		// fixed preview image. The result is only logged.
		FB.Mobile.AppInvite (new System.Uri(FacebookHelperDefines.inviteFriendsAppLink), new System.Uri("http://www.game-studio.example/app_icons/icon_bingo_fb.jpg"), InviteFriendsCB );
	}
	void InviteFriendsCB(IAppInviteResult result)
	{
		Log("InviteFriendsCB " + result.RawResult );
	}
	/// <summary>
	/// The delegate is stored before the checks, so both paths reply through it. When the SDK is
	/// not initialized or no user is logged in, the delegate gets an empty list at once, during
	/// this call. Otherwise it is called later from GetGiftsCallback with the parsed app requests.
	/// </summary>
	public void GetPendingGifts(GetPendingGiftsDelegate _getPendingGiftsDelegate=null)
	{
		getPendingGiftsDelegate = _getPendingGiftsDelegate;

		if(FB.IsInitialized==false || FB.IsLoggedIn==false)
		{
			Debug.Log("GetPendingGifts not logged in");
			if(getPendingGiftsDelegate!=null)
			{
				getPendingGiftsDelegate(new List<FBAPI_Gift>());
			}
			return;
		}

		string statement = "/me/apprequests?fields=id,from,object,action_type";
		FB.API(statement, HttpMethod.GET, GetGiftsCallback);
	}
	/// <summary>
	/// Deletes a request by its id, asking for the delete through a method=delete query parameter
	/// on a GET call. The reply is only logged.
	/// </summary>
	public void DeleteGift(FBAPI_Gift gift)
	{
		string statement = "/" + gift.id + "?method=delete";
		FB.API(statement, HttpMethod.GET, DeleteGiftCallback );
	}

	void DeleteGiftCallback(IGraphResult result)
	{
		Debug.Log("DeleteGiftCallback " + result.RawResult );
	}
	void GetGiftsCallback(IGraphResult result)
	{
		JSONObject resultObject = new JSONObject(result.RawResult, -2, false, false);
		// An error reply has no "data" field: the caller still gets its one reply, an empty list.
		if (resultObject.GetField("data") == null)
		{
			if(getPendingGiftsDelegate!=null) getPendingGiftsDelegate(new List<FBAPI_Gift>());
			return;
		}
		// The number of entries is read once, and the list is sized only by it.
		int count = resultObject.GetField("data").Count;
		List<FBAPI_Gift> giftList = new List<FBAPI_Gift>();
		for(int i=0;i<count;i++)
		{
			JSONObject dataObject = resultObject.GetField("data")[i];

			// "from" is optional too (a request sent by the app has no sender), so the sender fields
			// stay at their defaults when it is absent.
			JSONObject fromObject = dataObject.GetField("from");
			JSONObject objectObject = dataObject.GetField("object");

			FBAPI_Gift gift = new FBAPI_Gift();

			dataObject.GetField(out gift.id, "id", string.Empty );
			if(fromObject!=null)
			{
				fromObject.GetField(out gift.fromID, "id", string.Empty );
				fromObject.GetField(out gift.fromName, "name", string.Empty );
			}

			// In the same way, the object's four fields stay unset when an entry has no "object",
			// as in a request sent without an attached item.
			if(objectObject!=null)
			{
				objectObject.GetField(out gift.objectCreatedTime, "created_time", string.Empty);
				objectObject.GetField(out gift.objectID, "id", string.Empty);
				objectObject.GetField(out gift.objectTitle, "title", string.Empty);
				objectObject.GetField(out gift.objectType, "type", string.Empty);
			}


			giftList.Add(gift);
		}

		// A caller that passed no delegate gets no result at all.
		if(getPendingGiftsDelegate!=null) getPendingGiftsDelegate(giftList);
	}
	/// <summary>
	/// Returns 0 on every path, so the number of gifts reaches the caller only as the length of the
	/// list given to the delegate. Unlike GetPendingGifts, this method never calls the delegate
	/// when the SDK is not initialized or no user is logged in.
	/// </summary>
	public int GetNumPendingGifts(GetPendingGiftsDelegate _getPendingGiftsDelegate=null)
	{
		if(FB.IsLoggedIn==false)		
			return 0;

		if(FB.IsInitialized==false)
			return 0;

		GetPendingGifts(_getPendingGiftsDelegate);
			
		return 0;
	}

	/// <summary>
	/// Opens the app-request dialog with the SEND action and the gift object ID from
	/// FacebookHelperDefines. The outcome reaches _cb through GiftCallback.
	/// </summary>
	public void SendGift(SendGiftCallback _cb=null)
	{
		sendGiftCallback = _cb;

		FB.AppRequest("Send A Gift",OGActionType.SEND,FacebookHelperDefines.giftID,null,null,"MyTitle",GiftCallback);
	}
	void GiftCallback(IAppRequestResult result)
	{
		JSONObject resultObject = new JSONObject(result.RawResult, -2, false, false);

		bool cancelled = false;
		string request = string.Empty;

		resultObject.GetField (out cancelled, "cancelled", false);
		resultObject.GetField (out request, "request", string.Empty);


		// The send counts as a success only when it was not cancelled and the reply holds a
		// request id. For example, {"cancelled":true} gives false, an empty reply gives false
		// because request stays empty, and a reply with a non-empty "request" gives true.
		bool success = true;

		if (cancelled) {
			success = false;	
		}
		if (request == null || request == string.Empty) {
			success = false;	
		}

		if (sendGiftCallback != null) {
			sendGiftCallback (success);		
		}
	}

	public void FeedShare_UnlockedImage( int zoneIndex, int imageIndex )
	{
		string domainPath = "https://bingo-world-app.example/";

		string linkSharePath = "LinkShares";
		string pictureLinkSharePath = domainPath + linkSharePath;

		// The page name is built from both indices. For example, zone 2 and image 5 give a path
		// ending in LinkShares/PictureLinkShare2_5.html, and the analytics label below becomes
		// "2_5".
		string imageLink = pictureLinkSharePath + "/PictureLinkShare" + zoneIndex + "_" + imageIndex + ".html";
		Debug.Log("FeedShare_UnlockedImage: " + imageLink );

		string label = zoneIndex + "_" + imageIndex;
		TNAnalytics.LogEvent("Facebook", "ShareImage", label );
		// Every field of the share is empty except the link, so the shared post shows only the
		// page built above.
		FB.FeedShare( "", new Uri(imageLink), "", "", "", null, "", FeedShare_UnlockedImageCallback);
	}
	void FeedShare_UnlockedImageCallback(IShareResult result)
	{
		Debug.Log(result.RawResult);
	}
	/// <summary>
	/// Runs the same parsing steps as GetGiftsCallback over a fixed sample reply held in a string.
	/// It does not check whether "data" or "from" is present, and the list it builds stays local,
	/// with no delegate called.
	/// </summary>
	public void Test()
	{
		string jsonString = "{\"data\":[{\"id\":\"188025508379125_10155052486112604\",\"from\":{\"name\":\"Sam Sample\",\"id\":\"10155098205912359\"},\"object\":{\"created_time\":\"2017-04-06T07:51:36+0000\",\"title\":\"Gift Box\",\"type\":\"product\",\"data\":{\"is_product_shareable\":true},\"id\":\"1261820763871537\"},\"action_type\":\"send\"},{\"id\":\"1020640384703876_10155052486112604\",\"from\":{\"name\":\"Alex Example\",\"id\":\"10155132097462232\"},\"object\":{\"created_time\":\"2017-04-06T07:51:36+0000\",\"title\":\"Gift Box\",\"type\":\"product\",\"data\":{\"is_product_shareable\":true},\"id\":\"1261820763871537\"},\"action_type\":\"send\"},{\"id\":\"401429243574670_10155052486112604\",\"from\":{\"name\":\"Test Player\",\"id\":\"10154638092611633\"},\"object\":{\"created_time\":\"2017-04-06T07:51:36+0000\",\"title\":\"Gift Box\",\"type\":\"product\",\"data\":{\"is_product_shareable\":true},\"id\":\"1261820763871537\"},\"action_type\":\"send\"},{\"id\":\"1856887467670075_10155052486112604\",\"from\":{\"name\":\"Test Player\",\"id\":\"10154638092611633\"},\"object\":{\"created_time\":\"2017-04-06T07:51:36+0000\",\"title\":\"Gift Box\",\"type\":\"product\",\"data\":{\"is_product_shareable\":true},\"id\":\"1261820763871537\"},\"action_type\":\"send\"},{\"id\":\"2219033171655729_10155052486112604\",\"from\":{\"name\":\"Test Player\",\"id\":\"10154638092611633\"},\"object\":{\"created_time\":\"2017-04-06T07:51:36+0000\",\"title\":\"Gift Box\",\"type\":\"product\",\"data\":{\"is_product_shareable\":true},\"id\":\"1261820763871537\"},\"action_type\":\"send\"},{\"id\":\"1930632753818663_10155052486112604\",\"from\":{\"name\":\"Test Player\",\"id\":\"10154638092611633\"},\"object\":{\"created_time\":\"2017-04-06T07:51:36+0000\",\"title\":\"Gift Box\",\"type\":\"product\",\"data\":{\"is_product_shareable\":true},\"id\":\"1261820763871537\"},\"action_type\":\"send\"},{\"id\":\"458052671193290_10155052486112604\",\"from\":{\"name\":\"Test Player\",\"id\":\"10154638092611633\"},\"object\":{\"created_time\":\"2017-04-06T07:51:36+0000\",\"title\":\"Gift Box\",\"type\":\"product\",\"data\":{\"is_product_shareable\":true},\"id\":\"1261820763871537\"},\"action_type\":\"send\"},{\"id\":\"275527996231284_10155052486112604\",\"from\":{\"name\":\"Test Player\",\"id\":\"10154638092611633\"},\"object\":{\"created_time\":\"2017-04-05T13:23:35+0000\",\"title\":\"https://external.flhr3-2.fna.fbcdn.net/safe_image.php?d=AQBKG8iOHh8xqYh-&w=600&h=314&url=http%3A%2F%2Fwww.game-studio.example%2Fapp_icons%2Ficon_bingo_fb.jpg&cfs=1&upscale=1&_nc_hash=AQBd1T5yvpiVdclr\",\"type\":\"website\",\"id\":\"1297398053629882\"},\"action_type\":\"invite\"},{\"id\":\"407769759584492_10155052486112604\",\"from\":{\"name\":\"Test Player\",\"id\":\"10154638092611633\"}},{\"id\":\"1872413766339533_10155052486112604\",\"from\":{\"name\":\"Test Player\",\"id\":\"10154638092611633\"},\"object\":{\"created_time\":\"2017-03-28T15:25:34+0000\",\"title\":\"https://external.flhr3-1.fna.fbcdn.net/safe_image.php?d=AQCrmTasHEaFVTez&w=600&h=314&url=http%3A%2F%2Fi.imgur.com%2FzkYlB.jpg&cfs=1&upscale=1&_nc_hash=AQB_ZifrgswENPCX\",\"type\":\"website\",\"id\":\"287952408284193\"},\"action_type\":\"invite\"}],\"paging\":{\"cursors\":{\"before\":\"MTg4MDI1NTA4Mzc5MTI1OjYwMzM2NzYwMwZDZD\",\"after\":\"MTg3MjQxMzc2NjMzOTUzMzo2MDMzNjc2MDMZD\"}}}";


		JSONObject resultObject = new JSONObject(jsonString, -2, false, false);
		int count = resultObject.GetField("data").Count;
		List<FBAPI_Gift> giftList = new List<FBAPI_Gift>();
		for(int i=0;i<count;i++)
		{
			JSONObject dataObject = resultObject.GetField("data")[i];

			JSONObject fromObject = dataObject.GetField("from");
			JSONObject objectObject = dataObject.GetField("object");

			FBAPI_Gift gift = new FBAPI_Gift();

			dataObject.GetField(out gift.id, "id", string.Empty );
			fromObject.GetField(out gift.fromID, "id", string.Empty );
			fromObject.GetField(out gift.fromName, "name", string.Empty );

			// In this copy of the parsing, only "object" is checked for null.
			if(objectObject!=null)
			{
				objectObject.GetField(out gift.objectCreatedTime, "created_time", string.Empty);
				objectObject.GetField(out gift.objectID, "id", string.Empty);
				objectObject.GetField(out gift.objectTitle, "title", string.Empty);
				objectObject.GetField(out gift.objectType, "type", string.Empty);
			}


			giftList.Add(gift);
		}

	}
}
