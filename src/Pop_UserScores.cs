/*
 * Keeps a single, scene-persistent list of friends' Facebook scores and downloads their profile
 * pictures one at a time. Awake keeps the first instance across scene loads and destroys any later
 * duplicate. It then creates the list and, if Facebook reports a login, requests friend scores,
 * while AddScore appends entries. Whenever no request is pending, Update picks the first entry
 * without a picture and sends a Graph API request. LoadImageCB then reads the picture URL and
 * starts LoadImage, which stores the texture and clears isLoading. currentLoadingScore carries the
 * entry between these steps, so only one fetch is in flight at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

public class Pop_UserScore
{
    public int  score;
    public string userName;
    public string userID;
    
    /// <summary>
    /// Cleared by InitForAddingToScene and set by LevelSelectFriendImageHandler once it has created
    /// a marker for this entry.
    /// </summary>
    public bool hasBeenUsedInScene;
    public bool hasLoadedImage;
    public Texture texture;

    public Pop_UserScore()
    {
        hasBeenUsedInScene = false;
        hasLoadedImage = false;
        texture = null;
    }
}

public class Pop_UserScores : MonoBehaviour
{
    public List<Pop_UserScore> scoreList;

    static Pop_UserScores awakeInst = null;

    /// <summary>
    /// Finds an existing instance or creates one. When a new one is made, AddComponent runs Awake
    /// straight away while awakeInst is still null. Awake then claims the slot and marks the object
    /// to survive scene loads, and the assignment here stores the same instance.
    /// </summary>
    public static Pop_UserScores Inst()
    {
       

        if (awakeInst == null)
        {
          

            awakeInst = FindObjectOfType<Pop_UserScores>();

            if (awakeInst == null)
            {
                GameObject go = new GameObject("UserScoresHandler");
                awakeInst = go.AddComponent<Pop_UserScores>();
            }

        }

        return awakeInst;
    }


    bool isLoading;
    Pop_UserScore currentLoadingScore;

    void Awake()
    {
        if (awakeInst == null)
        {
            awakeInst = this;
            GameObject.DontDestroyOnLoad(gameObject);
        }
        else if (awakeInst != this)
        {
            // A duplicate is destroyed and returns before creating its own list, so only the kept
            // instance owns scoreList.
            Destroy(gameObject);
            return;
        }

        


        scoreList = new List<Pop_UserScore>();

        if (FacebookHelper.Inst().IsLoggedIn())
        {
            FacebookHelper.Inst().LoadFriendScores();
        }


        Debug.Log("Awake Called");

        isLoading = false;
    }

    void Start()
    {
        // Posts the player's current xp as their Facebook score.
        FacebookHelper.Inst().PostScore(GameVars.bingo.xp);
    }



        public void InitForAddingToScene()
    {
        foreach(Pop_UserScore us in scoreList)
        {
            us.hasBeenUsedInScene = false;
        }


    }


	void Update()
    {
        // Update sends no new request until the current fetch clears isLoading, which keeps
        // currentLoadingScore pointing at one entry.
        if (isLoading)
            return;


		foreach(Pop_UserScore us in scoreList)
        {
            if(!us.hasLoadedImage)
            {
                currentLoadingScore = us;

                // Requests several profile fields, but only picture.data is used beyond logging.
                string url = "/" + us.userID + "?fields=id,name,picture,birthday,email,gender,hometown";

                FB.API(url, HttpMethod.GET, LoadImageCB);

                isLoading = true;
                
                return;
            }
            
        }

	}

    void LoadImageCB(IResult result)
    {
       

        // myInfo is used only for the debug log lines below.
        FBAPI_MyInfo myInfo = JsonUtility.FromJson<FBAPI_MyInfo>(result.RawResult);


        JSONObject obj = new JSONObject(result.RawResult);

        // A failed request or a profile without a picture leaves this friend without one, and
        // Update goes on with the next.
        if (obj["picture"] == null || obj["picture"]["data"] == null)
        {
            currentLoadingScore.hasLoadedImage = true;
            isLoading = false;
            return;
        }

        // The picture data object is turned back into text and parsed with JsonUtility to read its
        // url.
        string pictureString = obj["picture"]["data"].ToString();

        FBAPI_PictureData pictureData = JsonUtility.FromJson<FBAPI_PictureData>(pictureString);


        Debug.Log("Name: " + myInfo.name);
        Debug.Log("Birthday: " + myInfo.birthday);
        Debug.Log("Email: " + myInfo.email);
        Debug.Log("Gender: " + myInfo.gender);
        Debug.Log("Hometown: " + myInfo.hometown);
        StartCoroutine(LoadImage(pictureData.url));

    }

    IEnumerator LoadImage(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        yield return new WaitForEndOfFrame();
        yield return StartCoroutine(WWWUtils.doLoad(www));
        currentLoadingScore.texture = www.texture;
        currentLoadingScore.hasLoadedImage = true;
        www.Dispose();

        Debug.Log("Has Loaded image for " + currentLoadingScore.userName);

        isLoading = false;
    }

    /// <summary>
    /// New entries start without a picture, so Update queues them for download.
    /// </summary>
    public void AddScore(FBAPI_HighScore hs)
    {
        Pop_UserScore us = new Pop_UserScore();
        us.score = hs.score;
        us.userID = hs.userID;
        us.userName = hs.userName;
        us.hasLoadedImage = false;
        scoreList.Add(us); 
    }
}
