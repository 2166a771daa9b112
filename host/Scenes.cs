/*
 * Builds each scene from plain GameObjects: Make creates and places an object under a parent, Add,
 * Label, Mesh and Button add a component on top, and Panel, Slide, Oval, Lane and Runner assemble
 * the larger pieces. BuildHome fills every HomeGUI field and links it to the audio, music, shop,
 * dialog, grandpa, track, opponent, player and enemy objects. It stores Home and Dialogs, which
 * Program reads for clicks, taps and screen snapshots. World objects sit around the origin for the
 * main camera, while HUD buttons and slide dialogs sit around Gui for the GUI camera.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using WhiteCat;

/// <summary>
/// Builds the game's scenes from its own classes, every field filled as the scene files would fill
/// them. Art is blank and sounds are silent clips of a length. The track is in world space around
/// the origin (Main Camera); the touch buttons are on the UI layer around (0, 100) (GUI Camera).
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Layer 5 is Unity's built-in UI layer; taps on it are projected through the GUI camera, and
	/// HomeGUI's mask is built from it.
	/// </summary>
	public const int UILayer = 5;
	/// <summary>
	/// The GUI camera and everything it shows sit 100 units above the track, so the two cameras see
	/// separate objects.
	/// </summary>
	static readonly Vector3 Gui = new Vector3( 0, 100, 0 );

	public static HomeGUI Home;
	/// <summary>
	/// The five HomeGUI panels followed by the three sliding dialogs, in the order BuildHome
	/// concatenates them.
	/// </summary>
	public static GameObject[] Dialogs;

	static GameObject Make( string name, Transform parent = null, float x = 0, float y = 0, float z = 0, bool active = true )
	{
		GameObject go = new GameObject( name );
		// The parent is set before localPosition, so x, y and z are relative to the parent, or to
		// the world when it is null.
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3( x, y, z );
		go.SetActive( active );
		return go;
	}

	static T Add<T>( string name, Transform parent = null, float x = 0, float y = 0, float z = 0, bool active = true ) where T : Component, new()
	{
		return Make( name, parent, x, y, z, active ).AddComponent<T>();
	}

	static Text Label( string name, Transform parent, string text = "" )
	{
		Text t = Add<Text>( name, parent );
		t.text = text;
		return t;
	}

	static TextMesh Mesh( string name, Transform parent, string text = "", bool active = true )
	{
		TextMesh t = Add<TextMesh>( name, parent, 0, 0, 0, active );
		t.text = text;
		return t;
	}

	// A touch button: a collider tagged UIButton on the UI layer.
	static GameObject Button( string name, Transform parent, float x, float y )
	{
		// The z of -0.1 puts the button just in front of its parent plane.
		GameObject go = Make( name, parent, x, y, -0.1f );
		go.tag = "UIButton";
		go.layer = UILayer;
		// The collider is what a tap hits; 1.2 by 0.6 world units is each button's touch area.
		go.AddComponent<Collider2D>().size = new Vector2( 1.2f, 0.6f );
		return go;
	}

	static AudioClip Clip( string name, float length )
	{
		return new AudioClip( name, length );
	}

	// A dialog of HomeGUI's: closed by its CloseDialog trigger, whose clip ends in DeactiveteGO.
	static GameObject Panel( string name, Transform parent )
	{
		// Panels start inactive, and the Animator's CloseDialog event calls DeactiveteGO, which
		// lets AnimDeactive hide the panel when the close clip ends.
		GameObject go = Make( name, parent, 0, 0, 0, false );
		go.AddComponent<Animator>().AddEvent( "CloseDialog", "DeactiveteGO" );
		go.AddComponent<AnimDeactive>();
		return go;
	}

	// A dialog of GUIBase's: a frame that slides down into view over a background that blocks the
	// buttons behind it.
	static DialogSlide Slide( string name, out Transform frame )
	{
		// The dialog is placed at Gui in world space and starts hidden.
		GameObject go = Make( name, null, Gui.x, Gui.y, 0, false );
		GameObject background = Make( "Background", go.transform );
		background.AddComponent<SpriteRenderer>();
		background.tag = "BtnBlocker";
		background.layer = UILayer;
		// A 13 by 8 collider tagged BtnBlocker covers the view behind the frame, so taps there do
		// not reach the buttons under it.
		background.AddComponent<Collider2D>().size = new Vector2( 13, 8 );
		frame = Make( "Frame", go.transform ).transform;
		DialogSlide slide = go.AddComponent<DialogSlide>();
		slide.goObjToMove = frame.gameObject;
		slide.goBackground = background;
		// The frame starts 8 units above its resting point and slides down to local zero.
		slide.startPos = new Vector3( 0, 8, 0 );
		slide.endPos = Vector3.zero;
		slide.slideAudio = Clip( "slide", 0.3f );
		return slide;
	}

	// A closed loop of four cubic Bezier segments around the origin.
	static BezierPath Oval( Transform parent, float rx, float ry )
	{
		// 0.5523 is the usual factor for drawing a quarter ellipse with one cubic Bezier, the
		// handles reaching that fraction of each radius.
		const float k = 0.5523f;
		BezierPath path = Add<BezierPath>( "Path", parent );
		// Thirteen points make four cubic segments sharing their ends: start, two handles and end,
		// three new points per segment after the first; the last point repeats the first, closing
		// the loop.
		path.SetControlPoints(
			new Vector3( rx, 0, 0 ), new Vector3( rx, ry * k, 0 ), new Vector3( rx * k, ry, 0 ),
			new Vector3( 0, ry, 0 ), new Vector3( -rx * k, ry, 0 ), new Vector3( -rx, ry * k, 0 ),
			new Vector3( -rx, 0, 0 ), new Vector3( -rx, -ry * k, 0 ), new Vector3( -rx * k, -ry, 0 ),
			new Vector3( 0, -ry, 0 ), new Vector3( rx * k, -ry, 0 ), new Vector3( rx, -ry * k, 0 ),
			new Vector3( rx, 0, 0 ) );
		return path;
	}

	// The track 1 riders' lane path: points on a closed circle.
	static Transform[] Lane( string name, float radius )
	{
		Transform root = Make( name ).transform;
		// Seventeen points at steps of pi/8 go from angle 0 to 2 pi, so point 16 lands on point 0
		// and the circle closes; with radius 6, point 4 is at (0, 6).
		return Enumerable.Range( 0, 17 ).Select( i => Make( name + "_" + i, root,
			radius * (float)Math.Cos( i * Math.PI / 8 ), radius * (float)Math.Sin( i * Math.PI / 8 ) ).transform ).ToArray();
	}

	/// <summary>
	/// Builds a tweened path rider: the tween drives the root along a path and the body child
	/// carries the lane offset. The collider sits on the body itself, or on a child of it when
	/// colliderOnBody is false.
	/// </summary>
	static GameObject Runner( string name, Transform parent, bool colliderOnBody, out TweenInterpolator tween, out Transform body )
	{
		GameObject go = Make( name, parent );
		tween = go.AddComponent<TweenInterpolator>();
		// One lap takes 10 seconds of tween time unless a script changes it.
		tween.duration = 10f;
		go.AddComponent<PathDriver>();
		go.AddComponent<TweenPathDriver>();
		body = Make( name + "Body", go.transform ).transform;
		Transform collider = colliderOnBody ? body : Make( name + "Collider", body ).transform;
		collider.gameObject.AddComponent<Collider2D>().size = new Vector2( 0.6f, 0.6f );
		return go;
	}

	public static void BuildDemo2()
	{
		// The demo2 scene has only a tagged main camera and the Demo2 component.
		Add<Camera>( "Main Camera", null, 0, 0, -10 ).gameObject.tag = "MainCamera";
		Add<Demo2>( "Demo2" );
	}

	public static HomeGUI BuildHome()
	{
		Camera main = Add<Camera>( "Main Camera", null, 0, 0, -10 );
		main.gameObject.tag = "MainCamera";
		CameraExtensions snap = main.gameObject.AddComponent<CameraExtensions>();
		// The right and top markers are at x 8.5 and y 5 in world space.
		snap.trToSnap = Make( "RightMarker", null, 8.5f ).transform;
		snap.trTopMarker = Make( "TopMarker", null, 0, 5 ).transform;
		main.gameObject.AddComponent<CameraAdjust>();
		Camera guiCamera = Add<Camera>( "GUI Camera", null, Gui.x, Gui.y, -10 );

		AudioClip button = Clip( "button", 0.2f ), menuMusic = Clip( "menu", 60f ), playMusic = Clip( "play", 60f );
		// The AudioSource is added first and AudioManager on the same object.
		AudioManager audio = Make( "AudioManager" ).AddComponent<AudioSource>().gameObject.AddComponent<AudioManager>();
		// The pool's prefab: an asset, so it outlives the scene.
		audio.pooledObject = Make( "PooledAudio" );
		audio.pooledObject.AddComponent<AudioSource>();
		UnityEngine.Object.DontDestroyOnLoad( audio.pooledObject );
		audio.clips = new[] { button };

		GameObject music = Make( "GameMusic" );
		music.AddComponent<AudioSource>().loop = true;
		music.AddComponent<GameMusicScript>();
		GameMusicManagerScript musicManager = Add<GameMusicManagerScript>( "GameMusicManager" );
		musicManager.NewMusic = menuMusic;

		GameObject homeObject = Make( "HomeGUI" );
		// Stored in the static Home at once, so Program can reach it even if a later step throws.
		HomeGUI home = Home = homeObject.AddComponent<HomeGUI>();
		home.googleAnalytics = Add<GoogleAnalyticsV4>( "GoogleAnalytics" );
		home.gameMusicManager = musicManager;
		home.acMenu = menuMusic;
		home.acPlay = playMusic;
		home.acButton = home.btnAudio = button;
		home.acSwap = Clip( "swap", 0.3f );
		home.guiCamera = guiCamera;
		// One bit per layer: layer 5 gives a mask of 32.
		home.uiLayerMask = 1 << UILayer;
		guiCamera.gameObject.AddComponent<CameraScript>().usePixelPerfect = true;

		// The menu and its texts.
		Transform menu = Make( "MainMenu" ).transform;
		home.goMainMenu = menu.gameObject;
		guiCamera.GetComponent<CameraScript>().goGameDisplay = menu.gameObject;
		home.txtCurrentTrack = Label( "txtCurrentTrack", menu );
		home.txtLastResults = Label( "txtLastResults", menu );
		home.txtBestResults = Label( "txtBestResults", menu );
		home.txtTotalCount = Label( "txtTotalCount", menu );
		home.txtVersion = Label( "txtVersion", menu );
		home.goNewTracks = Make( "NewTracks", menu );
		home.txtNewTracksCount = Label( "txtNewTracksCount", home.goNewTracks.transform );
		home.goNewHighScore = Label( "NewHighScore", menu, "NEW HIGH SCORE!" ).gameObject;
		home.imgCurrentTrack = Add<Image>( "TrackPicture", menu );
		// One sprite per track, named track1 to track4, indexed as the tracks are.
		home.sprTracks = Enumerable.Range( 1, 4 ).Select( i => new Sprite( "track" + i ) ).ToArray();
		Add<BounceButtonScript>( "PlayBtn", menu );
		home.goMoreGames = Make( "MoreGamesBtn", menu );
		home.goFBBtn = Make( "FBBtn", menu );
		home.goTwitterBtn = Make( "TwitterBtn", menu );
		home.goGameCircleBtn = Make( "GameCircleBtn", menu );
		home.goGPlusSignIn = Make( "GPlusSignIn", menu );
		home.goShare = Make( "ShareBtn", menu );
		home.goDisableInGame = new[] { Make( "MenuButtons" ) };

		// The race's own display.
		Transform game = Make( "GameMenu" ).transform;
		home.goGameMenu = game.gameObject;
		// The rounds and lap counters are the same text mesh.
		home.goRoundsCount = home.goLapCount = Mesh( "LapCount", game, "0" ).gameObject;
		home.goNewRecord = Make( "NewRecord", game, 0, 0, 0, false );
		home.tmBestScore = Mesh( "BestScore", game );
		// The start counter and help text are inactive and have no parent; HomeGUI is expected to
		// show them when a race begins.
		home.goStartCounter = Mesh( "StartCounter", null, "", false ).gameObject;
		home.goStartCounter.AddComponent<StartCounter>();
		home.goHelpTxt = Mesh( "HelpTxt", null, "TAP TO CHANGE LANE", false ).gameObject;
		home.goHelpTxt.AddComponent<HelpTxt>();

		// HomeGUI's dialogs.
		GameObject settingsPanel = home.goSettingsDialog = Panel( "SettingsPanel", homeObject.transform );
		home.txtMusic = Label( "txtMusic", settingsPanel.transform );
		home.txtAudio = Label( "txtAudio", settingsPanel.transform );
		home.goRestorePurchasesBtn = Make( "RestorePurchasesButton", settingsPanel.transform );
		home.goCreditsDialog = Panel( "CreditsPanel", homeObject.transform );
		Label( "txtCredits", home.goCreditsDialog.transform, "Music: Red Chili by PlayOnLoop.com (CC BY 3.0)" );
		home.goSelectTrackDialog = Panel( "SelectTrackPanel", homeObject.transform );
		home.txtTrackBests = Enumerable.Range( 1, 4 ).Select( i => Label( "txtTrackBest" + i, home.goSelectTrackDialog.transform ) ).ToArray();
		home.goTrackSelectLights = Enumerable.Range( 1, 4 ).Select( i => Make( "TrackLight" + i, home.goSelectTrackDialog.transform ) ).ToArray();
		Transform board = ( home.goLeaderboardDialog = Panel( "LeaderboardPanel", homeObject.transform ) ).transform;
		home.txtLeaderboardNote = Label( "txtLeaderboardNote", board );
		home.goAchievementsBtn = Add<UnityEngine.UI.Button>( "AchievementsButton", board ).gameObject;
		home.goLeaderboardBtn = Add<UnityEngine.UI.Button>( "LeaderboardButton", board ).gameObject;
		home.goSignOutBtn = Make( "SignOutButton", board );
		home.goSignInBtn = Make( "SignInButton", board );
		home.goShopNoteDialog = Panel( "ShopNotePanel", homeObject.transform );
		home.txtShopNote = Label( "txtShopNote", home.goShopNoteDialog.transform );

		// The touch buttons and GUIBase's dialogs.
		Transform hud = Make( "Hud", null, Gui.x, Gui.y ).transform;
		// Each tuple gives a button's name and its x and y relative to the Hud, which is itself at
		// Gui.
		foreach( var (name, x, y) in new[] { ( "SettingsBtn", 5.5f, 3f ), ( "PlayButton", 0f, -2.5f ), ( "LeaderboardBtn", -5.5f, 3f ), ( "AchievementsBtn", -5.5f, 2f ), ( "GPlusSignInBtn", -5.5f, 1f ) } )
			Button( name, hud, x, y );
		Transform frame;
		DialogSlide settings = Slide( "SettingsDialog", out frame );
		settings.showInterstitialAfterSlideOut = true;
		foreach( var (name, x, y) in new[] { ( "SettingsExitBtn", 4f, 2.5f ), ( "CreditsBtn", -3f, 1.5f ), ( "MusicBtn", -1f, 1.5f ), ( "AudioBtn", 1f, 1.5f ), ( "FBLinkBtn", -3f, 0f ), ( "TwitterLinkBtn", -1f, 0f ), ( "MoreBtn", 1f, 0f ) } )
			Button( name, frame, x, y );
		// These three buttons are kept on HomeGUI so it can show or hide them.
		home.goAdFreeBtn = Button( "AdFreeBtn", frame, -3, -1.5f );
		home.goRate = Button( "RateBtn", frame, -1, -1.5f );
		home.goSettingsGSignOut = Button( "GPlusSignOutBtn", frame, 1, -1.5f );
		DialogSlide credits = Slide( "CreditsDialog", out frame );
		foreach( var (name, x, y) in new[] { ( "CreditsExitBtn", 4f, 2.5f ), ( "RedChiliLnk", -2f, 0f ), ( "PlayOnLoopLnk", 0f, 0f ), ( "CCBYLnk", 2f, 0f ) } )
			Button( name, frame, x, y );
		DialogSlide shop = Slide( "BuyAdFreeDialog", out frame );
		AdFreeDlg store = shop.gameObject.AddComponent<AdFreeDlg>();
		// The shop dialog and ShopManager share this button so either can hide it once ads are
		// removed.
		store.goSettingsAdFreeBtn = home.goAdFreeBtn;
		store.goConnecting = Mesh( "Connecting", frame, "Connecting..." ).gameObject;
		store.goActive = Make( "Active", frame );
		store.goAdFreePrice = Mesh( "Price", store.goActive.transform ).gameObject;
		Button( "ShopBuyAdFreeBtn", store.goActive.transform, 0, 0 );
		store.goProcessing = Make( "Processing", frame );
		store.goNote = Mesh( "Note", store.goProcessing.transform ).gameObject;
		store.goContinueBtn = Button( "ShopContinueBtn", frame, 0, -1.5f );
		store.goRestoreBtn = Button( "RestoreAdFreeBtn", frame, 2, -1.5f );
		Button( "AdFreeExitBtn", frame, 4, 2.5f );
		// goDialogs holds only the three sliding dialogs, which GUISettings knows by their object
		// names.
		home.goDialogs = new[] { settings.gameObject, credits.gameObject, shop.gameObject };
		Dialogs = new[] { home.goSettingsDialog, home.goCreditsDialog, home.goSelectTrackDialog, home.goLeaderboardDialog, home.goShopNoteDialog }.Concat( home.goDialogs ).ToArray();

		ShopManager shopManager = Add<ShopManager>( "ShopManager" );
		shopManager.homeGUI = home;
		shopManager.goSettingsAdFreeBtn = home.goAdFreeBtn;

		// Grandpa, who runs the selected track.
		TweenInterpolator tween;
		Transform body;
		// Grandpa's collider is on the body itself.
		GrandpaScript grandpa = home.grandpa = Runner( "Grandpa", null, true, out tween, out body ).AddComponent<GrandpaScript>();
		grandpa.anim = grandpa.gameObject.AddComponent<Animator>();
		grandpa.trBody = body;
		grandpa.tweenInterpolator = tween;
		grandpa.homeGUI = home;
		grandpa.goCrashParticle = Make( "CrashParticle", null, 0, 0, 0, false );
		grandpa.goCrashAudio = Clip( "crash", 1f );
		grandpa.goAutchAudio = new[] { Clip( "autch1", 0.5f ), Clip( "autch2", 0.5f ) };
		grandpa.acRound = Clip( "round", 0.5f );
		// The tween calls OnLap each time grandpa reaches the end of the path.
		tween.onArriveAtEnding = grandpa.OnLap;

		// The four tracks, each with its opponents; only the selected one is made active.
		AudioClip funny = Clip( "funny", 0.5f );
		home.trackControls = new TrackControl[4];
		for( int t = 0; t < 4; t++ )
		{
			// All four tracks start inactive; enabling one runs its OnEnable, which puts grandpa
			// on that track.
			TrackControl track = home.trackControls[t] = Add<TrackControl>( "Track" + ( t + 1 ), null, 0, 0, 0, false );
			track.grandpa = grandpa;
			// Radii grow in x and shrink in y per track: track 1 is 4 by 4, track 4 is 5.5 by 3.1.
			track.path = Oval( track.transform, 4 + t * 0.5f, 4 - t * 0.3f );
			// Tracks 2 and 4 run in reverse.
			track.reverse = t % 2 == 1;
			track.opponents = new OpponentCtrl[3];
			track.opponentStarts = new float[3];
			for( int i = 0; i < 3; i++ )
			{
				OpponentCtrl opponent = track.opponents[i] = Runner( "Opponent" + ( t + 1 ) + "_" + ( i + 1 ), track.transform, false, out tween, out body ).AddComponent<OpponentCtrl>();
				opponent.grandpaScript = grandpa;
				opponent.trBody = body;
				opponent.tweenInterpolator = tween;
				opponent.pathDriver = tween.GetComponent<PathDriver>();
				opponent.tweenPathDriver = tween.GetComponent<TweenPathDriver>();
				opponent.acFunnySounds = new[] { funny };
				// The three opponents start a quarter, half and three quarters of the way along
				// the path, so with grandpa at the start the four are evenly spaced.
				track.opponentStarts[i] = track.path.pathTotalLength * ( i + 1 ) / 4f;
			}
		}
		// Only track 1 gets a finish line.
		Add<FinishLine>( "FinishLine", home.trackControls[0].transform );

		// Track 1's spline riders: the player's and the enemies, on the two lane paths.
		home.trPath1 = Lane( "Path1", 6f );
		home.trPath2 = Lane( "Path2", 6.6f );
		AudioClip round = Clip( "riderRound", 0.5f );
		home.goPlayer = Add<PlayerScript>( "Player", null, 0, 0, 0, false ).gameObject;
		home.goPlayer.GetComponent<PlayerScript>().acRoundAudio = round;
		home.goEnemys = new GameObject[6];
		AudioClip[] switchAudio = { Clip( "switch", 0.3f ) };
		for( int i = 0; i < 6; i++ )
		{
			EnemyScript enemy = Add<EnemyScript>( "Enemy" + i, null, 0, 0, 0, false );
			// The first three enemies start at 0.6, 0.55 and 0.5 of the lap; enemies 3 to 5 start
			// at 0.
			enemy.startT = i < 3 ? 0.6f - i * 0.05f : 0f;
			// Each enemy points to the one made before it; enemy 0 has none.
			enemy.goNext = i > 0 ? home.goEnemys[i - 1] : null;
			enemy.audioSwitch = switchAudio;
			enemy.acRoundAudio = round;
			home.goEnemys[i] = enemy.gameObject;
		}
		return home;
	}
}
