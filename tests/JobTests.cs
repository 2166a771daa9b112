/*
 * Drives the game end to end through the shared Game helper. Each test boots the home scene with
 * Game.Start, scripts input through Game.Run commands (click, tap, wait, back, pause) and then
 * checks UI text, object activity, GameManager state and the tagged log lines gathered in
 * Game.Output. Game.Restart builds a manager from the save file, so asserting on what it returns
 * checks persistence rather than memory. Some tests set fields such as laps or gameState directly
 * to reach a state that would otherwise take a whole race. The tests pair Start(2) with score
 * index 1 and track 3 with index 2, so track numbers are 1-based and score indexes 0-based.
 */
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using WhiteCat;
using Xunit;
using States = GameManager.GameStates;

/// <summary>
/// One test for each thing the game does, through the home scene as the host builds and runs it.
/// </summary>
public class JobTests
{
	/// <summary>
	/// Read through Game.Gm on every access instead of being cached, so each use sees whichever
	/// manager the helper holds at that moment.
	/// </summary>
	static GameManager gm
	{
		get { return Game.Gm; }
	}

	[Fact]
	public void HomeScreen()
	{
		( (PlayGamesPlatform)Social.Active ).SignOut();
		// Restarting after the explicit sign-out still expects an authenticated local user.
		Game.Restart();
		Assert.True( Social.localUser.authenticated );

		// The setup callback seeds a score of 3 at index 0, which is track 1, so the last, best
		// and total figures below all read 3.
		HomeGUI home = Game.Start( 1, p => p.Player.SetTrackScore( 0, 3 ) );
		Assert.Equal( "TRACK #1", Game.Text( "txtCurrentTrack" ) );
		Assert.Equal( "3", Game.Text( "txtLastResults" ) );
		Assert.Equal( "YOUR BEST: 3", Game.Text( "txtBestResults" ) );
		Assert.Equal( "3", Game.Text( "txtTotalCount" ) );
		Assert.Equal( "3", Game.Text( "txtNewTracksCount" ) );
		Assert.Equal( "Version 0.1", Game.Text( "txtVersion" ) );
		Assert.True( Game.Music.isPlaying );
		Assert.Equal( "menu", Game.Music.clip.name );

		// Grandpa moves on the menu screen without any input: the lane and position are captured,
		// then the test waits, with a timeout of 5, for a lane change and checks that the position
		// moved too.
		Vector3 start = home.grandpa.transform.position;
		int lane = home.grandpa.currentTrack;
		Assert.True( Game.WaitFor( () => home.grandpa.currentTrack != lane, 5 ) );
		Assert.NotEqual( start, home.grandpa.transform.position );
	}

	[Fact]
	public void ChooseTrack()
	{
		// A best of 5 at index 2 shows in the dialog as track 3, while track 1 has no score and
		// shows a dash.
		HomeGUI home = Game.Start( 1, p => p.Player.SetTrackScore( 2, 5 ) );
		Game.Run( "click ChangeTrack" );
		Assert.True( home.goSelectTrackDialog.activeSelf );
		// Only the first select light is on because track 1 is current.
		Assert.Equal( new[] { true, false, false, false }, home.goTrackSelectLights.Select( l => l.activeSelf ) );
		Assert.Equal( "YOUR BEST: -", Game.Text( "txtTrackBest1" ) );
		Assert.Equal( "YOUR BEST: 5", Game.Text( "txtTrackBest3" ) );

		// Choosing track 3 must update the selected track, the track image, the best text and the
		// single visible track control (index 2), and must close the dialog.
		Game.Run( "click PlayTrack 3" );
		Assert.Equal( 3, gm.SelectedTrack );
		Assert.Equal( "track3", home.imgCurrentTrack.sprite.name );
		Assert.Equal( "YOUR BEST: 5", Game.Text( "txtBestResults" ) );
		Assert.Equal( new[] { false, false, true, false }, home.trackControls.Select( t => t.gameObject.activeSelf ) );
		Assert.False( home.goSelectTrackDialog.activeSelf );
		// The choice survives a reload from the save, not only in memory.
		Assert.Equal( 3, Game.Restart().SelectedTrack );

		// ExitSelectTrack closes the dialog without choosing a track.
		Game.Run( "click ChangeTrack", "click ExitSelectTrack" );
		Assert.False( home.goSelectTrackDialog.activeSelf );
	}

