/*
 * Moves a runner along a Bezier path with PathDriver and TweenInterpolator and slides it sideways
 * between two lanes at ±lineChangeDistance. SetUp binds the path and speed and stores the base
 * speed that OnEnable and Reset later restore. In the Menu state the runner loops the path and
 * changes lane at random intervals; in Play, lane changes come from outside calls to SwapTrack. A
 * collision with another runner that is close in path time ends the game, and the lap callbacks
 * count laps into GameManager and HomeGUI.
 */
using UnityEngine;
using WhiteCat;

public class GrandpaScript : MonoBehaviour
{
	public Animator anim;
	public GameObject goCrashParticle;
	public AudioClip goCrashAudio;
	public AudioClip[] goAutchAudio;	
	public AudioClip acRound;

	public Transform trBody;

	public float swapSpeed = 1.0f;
	public float maxSlideAngle = 15.0f;
	public float slideDuration = 0.25f;
	public float minSwapDistance = 0.05f;

	/// <summary>
	/// This is the lane offset in local x: lane 1 sits at +lineChangeDistance and lane 2 at
	/// -lineChangeDistance.
	/// </summary>
	private float lineChangeDistance;
	public float mainMenuTimer = 0;
	public float mainMenuSwapLineTime = 0;
	public int currentTrack = 0;

	public Vector3 posTemp;

	public bool swapping = false;

	public HomeGUI homeGUI;

	private int trackCount = 0;
	private GameManager gm;

	public TweenInterpolator tweenInterpolator;

	private Quaternion originalLocalRotation;
	private Vector3 grandpaLocalPosition;
	private float slideTime = 0;
	private float slideFrom;
	private float slideTo;
	private Quaternion tempRotation;
	
	private float minDistance = 0;
	private float maxDistance = 0;

	private float menuSpeed;

	void Start()
	{
		anim.SetBool("Run", false );
		anim.SetBool("Killed", false );
		originalLocalRotation = trBody.localRotation;
		grandpaLocalPosition = trBody.localPosition;
		gm = GameManager.Instance;
	}

	public void SetState()
	{
		mainMenuTimer = 0.0f;
		mainMenuSwapLineTime = Random.Range( 2.0f, 5.0f );
		// Integer Random.Range excludes its maximum, so this picks lane 1 or 2, and SwapTrack then
		// starts a move to the other lane.
		currentTrack = Random.Range( 1, 3 );
		SwapTrack();
	}

	public void SetLineChangeDistance( float distance )
	{
		lineChangeDistance = distance;
		SwapTrack();
	}

	void OnEnable()
	{
		if( GameManager.Instance.gameState == GameManager.GameStates.Menu )
		{
			// When the object is enabled in the menu, the run restarts from the start of the path
			// at the speed SetUp stored.
			tweenInterpolator.normalizedTime = 0.0f;
			tweenInterpolator.speed = menuSpeed;
			tweenInterpolator.isPlaying = true;
		}
	}

	void OnDisable()
	{		
		tweenInterpolator.isPlaying = false;
		tweenInterpolator.normalizedTime = 0.0f;
		PathDriver pd = GetComponent<PathDriver>();
		pd.location = 0.0f;
	}

	public void SetUp( BezierPath path, float speed, float trackDistance, bool reverse )
	{
		PathDriver pd = GetComponent<PathDriver>();
		TweenInterpolator tw = GetComponent<TweenInterpolator>();
		tw.isPlaying = false;
		tw.normalizedTime = 0.0f;

		pd.reverseForward = reverse;
		pd.path = path;
		pd.location = 0.0f;
		TweenPathDriver tpd = GetComponent<TweenPathDriver>();
		tpd.to = path.pathTotalLength;
		tw.speed = speed;
		// Replay restarts the tween after location is set to 0 and the target to the path's full
		// length, so the whole path is covered from its start.
		tw.Replay();
	
		lineChangeDistance = trackDistance;

		// The base speed is kept so it can be restored after IncreaseSpeed has raised it.
		menuSpeed = speed;
	}

	void Update()
	{
		if( gm.gameState == GameManager.GameStates.Menu )
		{
			anim.SetBool( "Run", true );

			// The tween restarts whenever it stops, so in the menu the runner loops the path
			// without end.
			if( !tweenInterpolator.isPlaying )
			{			
				anim.SetBool("Run", true );
				tweenInterpolator.Replay();
			}

			mainMenuTimer += Time.deltaTime;

			// The menu runner changes lane at a random interval of 2 to 5 seconds.
			if( mainMenuTimer >= mainMenuSwapLineTime )
			{
				mainMenuTimer = 0;
				mainMenuSwapLineTime = Random.Range( 2.0f, 5.0f );
				SwapTrack();
			}

			if( swapping )
				Swapping();
		}

		if( gm.gameState == GameManager.GameStates.Play )
		{
			// After a crash the state is Killed, so neither branch runs and the runner stays
			// stopped.
			if( !tweenInterpolator.isPlaying )
			{
				anim.SetBool( "Run", true );
				tweenInterpolator.Replay();
			}

			if( swapping )
				Swapping();
		}
	}

	public int GetLapCount()
	{
		return trackCount;
	}
	
