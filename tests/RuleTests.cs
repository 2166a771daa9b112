/*
 * Checks the rules under the job tests: loading saves from SerializationInfo, migrating older
 * versions, rejecting changed or incomplete saves, the opponent swap window, track clamping, lap
 * difficulty steps, cancelled presses and the store timeout. Saved captures what an object writes,
 * and Changed copies that with one entry replaced or removed, so each load case differs from a
 * good save by exactly one value.
 */
using System.Linq;
using System.Runtime.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using States = GameManager.GameStates;

/// <summary>
/// The rules, branches and error paths that the jobs rest on.
/// </summary>
public class RuleTests
{
	/// <summary>
	/// Captures the entries GetObjectData writes, in the form the load constructors read back.
	/// </summary>
	static SerializationInfo Saved<T>( ISerializable data )
	{
		SerializationInfo info = new SerializationInfo( typeof(T), new FormatterConverter() );
		data.GetObjectData( info, new StreamingContext() );
		return info;
	}

	// A copy of a save with one value changed (null: left out), as a tampered or older file has it.
	static SerializationInfo Changed<T>( SerializationInfo saved, string key, object value )
	{
		SerializationInfo info = new SerializationInfo( typeof(T), new FormatterConverter() );
		// Copied entries keep their recorded type, while a replacement is added with its own
		// runtime type, so an int stays an int.
		foreach( SerializationEntry entry in saved )
		{
			if( entry.Name != key )
				info.AddValue( entry.Name, entry.Value, entry.ObjectType );
			else if( value != null )
				info.AddValue( key, value );
		}
		return info;
	}

	[Fact]
	public void PlayerDataResetsTamperedScoresAndMigratesVersion1()
	{
		PlayerData player = new PlayerData();
		player.SetScore( 12 );
		player.SetTrackScore( 1, 5 );
		player.SetAdFree( true );
		SerializationInfo saved = Saved<PlayerData>( player );
		StreamingContext context = new StreamingContext();

		// An unchanged save loads Valid with every field intact.
		PlayerData loaded = new PlayerData( saved, context );
		Assert.True( loaded.Valid );
		Assert.Equal( 12, loaded.Score );
		Assert.Equal( 5, loaded.GetTrackScore( 1 ) );
		Assert.True( loaded.AdFree );

		// Flipping the low bit of cdyu3ji loads Score 0 and ad-free off, while the track score
		// survives.
		loaded = new PlayerData( Changed<PlayerData>( saved, "cdyu3ji", (int)saved.GetValue( "cdyu3ji", typeof(int) ) ^ 1 ), context );
		Assert.Equal( 0, loaded.Score );
		Assert.False( loaded.AdFree );
		Assert.Equal( 5, loaded.GetTrackScore( 1 ) );

		// Raising cqgyx1 by one clears all track scores but leaves Score at 12.
		loaded = new PlayerData( Changed<PlayerData>( saved, "cqgyx1", (int)saved.GetValue( "cqgyx1", typeof(int) ) + 1 ), context );
		Assert.Equal( 0, loaded.TotalScore() );
		Assert.Equal( 12, loaded.Score );

		// Set to 1, jklsktqa makes the load treat the save as version 1: the single Score of 12
		// moves to track 0.
		loaded = new PlayerData( Changed<PlayerData>( saved, "jklsktqa", 1 ), context );
		Assert.Equal( 12, loaded.GetTrackScore( 0 ) );
		Assert.Equal( 12, loaded.TotalScore() );

		// A missing cwgyygf makes the load invalid rather than throwing.
		loaded = new PlayerData( Changed<PlayerData>( saved, "cwgyygf", null ), context );
		Assert.False( loaded.Valid );
	}

	[Fact]
	public void OlderGamePrefsAndSettingsLoadWithDefaults()
	{
		GamePrefs prefs = new GamePrefs();
		prefs.InitializeData();
		prefs.Player.SetTrackScore( 0, 9 );
		prefs.LastSelectedTrack = 3;
		SerializationInfo saved = Saved<GamePrefs>( prefs );
		StreamingContext context = new StreamingContext();

		// Version 4 without bxgfz1 still loads the track scores and falls back to
		// LastSelectedTrack 1.
		GamePrefs version4 = new GamePrefs( Changed<GamePrefs>( Changed<GamePrefs>( saved, "bxllk1", 4 ), "bxgfz1", null ), context );
		Assert.True( version4.Valid );
		Assert.Equal( 9, version4.Player.GetTrackScore( 0 ) );
		Assert.Equal( 1, version4.LastSelectedTrack );

		// Version 3 without sxtxww2 loads with every track score at 0.
		GamePrefs version3 = new GamePrefs( Changed<GamePrefs>( Changed<GamePrefs>( saved, "bxllk1", 3 ), "sxtxww2", null ), context );
		Assert.True( version3.Valid );
		Assert.Equal( 0, version3.Player.TotalScore() );

		// A missing sxtxnw1 makes the prefs invalid.
		Assert.False( new GamePrefs( Changed<GamePrefs>( saved, "sxtxnw1", null ), context ).Valid );

		SettingsPrefs settings = new SettingsPrefs( true );
		settings.SetDontAskRate( true );
		SerializationInfo savedSettings = Saved<SettingsPrefs>( settings );
		// Settings at version 1 without adai8f load with DontAskRate false, but the current
		// version needs that entry.
		SettingsPrefs version1 = new SettingsPrefs( Changed<SettingsPrefs>( Changed<SettingsPrefs>( savedSettings, "sktqa_", 1 ), "adai8f", null ), context );
		Assert.True( version1.Valid );
		Assert.False( version1.DontAskRate );
		Assert.True( new SettingsPrefs( savedSettings, context ).DontAskRate );
		Assert.False( new SettingsPrefs( Changed<SettingsPrefs>( savedSettings, "adai8f", null ), context ).Valid );
	}