	[Fact]
	public void Race()
	{
		// Track 2, whose score lands at index 1 and whose leaderboard id carries TRACK_2.
		HomeGUI home = Game.Start( 2 );
		Game.Run( "click PlayGameBtn" );
		Assert.False( home.goMainMenu.activeSelf );
		// Starting a race hides the banner ad, switches to the play music and shows the help text.
		Assert.Contains( "[ads] banner hidden", Game.Output );
		Assert.Equal( "play", Game.Music.clip.name );
		Assert.True( home.goHelpTxt.activeSelf );
		// The countdown starts at 3 and steps once a second: after 2 seconds it reads 1 with the
		// state still StartCounting, and one more second reaches Play and hides the counter.
		Assert.Equal( "3", Game.Text( "StartCounter" ) );
		Game.Run( "wait 2" );
		Assert.Equal( "1", Game.Text( "StartCounter" ) );
		Assert.Equal( States.StartCounting, gm.gameState );
		Game.Run( "wait 1" );
		Assert.Equal( States.Play, gm.gameState );
		Assert.False( home.goStartCounter.activeSelf );

		int lane = home.grandpa.currentTrack;
		// A tap during Play moves grandpa to another lane.
		Game.Run( "tap" );
		Assert.NotEqual( lane, home.grandpa.currentTrack );

		// Laps is read only once the state is Killed, because every record of the result below is
		// compared against that value.
		Assert.True( Game.WaitFor( () => gm.gameState == States.Killed, 120 ) );
		int laps = gm.laps;
		// The lap count must be stored as the track score, both in memory and after a reload, and
		// be reported to the track 2 leaderboard. The new-high-score banner is expected exactly
		// when at least one lap was made.
		Assert.Equal( laps, gm.gamePrefs.Player.GetTrackScore( 1 ) );
		Assert.Equal( laps, Game.Restart().gamePrefs.Player.GetTrackScore( 1 ) );
		Assert.Contains( "[social] score " + laps + " to LEADERBOARD_TRACK_2_ID", Game.Output );
		Assert.Equal( laps > 0, home.goNewHighScore.activeSelf );
		// Just over 2 seconds after the end the game is back in the menu, and the interstitial
		// must be logged before the banner returns.
		Game.Run( "wait 2.1" );
		Assert.Equal( States.Menu, gm.gameState );
		Assert.True( home.goMainMenu.activeSelf );
		Assert.Equal( laps.ToString(), Game.Text( "txtLastResults" ) );
		Assert.Contains( "[ads] interstitial\n[ads] banner shown", Game.Output.Replace( "\r", "" ) );

		// Back pressed after the countdown returns straight to the menu with the in-game menu
		// hidden.
		Game.Run( "click PlayGameBtn", "wait 3.2", "back", "wait 0.1" );
		Assert.Equal( States.Menu, gm.gameState );
		Assert.True( home.goMainMenu.activeSelf );
		Assert.False( home.goGameMenu.activeSelf );
	}

	[Fact]
	public void RaceLap()
	{
		HomeGUI home = Game.Start( 2 );
		// The 3.1 second wait gets past the countdown, so the tween is running before its speed is
		// sampled.
		Game.Run( "click PlayGameBtn", "wait 3.1" );
		TweenInterpolator tween = home.grandpa.tweenInterpolator;
		float speed = tween.speed;
		// With laps preset to 2 the label reads 3 after OnLap, so OnLap counts the lap itself. It
		// must also speed up the tween and play the round sound.
		gm.laps = 2;
		home.grandpa.OnLap();
		Assert.Equal( "3", Game.Text( "LapCount" ) );
		Assert.True( tween.speed > speed );
		Assert.Contains( UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying && s.clip.name == "round" );
	}

