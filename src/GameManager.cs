/*
 * Holds the game's single shared state, reached through Instance: saved preferences, the selected
 * track and level, lap count, play state and ad timing. Creating the instance loads preferences
 * from a file in Android internal storage, or builds defaults when there is none. It then
 * activates the Google Play Games platform and, if the saved setting asks for it, starts sign-in.
 * Authenticate and ToggleMusic change settings in memory only, and Save writes them back to the
 * same file. SubmitScore sends scores and achievements only while a user is signed in.
 */
using UnityEngine;

using System.Timers;
using System.IO;

using GooglePlayGames;


public class GameManager
{

	public float adStartTime;
	
	/// <summary>
	/// Built eagerly when the class is first used, so the constructor's file load, platform
	/// activation and sign-in all run at that moment.
	/// </summary>
	private static GameManager sInstance = new GameManager();
	
	/// <summary>
	/// True while a sign-in request is outstanding, which stops Authenticate from starting a second
	/// one.
	/// </summary>
	private bool mAuthenticating = false;
	
	/// <summary>
	/// Starts at 1 and is replaced by the saved value on load. SubmitScore maps values 1 to 4 onto
	/// leaderboards.
	/// </summary>
	public int SelectedTrack = 1;

	public GamePrefs gamePrefs;

	public bool loaderLoaded;

	public string skeneName = string.Empty;

	public int rateGameShown = 0;

	public int selectedLevel = 6;

	public float playerT;

	public int laps;

	public GameStates gameState;

	
	private GameManager() {
		gameState = GameStates.Menu;

		// reset ad time
		adStartTime = Time.time;

		// always instantiate game prefs first
		gamePrefs = new GamePrefs ();
		// Load either fills this default object through InitializeData or replaces it with the
		// deserialized one, so it has to exist before the call.
		Load ();

		
		// Activation comes before Authenticate so that Social.localUser belongs to the Play Games
		// platform. SignOut also casts Social.Active to that type.
		PlayGamesPlatform.Activate();

		if ( gamePrefs.Settings.AutoSignIn ) {
			Authenticate();
		}
	}
	
	public static GameManager Instance
	{
		get
		{
			return sInstance;
		}
	}

