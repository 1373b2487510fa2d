/*
 * Shows a leaderboard of the highest XP scores read from the Firebase node highscores_xp.
 * InitScreen checks a static last-read time and either queries the database again or redraws from
 * the static scores list kept from an earlier read. Both paths end in ShowScores, which rebuilds
 * the rows. The query runs asynchronously and calls ShowScores from its main-thread callback, so
 * rows appear only after the data arrives.
 */
using System;
using UnityEngine;
using Firebase.Database;
using Firebase;
using Firebase.Extensions;
using System.Collections.Generic;
using TMPro;
using Firebase.Unity.Editor;

public class Pop_XPHighScoreTable : UI_Screen_Base
{
	/// <summary>
	/// Caps how many entries the query returns, and is also shown in the title.
	/// </summary>
	const int maxLimit = 100;
	const int minutesBetweenRefresh = 60;

	/// <summary>
	/// Last database read time in DateTime.ToBinary form. It is static, so it survives closing and
	/// reopening the screen, and 0 means no read yet.
	/// </summary>
	static long lastReadDateTime;


	[SerializeField] TextMeshProUGUI titleText;
	[SerializeField] TextMeshProUGUI timeUntilRefresh;

	[SerializeField] Pop_HighScoreItem itemPrefab;
	[SerializeField] Pop_HighScoreItem yourScoreItem;

	[SerializeField] GameObject itemHolderGO;
	[SerializeField] public UnityEngine.UI.GridLayoutGroup gridLayout;
	[SerializeField] public UnityEngine.UI.ScrollRect scrollRect;

	List<Pop_HighScoreItem> scoreDisplayItems;

	static HighScoreItem yourHighScore;
	/// <summary>
	/// Static cache of the last query result, which ShowScores reuses while the refresh window is
	/// still open.
	/// </summary>
	static List<HighScoreItem> scores;
	

	/// <summary>
	/// Maps the unset value 0 to DateTime.MinValue, so the first opening always sees a gap far
	/// longer than the refresh interval.
	/// </summary>
	DateTime GetLastReadDateTime()
	{
		if ( lastReadDateTime == 0 )
		{
			lastReadDateTime = DateTime.MinValue.ToBinary();
		}

		DateTime dt = DateTime.FromBinary( lastReadDateTime );

		Debug.Log( "dt " + dt.ToString() );
		return dt;
	}
	void SetLastReadDateTimeNow()
	{
		lastReadDateTime = DateTime.Now.ToBinary();
	}

	public override void InitScreen()
	{
		base.InitScreenBase();

		titleText.text = "Top "+maxLimit+" XP Ratings";

		yourScoreItem.gameObject.SetActive( false );
		AutoPlayer.ScreenHasLoaded( this );
		TNAnalytics.LogScreen( name );

		DateTime dtNow = DateTime.Now;

		// Queries again only after at least 60 minutes. With a read at 10:00, opening at 10:59
		// redraws the cached list and opening at 11:00 queries.
		if ((dtNow - GetLastReadDateTime()).TotalMinutes>=minutesBetweenRefresh)
		{
			scores = new List<HighScoreItem>();
			yourHighScore = new HighScoreItem();
			ReadScoresFromDatabase();
			// The time is stamped when the query starts, not when it completes.
			SetLastReadDateTimeNow();
			Debug.Log( "reading new scores" );
		}
		else
		{
			Debug.Log("no new scores read");
			ShowScores();
		}


		// After a fresh read this shows the current time plus 60 minutes, because the stamp was
		// just set.
		DateTime dt = GetLastReadDateTime().AddMinutes( minutesBetweenRefresh );
		timeUntilRefresh.text = "Next Database Refresh at "+dt.ToShortTimeString();
	}


	void ShowScores()
	{
		Pop_HighScoreItem[] children = itemHolderGO.GetComponentsInChildren<Pop_HighScoreItem>();
		foreach ( Pop_HighScoreItem go in children )
		{
			Destroy( go.gameObject );
		}

		scoreDisplayItems = new List<Pop_HighScoreItem>();

		int numScores = scores.Count;


		int i = 1;
		// The query yields entries in ascending score order, so walking from the end gives rank 1
		// to the highest. Scores 10, 50, 90 show as 90 rank 1, 50 rank 2, 10 rank 3.
		for ( int a = numScores - 1; a >= 0; a-- )
		{
			Pop_HighScoreItem go = Instantiate( itemPrefab );
			scoreDisplayItems.Add( go );
			go.transform.SetParent( itemHolderGO.transform );
			go.transform.localScale = new Vector3( 1, 1, 1 );

			HighScoreItem hsi = scores[a];
			hsi.SetRank( i );
			go.nameText.text = GameVars.SanitizeString( hsi.name );
			go.scoreText.text = hsi.score.ToString();
			go.positionText.text = i.ToString();

			i++;
		}


		// Your own row shows the local XP value, not a database entry, and leaves the position
		// blank.
		if ( FirebaseHelper.IsLoggedIn() )
		{
			yourScoreItem.gameObject.SetActive( true );
			yourScoreItem.nameText.text = FirebaseHelper.GetUserName( true );
			yourScoreItem.scoreText.text = GameVars.bingo.xp.ToString();
			yourScoreItem.positionText.text = string.Empty;
		}

		// Sizes the grid for one row per score. Cell height 80 and spacing 10 with 100 scores give
		// 9000; scroll position 1 is the top.
		int rowHeight = (int)gridLayout.cellSize.y + (int)gridLayout.spacing.y;
		RectTransform rt = gridLayout.GetComponent<RectTransform>();
		rt.SetHeight( rowHeight * numScores );
		scrollRect.verticalNormalizedPosition = 1;
	}