	[Fact]
	public void Settings()
	{
		HomeGUI home = Game.Start();
		Game.Run( "click SettingsButton" );
		Assert.True( home.goSettingsDialog.activeSelf );
		// A fresh start offers the ad-free button and hides restore purchases.
		Assert.True( home.goAdFreeBtn.activeSelf );
		Assert.False( home.goRestorePurchasesBtn.activeSelf );
		Assert.Equal( "Music ON", Game.Text( "txtMusic" ) );

		// Each music toggle flips the label and stops or restarts the menu music at once.
		Game.Run( "click MusicToggle" );
		Assert.Equal( "Music OFF", Game.Text( "txtMusic" ) );
		Assert.False( Game.Music.isPlaying );
		Game.Run( "click MusicToggle" );
		Assert.True( Game.Music.isPlaying );

		// After the audio toggle and a 1 second wait, playing the button clip must leave no source
		// playing it.
		Game.Run( "click AudioToggle", "wait 1" );
		Assert.Equal( "Audio OFF", Game.Text( "txtAudio" ) );
		AudioManager.Instance.PlayClip( home.acButton );
		Assert.DoesNotContain( UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying && s.clip == home.acButton );

		Game.Run( "click Credits" );
		Assert.True( home.goCreditsDialog.activeSelf );
		Game.Run( "click CreditsExit" );
		Assert.False( home.goCreditsDialog.activeSelf );
		// Link buttons each write a [url] line, and those lines are what the test matches.
		Game.Run( "click FacebookLink", "click TwitterLink", "click MoreGames", "click Rate" );
		Assert.Contains( "[url] https://www.facebook.com/100000000000000", Game.Output );
		Assert.Contains( "[url] https://www.twitter.com/ixdano", Game.Output );
		Assert.Contains( "[url] market://search?q=ixdano", Game.Output );
		Assert.Contains( "[url] market://details?id=com.ixdano.grandparally", Game.Output );
		Game.Run( "click SettingsExit" );
		Assert.False( home.goSettingsDialog.activeSelf );

		// Reopening settings after ad-free is set must hide the ad-free button, so its visibility
		// is refreshed each time the dialog opens.
		gm.gamePrefs.Player.SetAdFree( true );
		Game.Run( "click SettingsButton" );
		Assert.False( home.goAdFreeBtn.activeSelf );
	}

	[Fact]
	public void GooglePlayGames()
	{
		HomeGUI home = Game.Start();
		// While signed in, the leaderboard dialog offers sign-out, and signing out clears
		// Authenticated and closes the dialog.
		Game.Run( "click OpenLeaderboardDialog" );
		Assert.Equal( "Google Play Games is enabled", Game.Text( "txtLeaderboardNote" ) );
		Assert.True( home.goSignOutBtn.activeSelf );
		Game.Run( "click LeaderboardBtn", "click AchievementsBtn", "click SignOutBtn" );
		Assert.Contains( "[social] leaderboards shown", Game.Output );
		Assert.Contains( "[social] achievements shown", Game.Output );
		Assert.False( gm.Authenticated );
		Assert.False( home.goLeaderboardDialog.activeSelf );

		// Once signed out, the note changes, the leaderboard button stops being interactable and
		// sign-in is offered; signing in from the dialog restores Authenticated.
		Game.Run( "click OpenLeaderboardDialog" );
		Assert.StartsWith( "To see leaderboards", Game.Text( "txtLeaderboardNote" ) );
		Assert.False( home.goLeaderboardBtn.GetComponent<UnityEngine.UI.Button>().interactable );
		Assert.True( home.goSignInBtn.activeSelf );
		Game.Run( "click ExitLeaderboardDialog" );
		Assert.False( home.goLeaderboardDialog.activeSelf );
		Game.Run( "click OpenLeaderboardDialog", "click SignInBtn" );
		Assert.True( gm.Authenticated );

		// Ending a 30-lap race on track 1 must post to the track and grand prize leaderboards and
		// unlock the good-record and gold achievements but not silver.
		gm.laps = 30;
		home.SetGameEnd();
		Assert.Contains( "[social] score 30 to LEADERBOARD_TRACK_1_ID", Game.Output );
		Assert.Contains( "[social] achievement ACHIEVEMENT_TRACK_GOOD_RECORD_ID", Game.Output );
		Assert.Contains( "[social] score 30 to LEADERBOARD_GRAND_PRIZE_WINNER_ID", Game.Output );
		Assert.Contains( "[social] achievement ACHIEVEMENT_GOLD_ID", Game.Output );
		Assert.DoesNotContain( "ACHIEVEMENT_SILVER_ID", Game.Output );
	}

