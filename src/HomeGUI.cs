/*
 * Runs the home screen and the race loop around it. Start selects the stored track, fills the
 * result texts and opens the main menu. The Play button hides the menu, resets laps and enables
 * the player and the first enemies. During play, Update steps a lap-based difficulty challenge and
 * spawns queued enemies. When the state returns to Menu, Update restores the menu, hides the
 * racers and shows ads. Dialogs open by being set active and close through their AnimDeactive
 * component, with track numbers 1-based and saved score indices 0-based.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using IxdanoSDK;

public class HomeGUI : GUIBase {
	// Analytics
	public GoogleAnalyticsV4 googleAnalytics;
	
	//public hidden
	//Top Level
	public GameObject goNewTracks;
	public Text txtNewTracksCount;
	public GameObject goRestorePurchasesBtn;
	public GameObject goShopNoteDialog;
	public Text txtShopNote;
	public Text txtLeaderboardNote;
	public GameObject goLeaderboardDialog;	
	public GameObject goAchievementsBtn;	
	public GameObject goLeaderboardBtn;	
	public GameObject goSignOutBtn;	
	public GameObject goSignInBtn;	
	/// <summary>
	/// One label per track, indexed like the saved track scores (track number minus one);
	/// ChangeTrack shows each best lap count, or a dash when that score is 0.
	/// </summary>
	public Text[] txtTrackBests;
	public Text txtCurrentTrack;
	public Text txtLastResults;
	public Text txtBestResults;
	public GameObject goNewHighScore;
	public Text txtTotalCount;
	public GameObject[] goTrackSelectLights;

	//Menu 
	public GameMusicManagerScript gameMusicManager;
	public AudioClip acMenu;
	public AudioClip acPlay;
	public GrandpaScript grandpa;
	public GameObject goStartCounter;
	/// <summary>
	/// One control per track, indexed by track number minus one; PlayTrack keeps only the selected
	/// one active, and the array length sets how many tracks CheckNewTracksIndicator counts.
	/// </summary>
	public TrackControl[] trackControls;
	//Game
	public GameObject[] goDisableInGame;

	
	//Trans
	public AudioClip acButton;
	
	//Secondary
	public GameObject goSettingsDialog;
	public GameObject goCreditsDialog;
	public GameObject goSelectTrackDialog;
	public Sprite[] sprTracks;
	public Image imgCurrentTrack;
	public GameObject goMoreGames;
	public GameObject goFBBtn;
	public GameObject goTwitterBtn;
	public GameObject goGameCircleBtn;
	public GameObject goHelpTxt;
	public GameObject goGPlusSignIn;
	public GameObject goShare;
	public GameObject goSettingsGSignOut;
	public GameObject goRate;
	public Text txtVersion;
	public GameObject goAdFreeBtn;
	public GameObject goLapCount;
	public GameObject goNewRecord;
	public TextMesh tmBestScore;
	

	//Spline
	public Transform[] trPath1;
	public Transform[] trPath2;
	
	public GameObject goRoundsCount;
	private TextMesh tmRoundsCount;
	public GameObject goPlayer;
	public AudioClip acSwap;	

	public GameObject goMainMenu;
	public GameObject goGameMenu;
	/// <summary>
	/// Enemies 0 to 2 start with a track 1 race, while SetTrack1Challenge queues indices 3, 4 and 5
	/// for CheckActivateGo to enable later; enemy 0 is the reference position for those spawns.
	/// </summary>
	public GameObject[] goEnemys;
	
	//Settings Button
	private bool _insideSettingsBtn = false;

	/// <summary>
	/// Index into goEnemys of the enemy waiting to spawn, or -1 when none is queued;
	/// CheckActivateGo only runs while it is 0 or more.
	/// </summary>
	private int iActivateIndex;

	private EnemyScript[] scEnemy;
	private PlayerScript ps;
	private GameManager gm;
	private int lapsCount = 0;

	/// <summary>
	/// Best lap count of the selected track as it stood before the current race, compared against
	/// the race result in UpdateResults.
	/// </summary>
	private int lastHighScore;

	/// <summary>
	/// Lap count at which the next track 1 challenge stage fires; its value also identifies the
	/// stage.
	/// </summary>
	private int nextChallenge; 
	private int updatedLap; // laps have already been used for this challange

	void Awake() {
		gm = GameManager.Instance;
		
		Application.targetFrameRate = -1;
		
		iActivateIndex = -1;
		lapsCount = 0;
		tmRoundsCount = goRoundsCount.GetComponent<TextMesh>();
		
		// Registers the two lanes with Spline under ids 1 and 2, the same ids Oldster passes to
		// Spline.MoveOnPath.
		Spline.SetPath(1, trPath1);
		Spline.SetPath(2, trPath2);

		scEnemy = new EnemyScript[goEnemys.Length];

		for(int i=0; i<goEnemys.Length; i++) {
			scEnemy[i] = goEnemys[i].GetComponent<EnemyScript>();
		}

		if(goGameCircleBtn != null)
			goGameCircleBtn.SetActive(false);
	}
	
	protected override void Start() {
		PlayTrack(GameManager.Instance.SelectedTrack);
		imgCurrentTrack.sprite = sprTracks[GameManager.Instance.SelectedTrack-1];
		txtVersion.text = "Version " + PygmyMonkey.AdvancedBuilder.AppParameters.Get.bundleVersion;

		ps = goPlayer.GetComponent<PlayerScript>();

		base.Start();

		gm.gameState = GameManager.GameStates.Menu;
		goPlayer.SetActive(false);
		goGameMenu.SetActive(false);
		goMainMenu.SetActive(true);

		if (!gm.Authenticated) {
		} 
			
		UpdateTotalScore();
		UpdateResults();

		googleAnalytics.bundleVersion = PygmyMonkey.AdvancedBuilder.AppParameters.Get.bundleVersion;
		googleAnalytics.StartSession();

		CheckNewTracksIndicator();
	}

	/// <summary>
	/// Counts tracks whose saved score is still 0 and shows that count on a badge, hiding it when
	/// there are none; scores 4, 0, 0 show 2.
	/// </summary>
	void CheckNewTracksIndicator()
	{
		int countNewTracks = 0;

		for (int i = 0; i < trackControls.Length; i++) {
			if(gm.gamePrefs.Player.GetTrackScore(i) == 0) {
				countNewTracks++;
			}
		}

		if(countNewTracks>0) {
			goNewTracks.SetActive(true);
			txtNewTracksCount.text = countNewTracks.ToString();
		}
		else {
			goNewTracks.SetActive(false);
		}
	}

	void OnDisable()
	{
		// Unssuscribe from all events
		PlayerData.OnScoreChanged -= HandleOnScoreChanged;
	}
	
	void OnEnable()
	{
		PlayerData.OnScoreChanged += HandleOnScoreChanged;
	}

	// Callbacks
	void HandleOnScoreChanged ()
	{
		tmBestScore.text = "MY BEST: " + gm.gamePrefs.Player.Score.ToString();
	}

	void UpdateTotalScore()
	{
		txtTotalCount.text = gm.gamePrefs.Player.TotalScore().ToString();
	}
	
	/// <summary>
	/// The Menu state with the main menu hidden marks a race that has just ended. This block
	/// restores the menu once, because it reactivates goMainMenu and so fails its own test on later
	/// frames.
	/// </summary>
	protected override void Update() {
		if(gm.gameState == GameManager.GameStates.Menu && !goMainMenu.activeSelf) {
			if(goStartCounter.activeSelf) {
				goStartCounter.SetActive(false);
			}

			gameMusicManager.ChangeMusic(acMenu);

			Debug.Log("Activate Menu " + lapsCount);
			goMainMenu.SetActive(true);
			goGameMenu.SetActive(false);
			trackControls[GameManager.Instance.SelectedTrack-1].UpdateTrack();

			grandpa.Reset();

			goPlayer.SetActive(false);
			DisableAllEnemys();
			
			//show banner every game end
			IxdanoSDK.AdManager.Instance.ShowInterstitial();
			IxdanoSDK.AdManager.Instance.ShowBanner();
			InGameGos(true);
		}

		// During play a changed lap count advances the challenge once, and a queued enemy spawns
		// when CheckActivateGo finds the right gap.
		if(gm.gameState == GameManager.GameStates.Play) {
			if(updatedLap != gm.laps) {
                SetChallenge();
            }
			
			if(iActivateIndex >=0) {
				CheckActivateGo();
			}
		}
		
		// Escape closes the first open dialog in this order; with none open it quits from the menu
		// or, in any other state, switches to Menu, which the restore block handles next frame.
		// The return skips base.Update for this frame.
		if (Input.GetKeyUp(KeyCode.Escape)) {
			if(goCreditsDialog.activeSelf) {
				CreditsExit();
			}
			else if(goSettingsDialog.activeSelf) {
				SettingsExit();
			}
			else if(goSelectTrackDialog.activeSelf) {
				ExitSelectTrack();
			}
			else if(goLeaderboardDialog.activeSelf) {
				ExitLeaderboardDialog();
			}
			else if(goShopNoteDialog.activeSelf) {
				ExitShopNote();
			}
			else if(gm.gameState == GameManager.GameStates.Menu) {
				Application.Quit();		
			} else {
				gm.gameState = GameManager.GameStates.Menu;							
			}
			return;
		}

		base.Update();
	}
	
	/// <summary>
	/// Shows the current lap count, with 0 or less shown as 0, then lets the selected track control
	/// run ActionCheck.
	/// </summary>
	public void UpdateLapCount (int count) {
		if(gm.laps <=0 ) {
			tmRoundsCount.text = "0";
		} else {
			tmRoundsCount.text = gm.laps.ToString();
		}

		trackControls[GameManager.Instance.SelectedTrack-1].ActionCheck();
	}
	
	/// <summary>
	/// Saves only when SetTrackScore returns true, submits the score either way, then refreshes
	/// results so the new-high-score marker compares against the best held before this race.
	/// </summary>
	public void SetGameEnd() {
		if(GameManager.Instance.gamePrefs.Player.SetTrackScore(GameManager.Instance.SelectedTrack-1, gm.laps))
		{
			GameManager.Instance.Save();
		}

		GameManager.Instance.SubmitScore();
		
		UpdateResults();
		googleAnalytics.LogScreen("GR-Main Menu");
	}
	
	
	/// <summary>
	/// Refuses a start while the pointer is over the settings button, as reported through
	/// SettingsBtnEvent, or while any of the five dialogs is open.
	/// </summary>
	bool CanStartGame() {
		if( _insideSettingsBtn || goCreditsDialog.activeSelf || goSettingsDialog.activeSelf || 
		   goSelectTrackDialog.activeSelf || goLeaderboardDialog.activeSelf || goShopNoteDialog.activeSelf) {
			return false;			
		}
		
		return true;
	}
	
	public void SettingsBtnEvent(bool inside) {
		_insideSettingsBtn = inside;
	}
	
	//Main Screen Press
	protected override bool CheckButtonDown(Vector3 pos) {		
		// During play any press swaps lanes for both grandpa and the player and returns false; in
		// the menu every press returns true; other states defer to the base class.
		if(gm.gameState == GameManager.GameStates.Play) {	
			AudioManager.Instance.PlayClip(acSwap);
			grandpa.SwapTrack();
			ps.SwapTrack();
			
			return false;
		} else if(gm.gameState == GameManager.GameStates.Menu) {
			return true;	
		} else {
			return base.CheckButtonDown(pos);
		}
	}
	
	//Settings Button
	public void SettingsButton() {
		AudioManager.Instance.PlayClip(acButton);
		
		SetMusicText();		
		SetAudioText();
		
		if(GameManager.Instance.gamePrefs.Player.AdFree) { 
			goAdFreeBtn.SetActive(false);
		} else {
			if(!goAdFreeBtn.activeSelf)
				goAdFreeBtn.SetActive(true);
		}

		goRestorePurchasesBtn.SetActive(false);
		
		goSettingsDialog.SetActive(true);
		googleAnalytics.LogScreen("GR-Settings");
	}
	
	//Music On, Music Off	
	public void MusicToggle() {
		AudioManager.Instance.PlayClip(acButton);
		GameManager.Instance.ToggleMusic();		
		SetMusicText();
	}
	
	//Audio On, Audio Off
	public void AudioToggle() {
		AudioManager.Instance.PlayClip(acButton);
		
		GameManager.Instance.gamePrefs.Settings.ToggleAudio();
		
		SetAudioText();
	}
	
	public void Credits() {
		AudioManager.Instance.PlayClip(acButton);
		goCreditsDialog.SetActive(true);
		googleAnalytics.LogScreen("GR-Credits");
	}
	
	public void CreditsExit() {
		googleAnalytics.LogScreen("GR-Settings");
		AudioManager.Instance.PlayClip(acButton);
		// CloseDialog is used instead of SetActive(false); Update and CanStartGame treat the
		// dialog as open for as long as its object stays active.
		goCreditsDialog.GetComponent<AnimDeactive>().CloseDialog();
	}
	
	//Opend Ixdano Apps
	public void MoreGames() {
		googleAnalytics.LogScreen("GR-MoreGames");
		AudioManager.Instance.PlayClip(acButton);
		
		Application.OpenURL("market://search?q=ixdano");
	}
	
	//Rate
	public void Rate() {		
		googleAnalytics.LogScreen("GR-Rate");
		AudioManager.Instance.PlayClip(acButton);
		RateApp("market://details?id=com.ixdano.grandparally");
	}

	// Ad Free
	public void BuyAdFree() {
		googleAnalytics.LogScreen("GR-BuyAdFree");
		AudioManager.Instance.PlayClip(acButton);

		// Cloe Dialog
		goSettingsDialog.GetComponent<AnimDeactive>().CloseDialog();

		ShopManager.Instance.PurchaseItem("sku_ad_free");
	}
	
	//Facebook link
	public void FacebookLink() {
		googleAnalytics.LogScreen("GR-Facebook");
		AudioManager.Instance.PlayClip(acButton);
		Application.OpenURL("https://www.facebook.com/100000000000000");
	}
	
	//Twitter link
	public void TwitterLink() {
		googleAnalytics.LogScreen("GR-Twitter");
		AudioManager.Instance.PlayClip(acButton);
		Application.OpenURL("https://www.twitter.com/ixdano");
	}
	
	//Exit Settings Dialog
	public void SettingsExit() {
		googleAnalytics.LogScreen("GR-Main Menu");
		AudioManager.Instance.PlayClip(acButton);		
		goSettingsDialog.GetComponent<AnimDeactive>().CloseDialog();
	}

	void InGameGos(bool state) {
		for(int i=0; i < goDisableInGame.Length; i++) {
			goDisableInGame[i].SetActive(state);
		}
	}
	
	void ActivateTrack1()
	{
		goPlayer.SetActive(true);
		// Enemies from index 3 on are queued by the lap challenge and join later.
		for(int i=0; i<3; i++) {
			goEnemys[i].SetActive(true);
		}
	}

	void ActivateSelectedTrack()
	{
		switch(GameManager.Instance.SelectedTrack)
		{
			case 1:
				ActivateTrack1();
				break;
			case 2:
				break;
		}
	}

	public void PlayGameBtn()
	{
		if(GameManager.Instance.SelectedTrack == 0)
		{
			goSelectTrackDialog.SetActive(true);
		}
		else 
		{
			switch(GameManager.Instance.SelectedTrack)
			{
				case 1:
					googleAnalytics.LogScreen("GR-Track1");
					break;
				case 2:
					googleAnalytics.LogScreen("GR-Track2");
					break;
				case 3:
					googleAnalytics.LogScreen("GR-Track3");
					break;
				case 4:
					googleAnalytics.LogScreen("GR-Track4");
					break;
			}

			gameMusicManager.ChangeMusic(acPlay);

			//inactive banner at game
			IxdanoSDK.AdManager.Instance.HideBanner();

			// Order of a start: hide banner and menu-only objects, enter StartCounting, reset the
			// track control, enable racers, reset laps and challenge, then show the countdown.
			InGameGos(false);
			gm.gameState = GameManager.GameStates.StartCounting;
			trackControls[GameManager.Instance.SelectedTrack-1].ResetGame();
			ActivateSelectedTrack();
			goHelpTxt.SetActive(true);
			goMainMenu.SetActive(false);
			goGameMenu.SetActive(true);
			// With laps 0 and nextChallenge 0, SetChallenge lands on the first stage (2) and
			// records 0 in updatedLap, so Update stays idle until the first lap.
			gm.laps = 0;
			nextChallenge = 0; 
			SetChallenge();
			goStartCounter.SetActive(true);
		}
	}
	
	/// <summary>
	/// Handles buttons by name and passes any name not marked handled to the base class;
	/// GameCircleBtn breaks without marking, so it reaches the base too.
	/// </summary>
	protected override void OnButtonPressed(string name) {
		bool buttonClicked = false;
				
		switch(name) {
			case "SettingsBtn":
				if(GameManager.Instance.gamePrefs.Player.AdFree) { 
					goAdFreeBtn.SetActive(false);
				} else {
					goAdFreeBtn.SetActive(true);
				}
			
				if(GameManager.Instance.gameState == GameManager.GameStates.Play)
					GameManager.Instance.gameState = GameManager.GameStates.PauseMenu;
				
				OpenDialog(GUISettings.DialogId.Settings);
				
				SetMusicText();		
				
				SetAudioText();
				
				if(gm.gamePrefs.Player.Score  < 5) {
					goRate.SetActive(false);
				} else {
					goRate.SetActive(true);
				}

				if(gm.Authenticated) {
					goSettingsGSignOut.SetActive(true);
				}
				else {
					goSettingsGSignOut.SetActive(false);
				}
				
				buttonClicked = true;
				break;
			case "PlayButton":
				PlayGameBtn();	
				buttonClicked = true;
				break;
			case "RateBtn":
				RateApp("market://details?id=com.ixdano.grandparally");
				buttonClicked = true;
				break;
			case "GameCircleBtn":
				break;
			case "GPlusSignInBtn":
				gm.Authenticate();
				buttonClicked = true;
				break;
			case "GPlusSignOutBtn":
				GameManager.Instance.SignOut();
				goSettingsGSignOut.SetActive(false);
				buttonClicked = true;
				break;
			case "LeaderboardBtn":
				gm.ShowLeaderboard();
				buttonClicked = true;
				break;
			case "AchievementsBtn":
				gm.ShowAchievements();
				buttonClicked = true;
				break;
		}
		
		if(!buttonClicked) {
			base.OnButtonPressed(name);
		}
	}
	
	void ButtonSetUp(GameObject go, ref float x) {
		if(go.activeSelf) {
			Vector3 pos = go.transform.localPosition;
			pos.x = x;
			x+=1.6f;
			go.transform.localPosition = pos;
		}
	}
	
	public void OpenLeaderboardDialog() {
		
		if(gm.Authenticated) {			
			goAchievementsBtn.GetComponent<Button>().interactable = true;
			goLeaderboardBtn.GetComponent<Button>().interactable = true;
			txtLeaderboardNote.text = "Google Play Games is enabled";
			goSignOutBtn.SetActive(true);
			goSignInBtn.SetActive(false);				
		} else {
			goAchievementsBtn.GetComponent<Button>().interactable = false;
			goLeaderboardBtn.GetComponent<Button>().interactable = false;
			txtLeaderboardNote.text = "To see leaderboards and achievements sign in Google Play Games";
			goSignOutBtn.SetActive(false);
			goSignInBtn.SetActive(true);
		}
		googleAnalytics.LogScreen("GR-Scores");
		AudioManager.Instance.PlayClip(acButton);
		goLeaderboardDialog.SetActive(true);
	}
	
	public void LeaderboardBtn() {		
		AudioManager.Instance.PlayClip(acButton);
		GameManager.Instance.ShowLeaderboard();
	}
	
	public void AchievementsBtn() {
		AudioManager.Instance.PlayClip(acButton);
		GameManager.Instance.ShowAchievements();
	}
	
	public void SignInBtn() {
		AudioManager.Instance.PlayClip(acButton);
		GameManager.Instance.Authenticate();		
		goLeaderboardDialog.GetComponent<AnimDeactive>().CloseDialog();
	}
	
	public void SignOutBtn() {
		AudioManager.Instance.PlayClip(acButton);
		GameManager.Instance.SignOut();
		goLeaderboardDialog.GetComponent<AnimDeactive>().CloseDialog();
	}
		
	public void ExitLeaderboardDialog() {
		googleAnalytics.LogScreen("GR-Main Menu");
		AudioManager.Instance.PlayClip(acButton);
		goLeaderboardDialog.GetComponent<AnimDeactive>().CloseDialog();
	}

	bool IsLinkOk(string str) {
		if(str!=string.Empty) {			
			return true;
		} 
		
		return false;
	}
	
	/// <summary>
	/// With a lap count of 0 or less, the last result falls back to the saved best for the track.
	/// </summary>
	void UpdateResults() {
		txtCurrentTrack.text = "TRACK #" + gm.SelectedTrack.ToString();

		if(gm.laps <= 0) {
			txtLastResults.text = gm.gamePrefs.Player.GetTrackScore(gm.SelectedTrack-1).ToString();
		}
		else {
			txtLastResults.text = gm.laps.ToString();
		}

		// Uses lastHighScore from before this call, then refreshes it: saved best 5 and a 7-lap
		// race show the marker, and lastHighScore becomes the saved best, 7 if SetTrackScore
		// stored it.
		if(gm.laps > lastHighScore) {
			goNewHighScore.SetActive(true);
		}
		else {
			goNewHighScore.SetActive(false);
		}

		lastHighScore = gm.gamePrefs.Player.GetTrackScore(gm.SelectedTrack-1);

		txtBestResults.text = "YOUR BEST: " + gm.gamePrefs.Player.GetTrackScore(gm.SelectedTrack-1).ToString();
		UpdateTotalScore();

		CheckNewTracksIndicator();
	}
	
	void RateApp(string link) {	
		googleAnalytics.LogScreen("GR-Rate");
		if(link!=string.Empty) {
			Application.OpenURL(link);
		}		
	}
	
	/// <summary>
	/// Steps the lap challenge of the selected track; only track 1 has one.
	/// </summary>
	void SetChallenge() {
		if(gm.SelectedTrack == 1) {
			SetTrack1Challenge();
		}
	}
	
	//Track1 (Level 1) Challenge
	void SetTrack1Challenge() {
		// Recorded first so Update does not call again until the lap count changes; each change
		// advances at most one stage.
		updatedLap = gm.laps;
		// Stages fire as laps reach nextChallenge: laps 2 and 3 add 0.5 player speed; lap 4 queues
		// enemy 3, sets spacing 4 and fixes enemy 0 at speed 1.2; lap 8 queues enemy 4; laps 10 to
		// 16 cut enemy switch intervals by 0.5 (lap 14 adds 0.5 speed); laps 18 to 24 add 0.5
		// speed (1.0 at 20), and lap 18 queues enemy 5 with spacing 3.8; then every second lap
		// adds 0.01.
		if(nextChallenge==0) {
			// After first lap
			nextChallenge = 2;
		}
		else if(nextChallenge==2 || nextChallenge==3) {
			if(gm.laps>=nextChallenge) {
				nextChallenge++;
				goPlayer.GetComponent<PlayerScript>().currentSpeed+=0.5f;
			}		
		}
		else if(nextChallenge==4 && gm.laps>=nextChallenge) {
			//Queue
			iActivateIndex = 3;
			for(int i=1; i<goEnemys.Length; i++) {
				scEnemy[i].deltaDistanceDef = 4f;
			}			
			scEnemy[0].maxSpeed = 1.2f;
			scEnemy[0].currentSpeed = 1.2f;
			
			nextChallenge = 8;
		}
		else if(nextChallenge==8 && gm.laps>=nextChallenge) {
			// Overwriting iActivateIndex replaces any enemy still queued from the lap 4 stage.
			iActivateIndex = 4;
			nextChallenge = 10;
		}
		else if(nextChallenge==10 || nextChallenge==12 || nextChallenge==14 || nextChallenge==16) {
			if(gm.laps>=nextChallenge) {
				if(nextChallenge==14) {
					goPlayer.GetComponent<PlayerScript>().currentSpeed+=0.5f;					
				}
				nextChallenge+=2;
				for(int i=0; i<goEnemys.Length; i++) {	
					scEnemy[i].switchIntervalMax-=0.5f;
					scEnemy[i].switchIntervalMin-=0.5f;	
				}				
			}
			
		}else if(nextChallenge==18 || nextChallenge==20 || nextChallenge==22 || nextChallenge==24) {
			if(gm.laps>=nextChallenge) {
				if(nextChallenge==18) {
					//Activate Fourth
					iActivateIndex = 5;
					for(int i=1; i<goEnemys.Length; i++) {
						scEnemy[i].deltaDistanceDef = 3.8f;
					}
				}
				
				if(nextChallenge==20) {
					goPlayer.GetComponent<PlayerScript>().currentSpeed+=0.5f;
				}
				
				nextChallenge+=2;
				goPlayer.GetComponent<PlayerScript>().currentSpeed+=0.5f;				
				
			}
		}
		else {
			//Never Ending speed
			if(gm.laps>=nextChallenge) {
				nextChallenge+=2;
				goPlayer.GetComponent<PlayerScript>().currentSpeed+=0.01f;
			}
		}
	}
	
	/// <summary>
	/// Spawns the queued enemy once enemy 0 is between 0.4 and 0.7 of a lap ahead of the player,
	/// measured forward on normalized t with wrap-around.
	/// </summary>
	void CheckActivateGo() {
		float activateDelta;
		float playerT = gm.playerT;
		float enemyT = scEnemy[0].t;
		
		if(enemyT>playerT) {
			activateDelta = enemyT - playerT;
		} else {
			// An enemy lower in t is ahead across the wrap: player 0.8 and enemy 0.3 give 1 - 0.8
			// + 0.3 = 0.5.
			activateDelta = 1-playerT+enemyT;	
		}
		
		if(activateDelta>=.4f && activateDelta<.7f) {
			if(iActivateIndex==7) {
				// The new enemy starts 0.2 ahead of enemy 0 (0.1 for index 7), wrapped below 1:
				// enemy 0 at 0.9 gives 1.1, stored as 0.1.
				scEnemy[iActivateIndex].startT = enemyT+.1f;	
			} else {
				scEnemy[iActivateIndex].startT = enemyT+.2f;	
			}
			
			if(scEnemy[iActivateIndex].startT>1)
				scEnemy[iActivateIndex].startT -= 1f;
			goEnemys[iActivateIndex].SetActive(true);
			iActivateIndex = -1;	
		}
	}
			
	void DisableAllEnemys() {
		for(int i=0; i<goEnemys.Length; i++) {
			goEnemys[i].SetActive(false);
		}
	}

	public void ChangeTrack()
	{
		googleAnalytics.LogScreen("GR-ChangeTrack");
		AudioManager.Instance.PlayClip(acButton);

		for(int i = 0; i < goTrackSelectLights.Length; i++) {
			goTrackSelectLights[i].SetActive(false);
		}

		goTrackSelectLights[GameManager.Instance.SelectedTrack-1].SetActive(true);


		for(int i=0; i < txtTrackBests.Length; i++) {

			int lapNumber = GameManager.Instance.gamePrefs.Player.GetTrackScore(i);

			if(lapNumber>0) {
				txtTrackBests[i].text = "YOUR BEST: " + lapNumber.ToString();
			}
			else {
				txtTrackBests[i].text = "YOUR BEST: -";
			}			
		}

		goSelectTrackDialog.SetActive(true);
	}

	public void ExitSelectTrack()
	{
		googleAnalytics.LogScreen("GR-Main Menu");
		// Closes and clicks only when the dialog is open, since PlayTrack calls this even when it
		// was never shown.
		if(goSelectTrackDialog.activeSelf)
		{
			AudioManager.Instance.PlayClip(acButton);
			
			goSelectTrackDialog.GetComponent<AnimDeactive>().CloseDialog();
		}
	}

	public void PlayTrack(int trackNum) {

		// Only the upper end is clamped: 9 with four sprites becomes track 4.
		if(trackNum>sprTracks.Length) {
			trackNum = sprTracks.Length;
		}

		GameManager.Instance.SelectedTrack = trackNum;

		lastHighScore = GameManager.Instance.gamePrefs.Player.GetTrackScore(trackNum-1);
		UpdateResults();

		if(GameManager.Instance.gamePrefs.LastSelectedTrack != trackNum) {
			GameManager.Instance.gamePrefs.LastSelectedTrack = trackNum;
			GameManager.Instance.Save();
		}
		imgCurrentTrack.sprite = sprTracks[GameManager.Instance.SelectedTrack-1];


		// Runs only if the chosen control is inactive, turning every active one off before
		// enabling it, which leaves only the chosen one active.
		if(!trackControls[trackNum-1].gameObject.activeSelf) {
			
			for(int i=0; i<trackControls.Length; i++) {
				if(trackControls[i].gameObject.activeSelf) {
					trackControls[i].gameObject.SetActive(false);
				}
			}

			trackControls[trackNum-1].gameObject.SetActive(true);
		}

		ExitSelectTrack();
	}

	public void OpenShopNote(string msg)
	{
		goShopNoteDialog.SetActive(true);
		txtShopNote.text = msg;
	}

	public void ExitShopNote()
	{
		googleAnalytics.LogScreen("GR-Main Menu");
		AudioManager.Instance.PlayClip(acButton);
		goShopNoteDialog.GetComponent<AnimDeactive>().CloseDialog();
	}

}
