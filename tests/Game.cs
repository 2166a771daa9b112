using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

/// <summary>
/// Runs the game as the host does: a fresh home scene on a fresh save, driven by the host's
/// commands or by frames, with what it prints kept in Output.
/// </summary>
static class Game
{
	public static readonly string Dir = Path.Combine( Path.GetTempPath(), "game-tests-" + Environment.ProcessId );
	static StringWriter output = new StringWriter();

	[ModuleInitializer]
	internal static void SaveToTempFolder()
	{
		Directory.CreateDirectory( Dir );
		Environment.SetEnvironmentVariable( "GAME_DATA_DIR", Dir );
	}

	public static GameManager Gm
	{
		get { return GameManager.Instance; }
	}

	public static string Output
	{
		get { return output.ToString(); }
	}

	public static string SaveFile
	{
		get { return Path.Combine( Dir, "objH.dat" ); }
	}

	// The stand-ins keep their state for the whole run: each test starts them as a new run would.
	static void ResetStandIns()
	{
		typeof(IxdanoSDK.AdManager).GetField( "disabled", BindingFlags.NonPublic | BindingFlags.Instance ).SetValue( IxdanoSDK.AdManager.Instance, false );
		( (System.Collections.Generic.HashSet<string>)typeof(OnePF.OpenIAB).GetField( "owned", BindingFlags.NonPublic | BindingFlags.Static ).GetValue( null ) ).Clear();
		OnePF.OpenIAB.answering = true;
	}

	public static HomeGUI Start( int track = 1, Action<GamePrefs> prefs = null )
	{
		output = new StringWriter();
		Console.SetOut( output );
		ResetStandIns();
		Gm.InitializeGamePrefs();
		Gm.gamePrefs.LastSelectedTrack = Gm.SelectedTrack = track;
		Gm.laps = 0;
		Gm.gameState = GameManager.GameStates.Menu;
		prefs?.Invoke( Gm.gamePrefs );
		Program.Start( false );
		return Scenes.Home;
	}

	// A race on track 1 that has just begun, with the track's opponents taken off it, so that
	// only the spline riders are in play.
	public static HomeGUI RaceTrack1()
	{
		HomeGUI home = Start( 1 );
		Run( "click PlayGameBtn" );
		foreach( OpponentCtrl opponent in home.trackControls[0].opponents )
			opponent.gameObject.SetActive( false );
		Run( "wait 3.1" );
		return home;
	}

	// A second start of the game: a new GameManager, which loads the save.
	public static GameManager Restart()
	{
		return (GameManager)Activator.CreateInstance( typeof(GameManager), true );
	}

	public static void Run( params string[] lines )
	{
		foreach( string line in lines )
			Program.Run( line );
	}

	public static bool WaitFor( Func<bool> condition, float seconds )
	{
		for( float t = 0; t < seconds && !condition(); t += SceneManager.FrameTime )
			SceneManager.RunFrame();
		return condition();
	}

	public static GameObject Find( string name )
	{
		return GameObject.Find( name );
	}

	public static string Text( string name )
	{
		GameObject go = Find( name );
		return go.GetComponent<UnityEngine.UI.Text>()?.text ?? go.GetComponent<TextMesh>().text;
	}

	// One touch phase on a touch button, for one frame.
	public static void Touch( string button, TouchPhase phase )
	{
		Input.SetTouch( Scenes.Home.guiCamera.WorldToScreenPoint( Find( button ).transform.position ), phase );
		SceneManager.RunFrame();
	}

	public static AudioSource Music
	{
		get { return Find( "GameMusic" ).GetComponent<AudioSource>(); }
	}
}