	[Fact]
	public void AdFreePurchase()
	{
		HomeGUI home = Game.Start();
		// Without the item owned, buying shows the failure note and ad-free stays off.
		Game.Run( "click BuyAdFree" );
		Assert.Equal( "Unable to make purchase.\nPlease try again", home.txtShopNote.text );
		Assert.False( gm.gamePrefs.Player.AdFree );
		Game.Run( "click ExitShopNote" );
		Assert.False( home.goShopNoteDialog.activeSelf );

		// The Killed state brings the touch buttons into play, and each wait lets a dialog finish
		// sliding. Once the store has answered, its dialog shows Active with no Connecting object.
		gm.gameState = States.Killed;
		Game.Run( "tap SettingsBtn", "wait 1", "tap AdFreeBtn", "wait 1" );
		Assert.True( Game.Find( "Active" ).activeSelf );
		Assert.Null( Game.Find( "Connecting" ) );
		Game.Run( "tap ShopBuyAdFreeBtn" );
		Assert.Equal( "Unable to make purchase.\nPlease try again", Game.Text( "Note" ) );
		// The restore button starts hidden, so the test shows it by hand to reach the restore
		// path.
		GameObject restore = home.goDialogs[2].GetComponent<AdFreeDlg>().goRestoreBtn;
		restore.SetActive( true );
		Game.Run( "tap RestoreAdFreeBtn" );
		Assert.Equal( "Restore failed!\nPlease try again!", Game.Text( "Note" ) );
		Game.Run( "tap ShopContinueBtn", "wait 2" );
		Assert.False( home.goDialogs[2].activeSelf );

		// With the item owned, opening the store dialog reports it as already purchased, turns
		// ad-free on and hides the ad-free button; restore then succeeds.
		OnePF.OpenIAB.SetOwned( "sku_ad_free" );
		Game.Run( "tap AdFreeBtn", "wait 1" );
		Assert.Equal( "Already Purchased.\nThank you!", Game.Text( "Note" ) );
		Assert.True( gm.gamePrefs.Player.AdFree );
		Assert.False( home.goAdFreeBtn.activeSelf );
		restore.SetActive( true );
		Game.Run( "tap RestoreAdFreeBtn" );
		Assert.Equal( "Restore succeeded.\nThank you!", Game.Text( "Note" ) );

		// On a fresh start with the item owned, the settings buy path succeeds. The flag survives
		// a reload, ads are disabled and a later ShowBanner logs nothing.
		home = Game.Start();
		OnePF.OpenIAB.SetOwned( "sku_ad_free" );
		Game.Run( "click SettingsButton", "click BuyAdFree" );
		Assert.Equal( "Purchase succeeded.\nThank you!", home.txtShopNote.text );
		Assert.True( Game.Restart().gamePrefs.Player.AdFree );
		Assert.False( home.goAdFreeBtn.activeSelf );
		Assert.Contains( "[ads] disabled", Game.Output );
		IxdanoSDK.AdManager.Instance.ShowBanner();
		Assert.DoesNotContain( "[ads] banner shown", Game.Output );
	}

