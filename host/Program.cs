/*
 * Runs the game headless from standard input. Start builds the chosen scene through Scenes, starts
 * it, runs one frame and stores a snapshot of the screen in seen. Each typed line goes to Run,
 * which acts on the scene, runs the needed frames and prints only the snapshot entries that are
 * new or changed since seen. The loop ends at end of input or once Application.quitting sets quit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: builds the home scene (or, with the argument demo2, the second scene), starts it and
/// runs it from typed commands, one a line. After each command it prints what changed on screen.
/// </summary>
public static class Program
{
	public static bool quit;
	/// <summary>
	/// Holds the last snapshot from Screen; Run compares against it to print only differences.
	/// </summary>
	static Dictionary<string, string> seen = new Dictionary<string, string>();

	static Program()
	{
		// Registered once in the static constructor, so a quit command ends the loop in Main after
		// the current line finishes.
		Application.quitting += () => quit = true;
	}

	public static void Main( string[] args )
	{
		Start( args.Length > 0 && args[0] == "demo2" );
		string line;
		while( !quit && ( line = Console.ReadLine() ) != null )
		{
			try
			{
				Run( line );
			}
			catch( Exception e )
			{
				// A bad command, such as an unknown click name or a missing argument, prints its
				// message and the loop goes on to the next line.
				Console.WriteLine( "error: " + e.Message );
			}
		}
	}

	public static void Start( bool demo2 )
	{
		// Reset so a new Start after a quit can run again.
		quit = false;
		// The phone's screen.
		UnityEngine.Screen.SetResolution( 1280, 720, true );
		SceneManager.NewScene();
		// Cleared before building, so the demo2 scene, which sets no Home, leaves Screen and
		// Riders without menu entries.
		Scenes.Home = null;
		if( demo2 )
			Scenes.BuildDemo2();
		else
			Scenes.BuildHome();
		SceneManager.StartScene();
		SceneManager.RunFrame();
		seen = Screen();
	}

	static void Frames( float seconds )
	{
		// The frame count is rounded with Math.Round, which rounds halves to even, so a wait of
		// exactly 2.5 frames runs 2.
		for( int i = 0; i < Math.Round( seconds / SceneManager.FrameTime ); i++ )
			SceneManager.RunFrame();
	}

	public static void Run( string line )
	{
		string[] words = line.Split( ' ', StringSplitOptions.RemoveEmptyEntries );
		if( words.Length == 0 )
			return;
		switch( words[0] )
		{
			case "click":
				// The method is found by exact name among HomeGUI's public instance methods; an
				// unknown name gives null and Invoke then throws, which Main reports.
				MethodInfo m = typeof(HomeGUI).GetMethod( words[1], BindingFlags.Public | BindingFlags.Instance );
				m.Invoke( Scenes.Home, words.Length > 2 ? new object[] { int.Parse( words[2] ) } : null );
				SceneManager.RunFrame();
				break;
			case "tap":
				// Without an object name the touch lands at the screen's centre.
				Vector3 p = new Vector3( UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f, 0 );
				if( words.Length > 1 )
				{
					GameObject go = GameObject.Find( words[1] );
					// UI-layer objects are seen by the GUI camera, so their screen point must come
					// from it rather than from the main camera.
					p = ( go.layer == Scenes.UILayer ? Scenes.Home.guiCamera : Camera.main ).WorldToScreenPoint( go.transform.position );
				}
				// Began and Ended are set in separate frames so the game sees a press and then a
				// release.
				Input.SetTouch( p, TouchPhase.Began );
				SceneManager.RunFrame();
				Input.SetTouch( p, TouchPhase.Ended );
				SceneManager.RunFrame();
				break;
			case "back":
				Input.SetKeyUp( KeyCode.Escape );
				SceneManager.RunFrame();
				break;
			case "wait":
				Frames( float.Parse( words[1], System.Globalization.CultureInfo.InvariantCulture ) );
				break;
			case "pause":
				SceneManager.Pause();
				break;
			case "quit":
				Application.Quit();
				break;
			case "show":
				// Prints the whole snapshot and replaces seen, then returns so the change listing
				// below is skipped.
				seen = Screen();
				foreach( var entry in seen )
					Console.WriteLine( entry.Key + ": " + entry.Value );
				Riders();
				return;
			default:
				Console.WriteLine( "commands: click NAME [N], tap [OBJECT], back, wait SECONDS, pause, quit, show" );
				return;
		}
		Dictionary<string, string> now = Screen();
		// Keys that disappeared since the last snapshot are not printed.
		foreach( var entry in now.Where( e => !seen.TryGetValue( e.Key, out string v ) || v != e.Value ) )
			Console.WriteLine( entry.Key + ": " + entry.Value );
		seen = now;
	}

	// Grandpa's and each active opponent's lane (1 with the body at +lane distance, 2 at -) and
	// place on the lap.
	static void Riders()
	{
		// Nothing is printed for the demo2 scene or while grandpa is inactive.
		if( Scenes.Home == null || !Scenes.Home.grandpa.gameObject.activeInHierarchy )
			return;
		Rider( "Grandpa", Scenes.Home.grandpa.trBody, Scenes.Home.grandpa.tweenInterpolator );
		foreach( OpponentCtrl o in UnityEngine.Object.FindObjectsOfType<OpponentCtrl>() )
			Rider( o.gameObject.name, o.trBody, o.tweenInterpolator );
	}

	static void Rider( string name, Transform body, WhiteCat.TweenInterpolator tween )
	{
		// The lane is read from the sign of the body's local x: 0 or more is lane 1, less is lane
		// 2.
		Console.WriteLine( name + ": lane " + ( body.localPosition.x >= 0 ? 1 : 2 ) + " at " + tween.normalizedTime.ToString( "0.00", System.Globalization.CultureInfo.InvariantCulture ) );
	}

	// The game state, the open dialogs, and every active Text and TextMesh with its text.
	static Dictionary<string, string> Screen()
	{
		Dictionary<string, string> screen = new Dictionary<string, string>();
		// The game state, music and dialogs are read only while the home object is active.
		if( Scenes.Home != null && Scenes.Home.gameObject.activeInHierarchy )
		{
			screen["state"] = GameManager.Instance.gameState.ToString();
			AudioSource music = GameObject.Find( "GameMusic" ).GetComponent<AudioSource>();
			screen["music"] = music.isPlaying ? music.clip.name : "off";
			screen["dialogs"] = string.Join( ", ", Scenes.Dialogs.Where( d => d.activeInHierarchy ).Select( d => d.name ) );
		}
		foreach( Text t in UnityEngine.Object.FindObjectsOfType<Text>() )
			screen[t.gameObject.name] = t.text.Replace( "\n", " " );
		foreach( TextMesh t in UnityEngine.Object.FindObjectsOfType<TextMesh>() )
			screen[t.gameObject.name] = t.text.Replace( "\n", " " );
		foreach( string label in GUI.labels )
			screen["label"] = label;
		return screen;
	}
}