	private void Swapping()
	{
		posTemp = trBody.localPosition;

		// slideTime goes from 0 to 1 over slideDuration seconds. Example: with slideDuration 0.25
		// at 60 fps, each frame adds about 0.067, so the slide ends after about 15 frames.
		slideTime += Time.deltaTime / slideDuration;

		if ( slideTime >= 1.0f )
		{
			slideTime = 1.0f;
			swapping = false;
			trBody.localRotation = originalLocalRotation;
		}
		else
		{
			// The body leans by Bell(slideTime) * maxSlideAngle around a base yaw of 180, to
			// opposite sides for the two lanes, and snaps back to its original rotation when the
			// slide ends.
			float angle = 180;
			
			if ( currentTrack == 1 )
			{
				angle -= Interpolation.Bell( slideTime ) * maxSlideAngle;
			}
			else
			{
				angle += Interpolation.Bell( slideTime ) * maxSlideAngle;
			}
			
			trBody.localRotation = Quaternion.Euler( 90, angle, 0 );
		}

		// Only x is eased from slideFrom to slideTo, while y and z keep the local position
		// captured in Start.
		grandpaLocalPosition.x = Utility.Interpolate( slideFrom, slideTo, slideTime, Interpolation.EaseInEaseOut );

		trBody.localPosition = grandpaLocalPosition;
	}

	public bool CanOpponentSwap( float normalizedTime )
	{
		// Returns false when the other runner's normalized time lies within minSwapDistance of
		// this one's, treating 0 to 1 as a loop. Example: ours 0.02 with minSwapDistance 0.05
		// gives a window of [0.97, 1] plus [0, 0.07), so 0.99 gives false and 0.5 gives true.
		minDistance = tweenInterpolator.normalizedTime - minSwapDistance;
		maxDistance = tweenInterpolator.normalizedTime + minSwapDistance;

		if( minDistance < 0 )
		{
			if( (normalizedTime >= 1 + minDistance && normalizedTime <= 1 ) || ( normalizedTime < maxDistance && normalizedTime >= 0 ) )
			{
				return false;
			}
			
			return true;
		}
		else if( maxDistance > 1 )
		{
			// The window wraps past 1. Example: ours 0.98 gives [0.93, 1] plus [0, 0.03].
			if( (normalizedTime >= minDistance && normalizedTime <= 1 ) || ( normalizedTime >= 0 && normalizedTime <= maxDistance-1) )
			{
				return false;
			}
			
			return true;
		}
		else
		{
			if( normalizedTime >= minDistance && normalizedTime <= maxDistance )
			{
				return false;
			}
			
			return true;
		}
	}

	public void SwapTrack()
	{
		slideTime = 0;
		
		// Flips the lane and starts the slide from the current x, so a slide already in progress
		// restarts from where the body is now.
		if (currentTrack == 1)
		{
			slideFrom = trBody.localPosition.x;
			slideTo = -lineChangeDistance;
			currentTrack = 2;
		}
		else
		{
			currentTrack = 1;
			slideFrom = trBody.localPosition.x;
			slideTo = lineChangeDistance;
		}
		
		swapping = true;
	}

	public void Reset()
	{
		tweenInterpolator.isPlaying = false;
		tweenInterpolator.speed = menuSpeed;
		PathDriver pd = GetComponent<PathDriver>();
		pd.location = 0.0f;
		
		// Both counters start at -1, so the first lap callback during Play brings them to 0.
		trackCount = -1;
		gm.laps = -1;

		anim.SetBool( "Run", false );
		anim.SetBool( "Killed", false );
		anim.SetTrigger( "Reset" );

		// The runner is placed straight into lane 2 with no slide.
		currentTrack = 2;
		swapping = false;

		grandpaLocalPosition.x = -lineChangeDistance;
		trBody.localPosition = grandpaLocalPosition;
		trBody.localRotation = originalLocalRotation;
		homeGUI.UpdateLapCount( trackCount );

	}

	public void OnLap()
	{
		// Laps count only during Play, and OnArriveAtBeginning does exactly the same.
		if( GameManager.Instance.gameState == GameManager.GameStates.Play )
		{
			AudioManager.Instance.PlayClip( acRound );
			
			gm.laps ++;
			trackCount++;
			homeGUI.UpdateLapCount( trackCount );
		}
	}

	public void OnArriveAtBeginning()
	{
		if( GameManager.Instance.gameState == GameManager.GameStates.Play )
		{
			AudioManager.Instance.PlayClip( acRound );
			
			gm.laps ++;
			trackCount++;
			homeGUI.UpdateLapCount( trackCount );
		}
	}

	void OnCollisionEnter2D( Collision2D coll )
	{
		// The other runner's TweenInterpolator is looked for on the collider's grandparent, and
		// contacts without one are ignored.
		TweenInterpolator ti = coll.transform.parent.parent.GetComponent<TweenInterpolator>();
		if( ti != null )
		{
			// The game ends only when the two runners are close in path time; otherwise the
			// contact has no effect.
			if( !CanOpponentSwap( ti.normalizedTime ) )
			{
				// game end
				homeGUI.SetGameEnd();

				anim.SetBool( "Run", false );
				anim.SetBool( "Killed", true );
				tweenInterpolator.isPlaying = false;

				goCrashParticle.transform.position = trBody.position;
				goCrashParticle.SetActive( true );

				if( AudioManager.Instance != null )
				{
					AudioManager.Instance.PlayClip( goCrashAudio );
					// Two clips are picked at random from goAutchAudio and may be the same clip.
					AudioManager.Instance.PlayClip( goAutchAudio[ Random.Range(0,goAutchAudio.Length) ] );
					AudioManager.Instance.PlayClip( goAutchAudio[ Random.Range(0,goAutchAudio.Length) ] );
				}

				if( gm != null )
				{
					gm.gameState = GameManager.GameStates.Killed;
				}

				// GoMainMenu returns the state to Menu after two seconds.
				Invoke( "GoMainMenu", 2.0f );
			}
		}
		else
		{
		}
	}

	private void GoMainMenu()
	{
		gm.gameState = GameManager.GameStates.Menu;
	} 

	public void IncreaseSpeed( float amount )
	{
		// Adds to the current tween speed, and Reset and the menu OnEnable put back the speed
		// saved by SetUp.
		tweenInterpolator.speed += amount;
	}
}