	[Fact]
	public void TouchButtons()
	{
		HomeGUI home = Game.Start();
		// In the starting state the touch SettingsBtn is ignored; after the state is set to Killed
		// the same tap opens dialog 0.
		Game.Run( "tap SettingsBtn" );
		Assert.False( home.goDialogs[0].activeSelf );

		gm.gameState = States.Killed;
		gm.gamePrefs.Player.SetScore( 5 );
		Game.Run( "tap SettingsBtn", "wait 1" );
		Assert.True( home.goDialogs[0].activeSelf );
		Game.Run( "tap RateBtn", "tap GPlusSignOutBtn" );
		Assert.Contains( "[url] market://details?id=com.ixdano.grandparally", Game.Output );
		Assert.False( gm.Authenticated );
		Assert.False( home.goSettingsGSignOut.activeSelf );
		// A press shrinks the button to 0.98 and release restores 1. The action fires on release
		// and turns music off.
		Game.Touch( "MusicBtn", TouchPhase.Began );
		Assert.Equal( 0.98f, Game.Find( "MusicBtn" ).transform.localScale.x );
		Game.Touch( "MusicBtn", TouchPhase.Ended );
		Assert.Equal( 1f, Game.Find( "MusicBtn" ).transform.localScale.x );
		Assert.False( gm.gamePrefs.Settings.MusicOn );
		Assert.Equal( "Music OFF", home.txtMusic.text );

		// PlayButton is ignored while the settings dialog is still open, so the state stays
		// Killed.
		Game.Run( "tap PlayButton" );
		Assert.Equal( States.Killed, gm.gameState );

		// Credits open as dialog 1 on top of settings, and the CC BY link logs its url.
		Game.Run( "tap AudioBtn", "tap FBLinkBtn", "tap CreditsBtn", "wait 1" );
		Assert.False( gm.gamePrefs.Settings.AudioOn );
		Assert.Contains( "[url] https://www.facebook.com/100000000000000", Game.Output );
		Assert.True( home.goDialogs[1].activeSelf );
		Game.Run( "tap CCBYLnk", "tap CreditsExitBtn", "wait 2" );
		Assert.Contains( "[url] https://creativecommons.org/licenses/by/3.0/", Game.Output );
		Assert.False( home.goDialogs[1].activeSelf );
		Game.Run( "tap SettingsExitBtn", "wait 2" );
		Assert.False( home.goDialogs[0].activeSelf );
		Game.Run( "tap GPlusSignInBtn", "tap LeaderboardBtn", "tap AchievementsBtn" );
		Assert.True( gm.Authenticated );
		Assert.Contains( "[social] leaderboards shown", Game.Output );
		Assert.Contains( "[social] achievements shown", Game.Output );

		// With every dialog closed, PlayButton starts the countdown.
		Game.Run( "tap PlayButton" );
		Assert.Equal( States.StartCounting, gm.gameState );
	}

	[Fact]
	public void BackKey()
	{
		HomeGUI home = Game.Start();
		// Back closes dialogs in a fixed order (credits, settings, track select, leaderboard, shop
		// note), not the reverse of opening. After each press the dialogs still active must equal
		// the tail of that list.
		Game.Run( "click SettingsButton", "click Credits", "click ChangeTrack", "click OpenLeaderboardDialog" );
		home.OpenShopNote( "note" );
		GameObject[] order = { home.goCreditsDialog, home.goSettingsDialog, home.goSelectTrackDialog, home.goLeaderboardDialog, home.goShopNoteDialog };
		for( int i = 0; i < order.Length; i++ )
		{
			Game.Run( "back" );
			Assert.Equal( order.Skip( i + 1 ).ToArray(), order.Where( d => d.activeSelf ).ToArray() );
		}
		// With no dialog left, the next back quits, and the save file deleted just before must
		// have been written again on the way out.
		Assert.False( Program.quit );

		System.IO.File.Delete( Game.SaveFile );
		Game.Run( "back" );
		Assert.True( Program.quit );
		Assert.True( System.IO.File.Exists( Game.SaveFile ) );
	}

	[Fact]
	public void SaveAndLoad()
	{
		Game.Start();
		GamePrefs prefs = gm.gamePrefs;
		// Score, ad-free, music and last track are set and saved, then each is checked after the
		// reload.
		prefs.Player.SetTrackScore( 2, 7 );
		prefs.Player.SetAdFree( true );
		prefs.Settings.ToggleMusic();
		prefs.LastSelectedTrack = 3;
		gm.Save();
		GameManager again = Game.Restart();
		Assert.Equal( 7, again.gamePrefs.Player.GetTrackScore( 2 ) );
		Assert.Equal( 7, again.gamePrefs.Player.TotalScore() );
		Assert.True( again.gamePrefs.Player.AdFree );
		Assert.False( again.gamePrefs.Settings.MusicOn );
		Assert.Equal( 3, again.SelectedTrack );

		// A pause alone must write the changed score to disk, as the reload shows.
		prefs.Player.SetTrackScore( 0, 4 );
		Game.Run( "pause" );
		Assert.Equal( 4, Game.Restart().gamePrefs.Player.GetTrackScore( 0 ) );

		// After InitializeGamePrefs, the reload finds no score and no ad-free.
		gm.InitializeGamePrefs();
		again = Game.Restart();
		Assert.Equal( 0, again.gamePrefs.Player.TotalScore() );
		Assert.False( again.gamePrefs.Player.AdFree );
	}