	/// <summary>
	/// The gap is measured from adStartTime, which the constructor sets. Example: adStartTime 10
	/// and currentTime 45 gives 35, so the result is false. At 50 the gap is 40, and for a player
	/// without AdFree the result is true.
	/// </summary>
	public bool CanShowChartBoostAd( float currentTime ) {
		// check if user has paid premium or if an ad was shown in the last 40sec
		if ( CanShowAds() && currentTime - adStartTime >= 40f ) {
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Builds the string one character per position. Each character code of the three texts, taken
	/// in order, is added to the GameConsts.Level.data entry at the same running index and cast
	/// back to char. For example, an entry of 5 with 'T' (84) gives char 89. The third loop stops
	/// once the index reaches the table's length.
	/// </summary>
	public string Key () {
		string s = "";

		int 
			index = 0;

		string designText = "The purpose of the Design is to descripe the content of the game and present a plan for the implementation. You create design document including high concept, genre, story features, rules, flowcharts, schedule, etc...";
		string implementationText = "In the implementation phase the game is actually created. Here you start programming code, make graphics, levels, audio, etc...";
		string testingText = "Quality is important. In the testing phase you find and fix all bugs.";

		// use lvl keys to produce main game key
		for ( int i=0; i<designText.Length; i++ ) {
			int
			temp = GameConsts.Level.data[index] + (int) designText[i];

			s += (char) temp;
			index++;
		}
		for ( int i=0; i<implementationText.Length; i++ ) {
			int
			temp = GameConsts.Level.data[index] + (int) implementationText[i];

			s += (char) temp;
			index++;
		}
		for ( int i=0; i<testingText.Length; i++ ) {
			int
			temp = GameConsts.Level.data[index] + (int) testingText[i];

			s += (char) temp;
			index++;

			if ( index >= GameConsts.Level.data.Length ) {
				break;
			}
		}

		return s;
	}
	
	public void DisableAds() {
		IxdanoSDK.AdManager.Instance.PermanentlyDisableAds();
	}
	
	public bool CanShowAds() {
		// check if user has paid premium
		if ( gamePrefs.Player.AdFree ) {
			return false;
		}
		
		return true;
	}


	public void Load ()
	{
		string path = GetFileName();
		var fileInfo = new FileInfo (path);

		// With no saved file, the defaults are initialized in place and SelectedTrack keeps its
		// starting value of 1.
		if (fileInfo == null || !fileInfo.Exists) {
			gamePrefs.InitializeData ();
			
		} else {
			// The deserialized object replaces the one built in the constructor, and the selected
			// track is restored from it.
			gamePrefs = (GamePrefs)EasySerializer.DeserializeObjectFromFile (path);
			SelectedTrack = gamePrefs.LastSelectedTrack;
		}
	}

	public void Save ()
	{
		string path = GetFileName();

		EasySerializer.SerializeObjectToFile (gamePrefs, path);
	}

	public void InitializeGamePrefs ()
	{
		// Replaces the preferences with fresh defaults and writes them at once, overwriting the
		// saved file.
		Instance.gamePrefs = new GamePrefs ();
		Instance.gamePrefs.InitializeData ();
		Save ();
	}

	public bool IsAudioOn ()
	{
		return Instance.gamePrefs.Settings.AudioOn;
	}
	
	public bool Authenticated
	{
		get { return Social.Active.localUser.authenticated; }
	}
	
	public bool Authenticating
	{
		get { return mAuthenticating; }
	}
	
	public void Authenticate()
	{
		if (Authenticated || mAuthenticating)
		{
			return;
		}
		
		mAuthenticating = true;
		// The callback clears the busy flag and stores the result as the auto sign-in setting. A
		// failed or declined sign-in therefore turns off automatic sign-in on the next launch,
		// once Save has run.
		Social.localUser.Authenticate((bool success) =>
		{
			mAuthenticating = false;
			
			if (success) {
				gamePrefs.Settings.SetAutoSignIn( true );
			}
			else {
				gamePrefs.Settings.SetAutoSignIn( false );
			}
		});
	}

	public void SignOut() {
		((PlayGamesPlatform) 
		 Social.Active).SignOut();
	}
	
	public void SubmitScore()
	{
		if (Authenticated)
		{
			int newScore = Instance.laps;
			// Only tracks 1 to 4 have a leaderboard, so any other value reports no lap score.
			switch ( Instance.SelectedTrack ) {
				case ( 1 ):
					Social.ReportScore(
						newScore,
						"LEADERBOARD_TRACK_1_ID",
						(bool success) => 
						{
						});
					break;
				case ( 2 ):
					Social.ReportScore(
						newScore,
						"LEADERBOARD_TRACK_2_ID",
						(bool success) => 
						{
						});
					break;
				case ( 3 ):
					Social.ReportScore(
						newScore,
						"LEADERBOARD_TRACK_3_ID",
						(bool success) => 
						{
						});
					break;
				case ( 4 ):
					Social.ReportScore(
						newScore,
						"LEADERBOARD_TRACK_4_ID",
						(bool success) => 
						{
						});
					break;
			}

			// The four track scores are read by zero-based index. A score of 20 or more unlocks
			// the first achievement for that track, and 30 or more also unlocks the second.
			int score = Instance.gamePrefs.Player.GetTrackScore ( 0 );
			if ( score >= 20 ) {
				Social.ReportProgress(
				"ACHIEVEMENT_TRACK_NEW_RECORD_ID",
				100.0,
				(bool success) => {
				});
			}
			if ( score >= 30 ) {
				Social.ReportProgress(
					"ACHIEVEMENT_TRACK_GOOD_RECORD_ID",
					100.0,
					(bool success) => {
					});
			}
			
			score = Instance.gamePrefs.Player.GetTrackScore ( 1 );
			if ( score >= 20 ) {
				Social.ReportProgress(
					"ACHIEVEMENT_TRACK_NEW_RECORD_2_ID",
					100.0,
					(bool success) => {
					});
			}
			if ( score >= 30 ) {
				Social.ReportProgress(
					"ACHIEVEMENT_TRACK_GOOD_RECORD_2_ID",
					100.0,
					(bool success) => {
					});
			}
			
			score = Instance.gamePrefs.Player.GetTrackScore ( 2 );
			if ( score >= 20 ) {
				Social.ReportProgress(
					"ACHIEVEMENT_TRACK_NEW_RECORD_3_ID",
					100.0,
					(bool success) => {
					});
			}
			if ( score >= 30 ) {
				Social.ReportProgress(
					"ACHIEVEMENT_TRACK_GOOD_RECORD_3_ID",
					100.0,
					(bool success) => {
					});
			}
			
			score = Instance.gamePrefs.Player.GetTrackScore ( 3 );
			if ( score >= 20 ) {
				Social.ReportProgress(
					"ACHIEVEMENT_TRACK_NEW_RECORD_4_ID",
					100.0,
					(bool success) => {
					});
			}
			if ( score >= 30 ) {
				Social.ReportProgress(
					"ACHIEVEMENT_TRACK_GOOD_RECORD_4_ID",
					100.0,
					(bool success) => {
					});
			}
			
			// TotalScore is always reported to its leaderboard, whatever its value. It is then
			// checked against rising thresholds, and each threshold reached reports its
			// achievement.
			score = Instance.gamePrefs.Player.TotalScore();
			Social.ReportScore(
				score,
				"LEADERBOARD_GRAND_PRIZE_WINNER_ID", (bool success) => {
				});
			if ( score >= 10 ) {
				Social.ReportProgress(
					"ACHIEVEMENT_GOLD_ID",
					100.0,
					(bool success) => {
					});
			}
			if ( score >= 20 ) {
				Social.ReportProgress(
					"ACHIEVEMENT_GOLD_ID",
					100.0,
					(bool success) => {
					});
			}
			if ( score >= 30 ) {
				Social.ReportProgress(
					"ACHIEVEMENT_GOLD_ID",
					100.0,
					(bool success) => {
					});
			}
			if ( score >= 40 ) {
				Social.ReportProgress(
					"ACHIEVEMENT_SILVER_ID",
					100.0,
					(bool success) => {
					});
			}
			if ( score >= 50 ) {
				Social.ReportProgress(
				"ACHIEVEMENT_BRONZE_ID",
				100.0,
				(bool success) => {
				});
			}
		}
	}

	
	public void ShowAchievements()
	{
		if (Authenticated)
		{
			Social.ShowAchievementsUI();
		}
	}

	
	public void ShowLeaderboard()
	{
		if (Authenticated)
		{
			Social.ShowLeaderboardUI();
		}
	}

	public void ToggleMusic ()
	{
		gamePrefs.Settings.ToggleMusic ();

		// If no object named GameMusic exists, the setting still flips but no music is started or
		// stopped.
		GameObject
			gm = GameObject.Find("GameMusic");

		// check if we need to stop the music
		if ( !gamePrefs.Settings.MusicOn ) {

			// check if music is playing
			if ( gm != null && gm.GetComponent<AudioSource>().isPlaying ) {
				gm.GetComponent<AudioSource>().Stop ();
			}
		}
		// we need to start the music if it is not playing
		else if ( gm != null && 
				 !(gm.GetComponent<AudioSource>().isPlaying) ) {
			gm.GetComponent<AudioSource>().Play ();
		}
			
	}

	/// <summary>
	/// Gets the path of the data file in the internal storage.
	/// </summary>
	/// <returns>The file name.</returns>
	private string GetFileName () {
		
		// Gets the internal storage path from an Android Java helper, passing it the current Unity
		// activity. Each using block releases its Java reference once the path is returned.
		using(AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
			{

				using ( AndroidJavaClass cls = new AndroidJavaClass ("com.ixdano.storage.Storage") ) {
					string s = cls.CallStatic <string> ("GetInternalStoragePath", currentActivity);

					return s + "/objH.dat";
				}
			}
		}
	}

	/// <summary>
	/// The phase the game is in. The constructor starts it at Menu.
	/// </summary>
	public enum GameStates {
		Menu,
		StartCounting,
		Play,
		Killed,
		PauseMenu
	}
	
	
}
