/*
 * Static helper around Firebase Auth, Realtime Database and Remote Config, called from the rest of
 * the game. InitAuthListener subscribes to auth state changes. When a new user signs in,
 * OnFinishedAuthentication attaches database listeners for the NewsFeed and AppVersionControl
 * nodes, and SignOut detaches them before signing out. Save games are kept as raw JSON under
 * SaveStates/<user id>, and news items are pushed under NewsFeed. Many public methods check
 * IsLoggedIn first and return early, or return a default, when nobody is signed in. Remote Config
 * is set up lazily by the first GetRemoteConfigValue call.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

using Firebase;
using Firebase.Database;
using Firebase.Auth;
using Firebase.Unity.Editor;
using Firebase.RemoteConfig;

public class FirebaseHelper
{
    public delegate void GetSaveGameJsonResult(string json);

    private static Firebase.Auth.FirebaseAuth currentAuth;
    /// <summary>
    /// The user seen last by AuthStateChanged. It is compared with the live CurrentUser to tell a
    /// sign-in from a sign-out.
    /// </summary>
    private static FirebaseUser currentUser;
    /// <summary>
    /// Remote Config default values, filled by FirebaseHelperDefines.Game_InitRemoteConfig inside
    /// InitRemoteConfig.
    /// </summary>
    private static Dictionary<string, object> remoteConfigResults;
    /// <summary>
    /// Set before the fetch finishes, so values read in the meantime come from the defaults.
    /// </summary>
    private static bool remoteConfigIsSetUp = false;

    /// <summary>
    /// Reads the raw JSON at SaveStates/&lt;user id&gt; once and passes it to the callback. The
    /// callback is not called when no user is signed in, when the root reference is null, or when
    /// the read faults. A missing node gives a null raw value, and that null is passed on.
    /// </summary>
    public static void LoadSaveGameJson(GetSaveGameJsonResult result)
    {
        Debug.Log("Load Save Game Json");
        if (!IsLoggedIn())
            return;
        FirebaseEditorExtensions.SetEditorDatabaseUrl(FirebaseApp.DefaultInstance, "https://game-database.example/");
        DatabaseReference root = FirebaseDatabase.DefaultInstance.RootReference;
        if (root == null)
        {
            return;
        }
        root.Child("SaveStates").Child(GetUserID()).GetValueAsync().ContinueWith(task =>
        {
            if (task.IsFaulted)
            {
                Debug.Log("LOADED CLOUD SAVE ERROR");
            }
            else if (task.IsCompleted)
            {
                DataSnapshot snapshot = task.Result;
                var json = snapshot.GetRawJsonValue();
                Debug.Log("LOADED CLOUD SAVE GAME json");
                result(json);
            }
        });
    }
    /// <summary>
    /// Replaces the whole node at SaveStates/&lt;user id&gt; with the given JSON. The returned task
    /// is not observed, so a failed write is not reported here.
    /// </summary>
    public static void SaveSaveGameJson(string json)
    {
        if (!IsLoggedIn())
            return;

        FirebaseEditorExtensions.SetEditorDatabaseUrl(FirebaseApp.DefaultInstance, "https://game-database.example/");
        DatabaseReference root = FirebaseDatabase.DefaultInstance.RootReference;
        root.Child("SaveStates").Child(GetUserID()).SetRawJsonValueAsync(json);
    }
    /// <summary>
    /// Reloads the local game state when the watched value changes, unless the event carries a
    /// database error.
    /// </summary>
    static void HandleSaveStateChanged(object sender, ValueChangedEventArgs args)
    {
        Debug.Log("HandleSaveStateChanged 1");
        if (args.DatabaseError != null)
        {
            Debug.LogError(args.DatabaseError.Message);
            return;
        }
        GameVars.Load();
        Debug.Log("Loaded SAVEGAME on change");
    }
    /// <summary>
    /// Copies the current user's id and display name into GameVars.bingo. It checks only the auth
    /// instance, so it expects a user to be signed in.
    /// </summary>
    public static void SetUserIDToSaveGameState()
    {
        FirebaseAuth auth = Firebase.Auth.FirebaseAuth.DefaultInstance;
        if (auth != null)
        {
            GameVars.bingo.userID = auth.CurrentUser.UserId;
            GameVars.bingo.userName = auth.CurrentUser.DisplayName;
        }
    }
    /// <summary>
    /// The direct call with null arguments handles a user who is already signed in at startup;
    /// without it, that user would only be handled at the next state change.
    /// </summary>
    public static void InitAuthListener()
    {
        currentAuth = FirebaseAuth.DefaultInstance;
        currentAuth.StateChanged += AuthStateChanged;
        AuthStateChanged(null, null);
    }
    /// <summary>
    /// Example: stored null and live user A gives signedIn true, so it logs the sign-in, stores A
    /// and attaches handlers. Stored A and live null gives signedIn false, so it logs the sign-out
    /// and stores null. A direct switch from A to B counts as a sign-in of B, with no sign-out
    /// logged.
    /// </summary>
    static void AuthStateChanged(object sender, System.EventArgs eventArgs)
    {
        if (currentAuth.CurrentUser != currentUser)
        {
            bool signedIn = currentUser != currentAuth.CurrentUser && currentAuth.CurrentUser != null;
            if (!signedIn && currentUser != null)
            {
                Debug.Log("AuthStateChanged: Signed out " + currentUser.UserId);
            }
            currentUser = currentAuth.CurrentUser;
            if (signedIn)
            {
                Debug.Log("AuthStateChanged: Signed in " + currentUser.UserId);
                OnFinishedAuthentication();
            }
        }
    }
    /// <summary>
    /// This getter and the ones below return null, an empty string or false when nobody is signed
    /// in, without reading CurrentUser.
    /// </summary>
    public static Uri GetUserPhotoUrl()
	{
        if (!IsLoggedIn())
            return null;
        FirebaseAuth auth = Firebase.Auth.FirebaseAuth.DefaultInstance;
        return auth.CurrentUser.PhotoUrl;
    }
    public static string GetUserEmail()
    {
        if (!IsLoggedIn())
            return string.Empty;

        FirebaseAuth auth = Firebase.Auth.FirebaseAuth.DefaultInstance;
        return auth.CurrentUser.Email;
    }
    public static bool GetUserEmailIsVerified()
    {
        if (!IsLoggedIn())
            return false;

        FirebaseAuth auth = Firebase.Auth.FirebaseAuth.DefaultInstance;
        return auth.CurrentUser.IsEmailVerified;
    }
    public static string GetUserID()
    {
        if (!IsLoggedIn())
            return string.Empty;

        FirebaseAuth auth = Firebase.Auth.FirebaseAuth.DefaultInstance;
        return auth.CurrentUser.UserId;
    }
    /// <summary>
    /// When sanitized is set, the display name goes through GameVars.SanitizeString before it is
    /// returned.
    /// </summary>
    public static string GetUserName(bool sanitized = false)
    {
        if (!IsLoggedIn())
            return string.Empty;

        FirebaseAuth auth = Firebase.Auth.FirebaseAuth.DefaultInstance;
        string userName = auth.CurrentUser.DisplayName;
        if (sanitized)
        {
            userName = GameVars.SanitizeString(userName);
        }
        return userName;
    }
    /// <summary>
    /// Signed in means the default auth instance exists and has a current user; email verification
    /// is not part of the test.
    /// </summary>
    public static bool IsLoggedIn()
    {
        FirebaseAuth auth = Firebase.Auth.FirebaseAuth.DefaultInstance;
        if (auth == null)
            return false;

        if (auth.CurrentUser == null)
            return false;

        return true;
    }
    /// <summary>
    /// Runs on each sign-in detected by AuthStateChanged and attaches the news-feed and version
    /// listeners.
    /// </summary>
    public static void OnFinishedAuthentication()
    {
        if (!IsLoggedIn())
            return;

        FirebaseEditorExtensions.SetEditorDatabaseUrl(FirebaseApp.DefaultInstance, "https://game-database.example/");

        AddHandlers();
        Debug.Log("OnFinishedAuthentication " + GameVars.bingo.userID + " " + GameVars.bingo.userName);
    }
    public static void AddHandlers()
    {
        Debug.Log("Adding handlers");

        DatabaseReference newsFeedRef = FirebaseDatabase.DefaultInstance.RootReference.Child("NewsFeed");
        newsFeedRef.ChildAdded += HandleNewsFeedChildAdded;

        DatabaseReference appVersionRef = FirebaseDatabase.DefaultInstance.RootReference.Child("AppVersionControl");
        appVersionRef.ValueChanged += HandleVersionControlChanged;
    }
    /// <summary>
    /// Mirrors AddHandlers: it detaches the same two handlers through newly obtained references to
    /// the same two paths.
    /// </summary>
    public static void RemoveHandlers()
    {
        Debug.Log("Removing handlers");
        DatabaseReference appVersionRef = FirebaseDatabase.DefaultInstance.RootReference.Child("AppVersionControl");
        appVersionRef.ValueChanged -= HandleVersionControlChanged;

        DatabaseReference newsFeedRef = FirebaseDatabase.DefaultInstance.RootReference.Child("NewsFeed");
        newsFeedRef.ChildAdded -= HandleNewsFeedChildAdded;
    }


    /// <summary>
    /// The handlers are detached before auth.SignOut, while the user is still signed in.
    /// </summary>
    public static void SignOut()
    {
        if (!IsLoggedIn())
            return;

        Debug.Log("firebase signing out");
        RemoveHandlers();
        FirebaseAuth auth = Firebase.Auth.FirebaseAuth.DefaultInstance;
        auth.SignOut();
    }
    /// <summary>
    /// Exchanges the current Facebook access token for a Firebase credential and signs in with it.
    /// It does nothing unless the Facebook SDK is initialized and logged in. Outcomes are only
    /// logged; a successful sign-in reaches the game through the auth state listener, when that
    /// listener is installed.
    /// </summary>
    public static void AuthenticateOnFacebookLogin()
    {
        FirebaseAuth auth = Firebase.Auth.FirebaseAuth.DefaultInstance;
        if (Facebook.Unity.FB.IsInitialized && Facebook.Unity.FB.IsLoggedIn)
        {

            string accessToken = Facebook.Unity.AccessToken.CurrentAccessToken.TokenString;
            Credential credential = Firebase.Auth.FacebookAuthProvider.GetCredential(accessToken);

            auth.SignInWithCredentialAsync(credential).ContinueWith(task => {
                if (task.IsCanceled)
                {
                    Debug.Log(" AuthenticateOnFacebookLogin Cancelled");
                    return;
                }
                if (task.IsFaulted)
                {
                    Debug.Log("FirebaseAutoAuth faulted " + task.ToString());
                    return;
                }

                if (task.IsCompleted)
                {
                    Debug.Log("AuthenticateOnFacebookLogin completed " + task.ToString());
                    Firebase.Auth.FirebaseUser newUser = task.Result;
                }
                else
                    Debug.Log("AuthenticateOnFacebookLogin Else " + task.Exception.ToString());
            });
        }
    }
    /// <summary>
    /// Push().Key creates a new unique child key on the client. The item stores that key together
    /// with the sender's id, the text and the display name, and is written at NewsFeed/&lt;key&gt;.
    /// </summary>
    public static void SendNewsFeedItem(string text)
    {
        Debug.Log("SendNewsFeedItem " + text);
        if (!IsLoggedIn())
            return;

        FirebaseEditorExtensions.SetEditorDatabaseUrl(FirebaseApp.DefaultInstance, "https://game-database.example/");

        DatabaseReference newsFeedRef = FirebaseDatabase.DefaultInstance.RootReference.Child("NewsFeed");
        string index = newsFeedRef.Push().Key;
        NewsFeedItem item = new NewsFeedItem(index, GetUserID(), text, GetUserName());
        string fb_json = JsonUtility.ToJson(item);
        newsFeedRef.Child(index).SetRawJsonValueAsync(fb_json);
    }
    /// <summary>
    /// Adds each item delivered by the ChildAdded listener to the local feed. This listener also
    /// delivers every child already present when it is attached.
    /// </summary>
    static void HandleNewsFeedChildAdded(object sender, ChildChangedEventArgs args)
    {
        if (args.DatabaseError != null)
        {
            Debug.LogError(args.DatabaseError.Message);
            return;
        }
        DataSnapshot snapshot = args.Snapshot;

        string json = snapshot.GetRawJsonValue();
        NewsFeedItem item = JsonUtility.FromJson<NewsFeedItem>(json);

        GameVars.bingo.AddNewsFeedItem(item);
    }
    /// <summary>
    /// Parses each child of the NewsFeed snapshot into an item and adds it to the local feed.
    /// </summary>
    static void HandleNewsFeedChanged(object sender, ValueChangedEventArgs args)
    {
        if (args.DatabaseError != null)
        {
            Debug.LogError(args.DatabaseError.Message);
            return;
        }
        DataSnapshot snapshot = args.Snapshot;

        foreach (DataSnapshot cSnapshot in snapshot.Children)
        {
            string json = cSnapshot.GetRawJsonValue();
            Debug.Log("child " + json);
            NewsFeedItem item = JsonUtility.FromJson<NewsFeedItem>(json);

            GameVars.bingo.AddNewsFeedItem(item);
        }

        Debug.Log("News Feed Changed " + snapshot.GetRawJsonValue());
    }
    /// <summary>
    /// The first call runs InitRemoteConfig. Until a fetch has been activated, the returned value
    /// comes from the defaults.
    /// </summary>
    public static ConfigValue GetRemoteConfigValue(string id)
    {
        if (!remoteConfigIsSetUp)
            InitRemoteConfig();

        return FirebaseRemoteConfig.GetValue(id);
    }
    /// <summary>
    /// In non-final SKUs, developer mode and a zero cache expiration make each fetch go to the
    /// server; final SKUs use the library's default expiration. Defaults are registered before the
    /// fetch starts, so lookups always find a value.
    /// </summary>
    public static void InitRemoteConfig()
    {
        var configSettings = new ConfigSettings { };

        if (!SKUHelper.IsFinal())
            configSettings.IsDeveloperMode = true;

        FirebaseRemoteConfig.Settings = configSettings;

        remoteConfigResults = new Dictionary<string, object>();
        FirebaseHelperDefines.Game_InitRemoteConfig(ref remoteConfigResults);
        remoteConfigIsSetUp = true;


        FirebaseRemoteConfig.SetDefaults(remoteConfigResults);
        Task fetchTask;

        if(!SKUHelper.IsFinal())
            fetchTask = FirebaseRemoteConfig.FetchAsync(TimeSpan.Zero);
        else
            fetchTask = FirebaseRemoteConfig.FetchAsync();

        fetchTask.ContinueWith(FetchComplete);
    }
    /// <summary>
    /// Only a successful fetch is activated. After a canceled or faulted fetch the previous or
    /// default values stay in use.
    /// </summary>
    static void FetchComplete(Task fetchTask)
    {
        if (fetchTask.IsCanceled)
        {
            Debug.Log("Remote Config Fetch canceled.");
        }
        else if (fetchTask.IsFaulted)
        {
            Debug.Log("Remote Config Fetch encountered an error.");
        }
        else if (fetchTask.IsCompleted)
        {
            bool activated = FirebaseRemoteConfig.ActivateFetched();
        }
    }

    /// <summary>
    /// Parses the AppVersionControl node and stores a clone of it in GameVars; its child values are
    /// only logged.
    /// </summary>
    static void HandleVersionControlChanged(object sender, ValueChangedEventArgs args)
    {
        Debug.Log("Version Control Changed 1");
        if (args.DatabaseError != null)
        {
            Debug.LogError(args.DatabaseError.Message);
            return;
        }
        DataSnapshot snapshot = args.Snapshot;
        Debug.Log("Version Control Changed 2");
        // A missing node gives a null raw value, which is replaced by "{}" so that parsing always
        // receives a JSON object and produces one with default fields.
        AppVersionControlJson json = JsonUtility.FromJson<AppVersionControlJson>(snapshot.GetRawJsonValue() ?? "{}");
        // An empty or absent version (no AppVersionControl node) leaves the previously stored item unchanged.
        if (!string.IsNullOrEmpty(json.version))
            GameVars.serverAppVersionControlItem = json.Clone();

        Debug.Log("Version Control Changed 3: " + json.ToString());

        foreach (DataSnapshot cSnapshot in snapshot.Children)
        {
            string json1 = cSnapshot.GetRawJsonValue();
            Debug.Log("child " + json1);
        }
        Debug.Log("Version Control Changed " + snapshot.GetRawJsonValue());
    }
}