	[Fact]
	public void AdPolicy()
	{
		Game.Start();
		// The timed ad check refuses at 39.9 seconds after adStartTime and allows at 40, and
		// ad-free refuses every ad at any time.
		Assert.True( gm.CanShowAds() );
		Assert.False( gm.CanShowChartBoostAd( gm.adStartTime + 39.9f ) );
		Assert.True( gm.CanShowChartBoostAd( gm.adStartTime + 40f ) );
		gm.gamePrefs.Player.SetAdFree( true );
		Assert.False( gm.CanShowAds() );
		Assert.False( gm.CanShowChartBoostAd( gm.adStartTime + 100f ) );
	}

	[Fact]
	public void ScreenHelpers()
	{
		HomeGUI home = Game.Start();
		// At start the GUI camera size is 3.6 and the main camera size is 5.
		Assert.Equal( 3.6f, home.guiCamera.orthographicSize, 3 );
		Assert.Equal( 5f, Camera.main.orthographicSize, 3 );
		// The main camera fits the RightMarker: size = x * height / width, so 12 * 720 / 1280 =
		// 6.75.
		Game.Find( "RightMarker" ).transform.position = new Vector3( 12, 0, 0 );
		SceneManager.RunFrame();
		Assert.Equal( 12f * 720 / 1280, Camera.main.orthographicSize, 3 );
		CameraScript cameraScript = home.guiCamera.GetComponent<CameraScript>();
		// useUpdate lets CameraScript refit during a frame. It stays on for the one frame at
		// 800x600 and is off again before checking, so restoring the resolution doesn't refit.
		// That frame gives the main camera 12 * 600 / 800 = 9, the GUI camera 3, and the main menu
		// a scale of 800 / 1024 = 0.78125.
		cameraScript.useUpdate = true;
		UnityEngine.Screen.SetResolution( 800, 600, false );
		SceneManager.RunFrame();
		UnityEngine.Screen.SetResolution( 1280, 720, false );
		cameraScript.useUpdate = false;
		Assert.Equal( 12f * 600 / 800, Camera.main.orthographicSize, 3 );
		Assert.Equal( 3f, home.guiCamera.orthographicSize, 3 );
		Assert.Equal( 800f / 1024f, home.goMainMenu.transform.localScale.x, 3 );

		// PlayBtn bounces, so its scale changes within 0.2 seconds.
		Transform bounce = Game.Find( "PlayBtn" ).transform;
		float scale = bounce.localScale.x;
		Game.Run( "wait 0.2" );
		Assert.NotEqual( scale, bounce.localScale.x );

		// Help text fades from alpha 0 to about 0.5 after 1 second and 1 after 3, then hides
		// itself within 3.1 more.
		home.goHelpTxt.SetActive( true );
		TextMesh help = home.goHelpTxt.GetComponent<TextMesh>();
		Assert.Equal( 0f, help.color.a );
		Game.Run( "wait 1" );
		Assert.Equal( 0.5f, help.color.a, 1 );
		Game.Run( "wait 2" );
		Assert.Equal( 1f, help.color.a );
		Assert.True( Game.WaitFor( () => !home.goHelpTxt.activeSelf, 3.1f ) );

		// When enabled, the dialog panel starts at y = 8, slides down to about 0 while the
		// background fades in, and SlideOut deactivates it and logs an interstitial.
		DialogSlide slide = home.goDialogs[0].GetComponent<DialogSlide>();
		SpriteRenderer background = slide.goBackground.GetComponent<SpriteRenderer>();
		slide.gameObject.SetActive( true );
		Assert.Equal( 8f, slide.goObjToMove.transform.localPosition.y );
		Assert.True( Game.WaitFor( () => slide.goObjToMove.transform.localPosition.y < 0, 1 ) );
		Game.Run( "wait 2" );
		Assert.InRange( slide.goObjToMove.transform.localPosition.y, -0.1f, 0.1f );
		Assert.True( background.color.a > 0.9f );
		slide.SlideOut();
		Assert.True( Game.WaitFor( () => !slide.gameObject.activeSelf, 3 ) );
		Assert.Contains( "[ads] interstitial", Game.Output );
	}