	[Fact]
	public void OpponentSwapWindowWrapsAcrossTheLap()
	{
		GrandpaScript grandpa = Game.Start().grandpa;
		// A swap is blocked within 0.04 of grandpa's normalized time and allowed at 0.06 or more,
		// and the window wraps past 1. From 0.02, the values 0.98 and 0.06 are blocked while 0.95
		// and 0.08 are allowed; from 0.98, the values 0.94 and 0.02 are blocked while 0.92 and
		// 0.04 are allowed.
		float[] near = { 0.98f, 0.99f, 0f, 0.06f, 0.02f };
		float[] far = { 0.5f, 0.95f, 0.08f };

		grandpa.tweenInterpolator.normalizedTime = 0.02f;
		Assert.All( near, t => Assert.False( grandpa.CanOpponentSwap( t ) ) );
		Assert.All( far, t => Assert.True( grandpa.CanOpponentSwap( t ) ) );

		grandpa.tweenInterpolator.normalizedTime = 0.98f;
		Assert.All( new[] { 0.94f, 0.99f, 0.02f }, t => Assert.False( grandpa.CanOpponentSwap( t ) ) );
		Assert.All( new[] { 0.92f, 0.04f, 0.5f }, t => Assert.True( grandpa.CanOpponentSwap( t ) ) );

		grandpa.tweenInterpolator.normalizedTime = 0.5f;
		Assert.False( grandpa.CanOpponentSwap( 0.54f ) );
		Assert.True( grandpa.CanOpponentSwap( 0.56f ) );
	}

	[Fact]
	public void PlayTrackClampsToTheLastTrack()
	{
		HomeGUI home = Game.Start();
		// Asking for track 7 selects and saves track 4, the last, with only the fourth control
		// shown.
		Game.Run( "click PlayTrack 7" );
		Assert.Equal( 4, Game.Gm.SelectedTrack );
		Assert.Equal( 4, Game.Gm.gamePrefs.LastSelectedTrack );
		Assert.Equal( new[] { false, false, false, true }, home.trackControls.Select( t => t.gameObject.activeSelf ) );
	}

	[Fact]
	public void LapChallengeSteps()
	{
		HomeGUI home = Game.RaceTrack1();
		PlayerScript player = home.goPlayer.GetComponent<PlayerScript>();
		EnemyScript[] enemies = home.goEnemys.Select( e => e.GetComponent<EnemyScript>() ).ToArray();
		// Records the speed gained over the starting value after each lap from 1 to 24, with
		// gained[0] left at 0. The steps: 0 at lap 1, 0.5 at 2, 1 at 3 and 4 and still at 13, 1.5
		// at 14, 2 at 18, 3 at 20, 3.5 at 22.
		float speed = player.currentSpeed;
		float[] gained = new float[25];
		for( int lap = 1; lap < gained.Length; lap++ )
		{
			Game.Gm.laps = lap;
			SceneManager.RunFrame();
			gained[lap] = player.currentSpeed - speed;
			if( lap == 4 )
			{
				Assert.Equal( 1.2f, enemies[0].maxSpeed );
				Assert.Equal( 4f, enemies[1].deltaDistanceDef );
			}
		}
		Assert.Equal( new[] { 0f, 0f, 0.5f, 1f, 1f }, gained.Take( 5 ) );
		Assert.Equal( 1f, gained[13] );
		Assert.Equal( 1.5f, gained[14] );
		Assert.Equal( 2f, gained[18] );
		Assert.Equal( 3f, gained[20] );
		Assert.Equal( 3.5f, gained[22] );
		// By lap 24, enemy 0's switchIntervalMax has fallen by four steps of 0.5 from 5, and enemy
		// 1's deltaDistanceDef is down from 4 to 3.8.
		Assert.Equal( 5f - 4 * 0.5f, enemies[0].switchIntervalMax );
		Assert.Equal( 3.8f, enemies[1].deltaDistanceDef );
	}

	[Fact]
	public void ButtonPressIsCancelledWhenReleasedOnAnotherButton()
	{
		HomeGUI home = Game.Start();
		Game.Gm.gameState = States.Killed;
		Game.Run( "tap SettingsBtn", "wait 1" );
		// A press on one button released on another fires neither and returns the pressed button
		// to full scale.
		Game.Touch( "MusicBtn", TouchPhase.Began );
		Game.Touch( "AudioBtn", TouchPhase.Ended );
		Assert.True( Game.Gm.gamePrefs.Settings.MusicOn );
		Assert.True( Game.Gm.gamePrefs.Settings.AudioOn );
		Assert.Equal( 1f, Game.Find( "MusicBtn" ).transform.localScale.x );
	}

	[Fact]
	public void StoreDialogTimesOutWhenTheStoreNeverAnswers()
	{
		HomeGUI home = Game.Start();
		// With the store not answering, Connecting stays up until a 20 second timeout, checked at
		// 19.9 and 20.1. After that, a no-connection note and the continue button replace it.
		OnePF.OpenIAB.answering = false;
		GameObject dialog = home.goDialogs[2];
		dialog.SetActive( true );
		Game.Run( "wait 19.9" );
		Assert.True( Game.Find( "Connecting" ).activeSelf );
		Assert.Null( Game.Find( "ShopContinueBtn" ) );
		Game.Run( "wait 0.2" );
		Assert.Equal( "Unable to connect internet.\nPlease try again!", Game.Text( "Note" ) );
		Assert.True( Game.Find( "ShopContinueBtn" ).activeSelf );
		Assert.Null( Game.Find( "Connecting" ) );
	}
}
