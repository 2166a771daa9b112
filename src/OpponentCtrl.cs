/*
 * Drives an opponent along a Bezier path through a tween interpolator and path driver, and slides
 * its body sideways between lanes at plus and minus lineChangeDistance. SetUp binds the path and
 * lane offset, Reset places it along that path on its current lane, and SetPosition resumes the
 * tween at a normalized time. During Play a random timer arms a lane change, which happens only
 * once grandpaScript allows it at the current position. Swapping then animates the slide over
 * slideDuration seconds; the tween stops in the Killed state and rewinds on disable.
 */
using UnityEngine;
using WhiteCat;

public class OpponentCtrl : MonoBehaviour {
	public AudioClip[] acFunnySounds;

	public GrandpaScript grandpaScript;
	public Transform trBody;
	public TweenInterpolator tweenInterpolator;
	public PathDriver pathDriver;
	public TweenPathDriver tweenPathDriver;
	
	public float minSwapDistance = 2.0f; 

	public float timeToSwapMin = 1.0f;
	public float timeToSwapMax = 0.05f;

	public float maxSlideAngle = 35f;
	public float slideDuration = 0.25f;
	/// <summary>
	/// Lane 1 sits at +lineChangeDistance on the body's local x and lane 2 at its negative.
	/// </summary>
	int currentTrack = 1; // 1: bottom, 2: top

	bool swapping = false;
	float lineChangeDistance;
	GameManager gm;

	float slideTime = 0;
	float slideFrom;
	float slideTo;
	Quaternion tempRotation;
	Quaternion originalLocalRotation;
	
	Vector3 oldsterLocalPosition;
	Vector3 tmpV3;

	float timeToSwap;
	float swapChangeTimer;
	
	void Awake() {
		gm = GameManager.Instance;
		originalLocalRotation = trBody.localRotation;
		oldsterLocalPosition = trBody.localPosition;
	}

	void Update() {
		if(gm.gameState == GameManager.GameStates.Play) {
			
			if(!tweenInterpolator.isPlaying) {
				tweenInterpolator.isPlaying = true;
			}
			
			if(swapping) {
				Swapping();
			} else {
				swapChangeTimer += Time.deltaTime;
				// Once expired the timer stays expired, so the grandpa check repeats every frame
				// until a swap is allowed.
				if(swapChangeTimer >= timeToSwap) {
					if(grandpaScript.CanOpponentSwap(tweenInterpolator.normalizedTime)) {
						SwapTrack();
					}
				}
			}
		}

		if(gm.gameState == GameManager.GameStates.Killed) {

			if(tweenInterpolator.isPlaying) {
				tweenInterpolator.isPlaying = false;	
			}
			
		}
	}

	void OnDisable()
	{
		tweenInterpolator.isPlaying = false;
		tweenInterpolator.normalizedTime = 0;
		pathDriver.location = 0;
	}

	public void SetUp(BezierPath path, bool reverse, float speed, float trackDistance) {		
		tweenInterpolator.isPlaying = false;
		tweenInterpolator.normalizedTime = 0f;

		pathDriver.reverseForward	= reverse;
		pathDriver.path				= path;
		tweenPathDriver.from		= 0;
		tweenPathDriver.to			= path.pathTotalLength;
		pathDriver.location			= 0;
		tweenInterpolator.speed		= speed;

		tweenInterpolator.Replay();

		lineChangeDistance			= trackDistance;
		
	}
	
	public void Reset(float pos, float speed) {
		tweenInterpolator.isPlaying	= false;

		pathDriver.location 		= pos;
		
		// Converts a path distance to tween time: 25 along a 100-long path gives 0.25. Needs SetUp
		// first for the path and lane offset.
		tweenInterpolator.normalizedTime 	= pos / pathDriver.path.pathTotalLength;
		tweenInterpolator.speed			= speed;
		
		
		tmpV3 = trBody.localPosition;
		
		if(currentTrack == 1)
		{
			tmpV3.x = lineChangeDistance;
			
		}
		else
		{
			tmpV3.x = lineChangeDistance * -1;
		}
		
		trBody.localPosition = tmpV3;
		
		ResetSwapChangeTimer();
	}

	void ResetSwapChangeTimer() {
		timeToSwap = Random.Range(timeToSwapMin, timeToSwapMax);
		swapChangeTimer = 0;
	}
	
	public void SetPosition(float normTime, float speed) {
		
		tweenInterpolator.normalizedTime 	= normTime;
		tweenInterpolator.isPlaying	= true;
		tweenInterpolator.speed			= speed;
	}
	
	public void SwapTrack() {

		if(acFunnySounds.Length>0) {
			//check chance
			int probability = Random.Range(0, 100);
			if(probability<50) {
				AudioManager.Instance.PlayClip(acFunnySounds[Random.Range(0, acFunnySounds.Length)]);
			}
		}

		slideTime = 0;

		if(currentTrack == 1)
		{
			// Starts from the current x rather than the lane value, so the slide begins where the
			// body is.
			slideFrom = trBody.localPosition.x;
			slideTo = -1 * lineChangeDistance;
			currentTrack = 2;
		}
		else
		{
			currentTrack = 1;

			slideFrom = trBody.localPosition.x;
			slideTo = lineChangeDistance;
			
		}
		swapping = true;

		ResetSwapChangeTimer();
	}
	void Swapping() {
		// Progress runs 0 to 1 over slideDuration: at 0.25 s and 60 frames a second it takes 15
		// frames, after which the tilt returns to the rotation saved in Awake.
		slideTime += Time.deltaTime / slideDuration;
		
		if(slideTime >= 1) {
			slideTime = 1;
			swapping = false;				
			trBody.localRotation = originalLocalRotation;
		}
		else
		{
			float newRotation = 90f;
			
			if(currentTrack == 1)
				newRotation -= Interpolation.Bell(slideTime) * maxSlideAngle;
			else
				newRotation += Interpolation.Bell(slideTime) * maxSlideAngle;
			
			trBody.localRotation = Quaternion.Euler(90, newRotation, 0);
		}
		
		oldsterLocalPosition.x = Utility.Interpolate(slideFrom, 
		                                             slideTo, 
		                                             slideTime, 
		                                             Interpolation.EaseInEaseOut);
		
		trBody.localPosition = oldsterLocalPosition;
	}
}