	[Fact]
	public void Sound()
	{
		HomeGUI home = Game.Start();
		Game.Run( "wait 2" );
		AudioManager audio = AudioManager.Instance;
		int pool = audio.maxCount;
		// The loop plays maxCount + 1 clips, one more than the pool holds, and the pool must grow
		// by one: with maxCount 4, five calls leave it at 5.
		for( int i = 0; i <= pool; i++ )
			audio.PlayClip( AudioManager.AudioSX.Button );
		Assert.Equal( pool + 1, audio.maxCount );
		// The positioned clip's source must sit at the given point (y = 2).
		audio.PlayClipAtPoint( home.acSwap, new Vector3( 1, 2, 0 ) );
		Assert.Contains( UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying && s.clip == home.acSwap && s.transform.position.y == 2 );

		// With audio off, neither play call may leave any source other than GameMusic playing.
		gm.gamePrefs.Settings.ToggleAudio();
		Game.Run( "wait 2" );
		audio.PlayClip( AudioManager.AudioSX.Button );
		audio.PlayClipAtPoint( AudioManager.AudioSX.Button, Vector3.zero );
		Assert.DoesNotContain( UnityEngine.Object.FindObjectsOfType<AudioSource>(), s => s.isPlaying && s.gameObject != Game.Find( "GameMusic" ) );

		// ChangeMusic swaps the music source's clip and keeps it playing.
		home.gameMusicManager.ChangeMusic( home.acPlay );
		Assert.Equal( "play", Game.Music.clip.name );
		Assert.True( Game.Music.isPlaying );
	}

	[Fact]
	public void Track1Riders()
	{
		// A track 1 race with the first three enemies active and the last three held back. Enemy 1
		// starts boosted at maxSpeed times boostMultipler.
		HomeGUI home = Game.RaceTrack1();
		PlayerScript player = home.goPlayer.GetComponent<PlayerScript>();
		EnemyScript[] enemies = home.goEnemys.Select( e => e.GetComponent<EnemyScript>() ).ToArray();
		Assert.Equal( new[] { true, true, true, false, false, false }, home.goEnemys.Select( e => e.activeSelf ) );
		Assert.True( home.goPlayer.activeSelf );
		Assert.Equal( enemies[1].maxSpeed * enemies[1].boostMultipler, enemies[1].currentSpeed );

		float t = player.t;
		// After a tap and 2 seconds the player has advanced, gm.playerT mirrors player.t, and the
		// player sits on a lane radius of 6 or 6.6, within 0.2.
		Game.Run( "tap", "wait 2" );
		Assert.True( player.t > t );
		Assert.Equal( player.t, gm.playerT );
		float radius = player.transform.position.magnitude;
		Assert.True( System.Math.Abs( radius - 6f ) < 0.2f || System.Math.Abs( radius - 6.6f ) < 0.2f );
		// Enemy 0 runs at maxSpeed, while enemy 1's boost has fallen off to below it.
		Assert.Equal( enemies[0].maxSpeed, enemies[0].currentSpeed );
		Assert.True( enemies[1].currentSpeed < enemies[1].maxSpeed );

		// Enemies change lanes on their own: within 10, at least one of the first three must move
		// its radius by more than 0.3.
		float[] radii = enemies.Take( 3 ).Select( e => e.transform.position.magnitude ).ToArray();
		Assert.True( Game.WaitFor( () => enemies.Take( 3 ).Where( ( e, i ) => System.Math.Abs( e.transform.position.magnitude - radii[i] ) > 0.3f ).Any(), 10 ) );

		// Laps 1 to 4 each get one frame so the lap rules run. With enemy 0 then put half a lap
		// from the player, the fourth enemy becomes active.
		for( gm.laps = 1; gm.laps <= 4; gm.laps++ )
			SceneManager.RunFrame();
		enemies[0].t = ( gm.playerT + 0.5f ) % 1f;
		SceneManager.RunFrame();
		Assert.True( home.goEnemys[3].activeSelf );
	}

	[Fact]
	public void SecondScene()
	{
		Game.Start();
		// Program.Start(true) must greet with the scene 2 text, both in the log and in the GUI
		// labels.
		Program.Start( true );
		Assert.Contains( "[gui] Hello scene 2", Game.Output );
		Assert.Contains( "Hello scene 2", GUI.labels );
	}

	[Fact]
	public void StoreKey()
	{
		// The key is the start of the three phrase strings joined, as long as the level data.
		string texts = Strings.phaseStr1 + Strings.phaseStr2 + Strings.phaseStr3;
		Assert.Equal( texts.Substring( 0, GameConsts.Level.data.Length ), gm.Key() );
	}
}