	void Update()
	{
		
	}


	/// <summary>
	/// Reads every entry under highscores_xp, with no ordering or limit, and appends each one to
	/// the static scores list without redrawing.
	/// </summary>
	void CleanHighscoreDatabase()
	{
		FirebaseDatabase.DefaultInstance
		   .GetReference( "highscores_xp" ).GetValueAsync()
		   .ContinueWith( task =>
		   {
			   if ( task.IsFaulted )
			   {
				Debug.Log( "ERROR" );
			   }
			   else if ( task.IsCompleted )
			   {
				   DataSnapshot snapshot = task.Result;


				   foreach ( DataSnapshot ds in snapshot.Children )
				   {
					   string jsonString = ds.GetRawJsonValue();
					   HighScoreItem hsi = JsonUtility.FromJson<HighScoreItem>( jsonString );
					   scores.Add( hsi );
					   Debug.Log("Reading "+hsi.name);
				   }
				   
			   }
		   } );
	}

	/// <summary>
	/// Writes 20 random entries, each under its own user ID, only when logged in; the writes are
	/// started without waiting for them.
	/// </summary>
	void CreateHighscoreDatabase()
	{
		if ( !FirebaseHelper.IsLoggedIn() )
			return;

		List<HighScoreItem> scoreItems = new List<HighScoreItem>();

		for ( int i = 0; i < 20; i++ )
		{
			scoreItems.Add( HighScoreItem.Random() );
		}


		FirebaseApp.DefaultInstance.SetEditorDatabaseUrl( "https://highscores-demo.example/" );
		DatabaseReference dbr = FirebaseDatabase.DefaultInstance.RootReference;
		if ( dbr == null )
		{
			Debug.LogError( "CreateHighscoreDatabase no db reference" );
			return;
		}
		foreach ( HighScoreItem hsi in scoreItems )
		{
			string jsonScoreItem = JsonUtility.ToJson( hsi );

			FirebaseDatabase.DefaultInstance.RootReference.Child( "highscores_xp" ).Child( hsi.GetUserID() ).SetRawJsonValueAsync( jsonScoreItem );
		}
	}

	void ReadScoresFromDatabase()
	{
		FirebaseApp.DefaultInstance.SetEditorDatabaseUrl( "https://highscores-demo.example/" );

		scores = new List<HighScoreItem>();

		FirebaseDatabase.DefaultInstance
			.GetReference( "highscores_xp" ).OrderByChild( "score" ).LimitToLast( maxLimit ).GetValueAsync()
			.ContinueWithOnMainThread( task =>
				{
					if ( task.IsFaulted )
				{
						Debug.Log( "ERROR" );
				}
					else if ( task.IsCompleted )
				{
						Debug.Log( "ReadScoresFromDatabase 1" );
						DataSnapshot snapshot = task.Result;

					foreach ( DataSnapshot ds in snapshot.Children )
					{
							string jsonString = ds.GetRawJsonValue();
							HighScoreItem hsi = JsonUtility.FromJson<HighScoreItem>( jsonString );
							scores.Add( hsi );
					}

					// This runs inside the callback, on the main thread, not from InitScreen directly.
					ShowScores();

				}
				} );
	}
	#region TESTING_DATA
	void TestPressed( GameObject go )
	{
		CleanHighscoreDatabase();
	}

	#endregion
}

public class HighScoreItem
{
	/// <summary>
	/// Private, so JsonUtility leaves userID and rank out of the JSON; only name and score are read
	/// or written.
	/// </summary>
	private string userID;
	public string name;
	public int score;

	private int rank;

	public string GetUserID()
	{
		return userID;
	}
	public void SetUserID( string id )
	{
		userID = id;
	}

	public int GetRank()
	{
		return rank;
	}
	public void SetRank( int r )
	{
		rank = r;
	}

	/// <summary>
	/// Builds a sample entry whose user ID equals its generated name, so each write in
	/// CreateHighscoreDatabase lands under that name.
	/// </summary>
	public static HighScoreItem Random()
	{
		HighScoreItem hsi = new HighScoreItem();
		hsi.name = "RandomName"+TNRandom.RandBetweenInt(100000,999999);
		hsi.score = TNRandom.RandBetweenInt( 0, 999 );
		hsi.userID = hsi.name;
		hsi.rank = 0;
		return hsi;
	}
}
