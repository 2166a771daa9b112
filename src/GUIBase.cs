/*
 * Runs a touch-driven UI: each frame it reads a single touch, presses a button under the finger
 * when the touch begins, and fires OnButtonPressed with that button's name when it is released
 * over the same collider. OnButtonPressed looks at the name and opens or closes dialogs, toggles
 * settings, opens links or starts purchase calls. Subclasses can override the virtual input hooks.
 * In Start, dialogs from goDialogs are registered and given their configured z, and the closable
 * ones are kept sorted by z so CheckDialogClose closes the lowest-z active one first. Game state
 * is saved on quit and when the app pauses.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GUIBase : MonoBehaviour
{
	public Camera guiCamera;
	public LayerMask uiLayerMask;

	public Text txtAudio;
	public Text txtMusic;

	public Vector3 btnPressScale = new Vector3( 0.98f, 0.98f, 0.98f );

	/// <summary>
	/// buttonHit and goS carry the pressed button from CheckButtonDown to CheckButtonUp, and both
	/// are cleared whenever a new press starts.
	/// </summary>
	protected bool	buttonHit = false;
	protected GameObject goS;

	public AudioClip btnAudio;

	// go dialogs
	public GameObject[]			goDialogs;
	// scene dialogs
	private Dictionary<GUISettings.DialogId, GameObject>	sceneDialogs;					
	private List<GameObject>								sceneDialogsCloseOrder;


	protected virtual void Start()
	{		
		InitSceneDialogs();
	}

	protected virtual void Update()
	{
		// Only single-finger input is handled, and frames with two or more touches are ignored
		// entirely.
		if( Input.touchCount == 1 )
		{
			Touch fg = Input.GetTouch( 0 );
			if( fg.phase == TouchPhase.Began )
			{
				CheckButtonDown( fg.position );
			}
			else if( fg.phase == TouchPhase.Ended )
			{
				CheckButtonUp( fg.position );
			}
			else if( fg.phase == TouchPhase.Moved )
			{
				InputMoved( fg.position );
			}
		}
	}

	protected virtual void InputMoved( Vector3 pos )
	{
	}

	protected virtual bool CheckButtonDown( Vector3 pos )
	{
		buttonHit = false;
		goS = null;

		// The screen position goes through guiCamera so the overlap test runs in the UI's world
		// space, and only colliders on uiLayerMask are considered.
		Vector3 worldPos = guiCamera.ScreenToWorldPoint( pos );
		Collider2D coll = Physics2D.OverlapPoint( worldPos, uiLayerMask );

		if( coll != null )
		{
			// A "BtnBlocker" collider swallows the touch: it returns true but leaves buttonHit
			// false, so the release that follows does nothing.
			if( coll.tag == "BtnBlocker" )
				return true;

			if( coll.tag == "UIButton" )
			{
				goS = coll.transform.gameObject;

				if( goS != null )
				{
					buttonHit = true;
					// The press is shown by scaling the button to btnPressScale, and the scale
					// goes back to Vector3.one on release.
					goS.transform.localScale = btnPressScale;
					return true;
				}
			}
		}

		return false;
	}

	protected virtual void CheckButtonUp( Vector3 pos )
	{
		// A release with no recorded press is ignored.
		if( buttonHit )
		{
			Vector3 worldPos = guiCamera.ScreenToWorldPoint( pos );
			buttonHit = false;
	
			if( goS != null )
			{
				Collider2D coll = Physics2D.OverlapPoint( worldPos, uiLayerMask );
				if( coll != null)
				{
					// The click counts only when the finger is lifted over the same object it
					// pressed, so sliding off cancels it, while the scale is still restored below.
					if( goS == coll.transform.gameObject && goS != null )
					{
						AudioManager.Instance.PlayClip( btnAudio );

						OnButtonPressed( goS.name );
					}
				}

				// The scale is reset and goS cleared whether or not the click fired.
				goS.transform.localScale = Vector3.one;			
				goS = null;
			}
		}
	}

	protected virtual void OnButtonPressed( string name )
	{
		// Buttons are matched by GameObject name, so renaming one in the scene unbinds it, and
		// unknown names do nothing.
		switch( name )
		{
			case "SettingsExitBtn":
				{
					CloseDialog( GUISettings.DialogId.Settings );

					// Leaving settings from the pause menu resumes play, and from anywhere else an
					// interstitial ad is requested.
					if( GameManager.Instance.gameState == GameManager.GameStates.PauseMenu )
					{
						GameManager.Instance.gameState = GameManager.GameStates.Play;
					}
					else
					{
						IxdanoSDK.AdManager.Instance.ShowInterstitial();
					}
				}
				break;

			case "RedChiliLnk":
				{
					Application.OpenURL ("http://www.playonloop.com/2012-music-loops/red-chili/");
				}
				break;

			case "PlayOnLoopLnk":
				{
					Application.OpenURL ("http://www.playonloop.com/");
				}
				break;
				
			case "CCBYLnk":
				{
					Application.OpenURL ("https://creativecommons.org/licenses/by/3.0/");
				}
				break;

			case "CreditsBtn":
				{
					OpenDialog( GUISettings.DialogId.Credits );
				}
				break;

			case "CreditsExitBtn":
				{
					CloseDialog( GUISettings.DialogId.Credits );
				}
				break;

			case "MusicBtn":
				{
					GameManager.Instance.ToggleMusic();
					// The label is refreshed after the toggle so it shows the new preference.
					SetMusicText();
				}
				break;

			case "AudioBtn":
				{
					GameManager.Instance.gamePrefs.Settings.ToggleAudio();
					SetAudioText();
				}
				break;
			
			case "FBLinkBtn":
				{
					Application.OpenURL ("https://www.facebook.com/100000000000000");
				}
				break;

			case "TwitterLinkBtn":
				{
					Application.OpenURL ("https://www.twitter.com/ixdano");
				}
				break;

			case "MoreBtn":
				{
					Application.OpenURL ("market://search?q=ixdano");
				}
				break;

			case "AdFreeBtn":
				{
					OpenDialog( GUISettings.DialogId.BuyAdFree );
				}
				break;

			case "AdFreeExitBtn":
				{
					CloseDialog( GUISettings.DialogId.BuyAdFree );
				}
				break;

			// Has the same effect as the dialog's exit button.
			case "ShopContinueBtn":
				{
					CloseDialog( GUISettings.DialogId.BuyAdFree );
				}
				break;

			case "ShopBuyAdFreeBtn":
				{
					OnePF.OpenIAB.purchaseProduct("sku_ad_free", string.Empty);
				}
				break;

			case "RestoreAdFreeBtn":
				{
					OnePF.OpenIAB.restoreTransactions();
				}
				break;					
		}
	}

	public void SetMusicText()
	{
		if( GameManager.Instance.gamePrefs.Settings.MusicOn )
		{
			txtMusic.text = Strings.MusicOn;
		}
		else
		{
			txtMusic.text = Strings.MusicOff;
		}
	}

	public void SetAudioText()
	{
		if( GameManager.Instance.gamePrefs.Settings.AudioOn )
		{
			txtAudio.text = Strings.AudioOn;
		}
		else
		{
			txtAudio.text = Strings.AudioOff;
		}
	}

	protected void OpenDialog( GUISettings.DialogId id )
	{
		// Ids that InitSceneDialogs did not register are ignored.
		if( sceneDialogs.ContainsKey( id ) )
		{
			sceneDialogs[id].SetActive( true );
		}
		else
		{
		}
	}

	protected void CloseDialog( GUISettings.DialogId id )
	{
		if( sceneDialogs.ContainsKey( id ) )
		{
			if( sceneDialogs[id].activeSelf )
			{
				// A dialog with DialogSlide animates out instead of being deactivated at once, and
				// a dialog that is already inactive is left alone.
				DialogSlide diag = sceneDialogs[id].GetComponent<DialogSlide>();
				if( diag != null )
				{
					diag.SlideOut();
				}
				else
				{
					sceneDialogs[id].SetActive( false );
				}
			}
		}
		else
		{
		}
	}

	// dialog actions
	private void InitSceneDialogs()
	{
		// Runs from Start, so OpenDialog, CloseDialog and CheckDialogClose depend on Start having
		// run.
		sceneDialogs = new Dictionary<GUISettings.DialogId, GameObject >();
		sceneDialogsCloseOrder = new List<GameObject>();
		GUISettings.Dialog diagInfo;
		Vector3 dlgPos;

		float maxz = 0.0f;

		for( int i=0; i < goDialogs.Length; ++i )
		{
			// Dialogs whose name GUISettings does not recognise are skipped and keep their z.
			if( GUISettings.GetDialogInfo( goDialogs[i].name, out diagInfo ) )
			{
				dlgPos = goDialogs[i].transform.localPosition;
				dlgPos.z = diagInfo.z;
				goDialogs[i].transform.localPosition = dlgPos;

				if( dlgPos.z > maxz )
					maxz = dlgPos.z;

				// When two dialogs share an id, the first one in goDialogs is kept.
				if( !sceneDialogs.ContainsKey( diagInfo.id ) )
				{
					sceneDialogs.Add( diagInfo.id, goDialogs[i] );

					// add to close order
					if( diagInfo.canClose )
					{
						// Insertion sort by ascending z; the loop runs one step past the end so
						// that a dialog not below any entry is appended. Example: with z values 1
						// and 3 stored, a dialog at z 2 goes in at index 1, giving 1, 2, 3, and an
						// equal z goes after the existing entries.
						for( int j=0; j < sceneDialogsCloseOrder.Count + 1; ++j )
						{
							if( j == sceneDialogsCloseOrder.Count )
							{
								sceneDialogsCloseOrder.Add( goDialogs[i] );
								break;
							}
							else if( dlgPos.z < sceneDialogsCloseOrder[j].transform.localPosition.z )
							{
								sceneDialogsCloseOrder.Insert( j, goDialogs[i] );
								break;
							}
						}
					}
				}
				else
				{
				}
			}
			else
			{
			}
		}
	}

	protected virtual bool CheckDialogClose( out string closedDlgName )
	{
		closedDlgName = string.Empty;

		// Walks the closable dialogs from the lowest z up and acts only on the first active one.
		for( int i=0; i < sceneDialogsCloseOrder.Count; ++i )
		{
			if( sceneDialogsCloseOrder[i].activeSelf )
			{
				DialogSlide diag = sceneDialogsCloseOrder[i].GetComponent<DialogSlide>();
				if( diag != null )
				{			
					// If the slide has already finished (skeneEnd), the dialog is deactivated and
					// false is returned; otherwise a slide-out starts and true is returned. A
					// dialog without DialogSlide is deactivated, returns true and leaves
					// closedDlgName empty.
					closedDlgName = sceneDialogsCloseOrder[i].name;

					if( diag.skeneEnd == true )
					{
						sceneDialogsCloseOrder[i].SetActive( false );
						return false;
					}
					else
					{
						diag.SlideOut();
					}
				}
				else
				{
					sceneDialogsCloseOrder[i].SetActive( false );
				}

				return true;
			}
		}

		return false;
	}

	void OnApplicationQuit()
	{
		GameManager.Instance.Save();
	}

	void OnApplicationPause( bool pauseStatus )
	{
		if( pauseStatus )
		{
			// Saving on pause as well covers an app that is suspended and never gets a quit
			// callback.
			GameManager.Instance.Save();
		}
	}

}
