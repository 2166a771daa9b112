/*
 * Moves goObjToMove between startPos and endPos in local space with a damped bounce and fades an
 * optional background sprite. After sliding out it can notify goMsgReceiver, deactivate this
 * object and show an interstitial ad. SlideIn and SlideOut only set up state; Update then moves
 * the object each frame toward targetPos, an offset of endPos or startPos chosen by NewTargetPos,
 * and reverses at each crossing. Neither method starts a new slide while one is running.
 */
using UnityEngine;


public class DialogSlide : MonoBehaviour {

	public bool slideInOnEnable = true;
	public float slidingSpeed= 30;
	public float speedSlowing = 0.5f;
	public float overAmount = 0.4f;
	public float stepDecrease = 0.1f;
	public bool skeneEnd;
	public bool disableObjAfterSlideOut = true;
	public bool showInterstitialAfterSlideOut;
	public bool sendSlideOutMsg = true;

	public float backgroundAlpha = 1f;
	public float backgroundFadingSpeed = 2f;

	public GameObject goObjToMove;
	public Vector3 startPos;
	public Vector3 endPos;
	public GameObject goMsgReceiver;
	public GameObject goBackground;

	public string slideName = "DialogSlide";
	
	private bool slidingIn;
	private bool slidingOut;
	
	/// <summary>
	/// 1 when the y values of startPos and endPos differ, else 2 when x differs, else 0.
	/// </summary>
	private int direction;
	
	
	private Vector3 curPos;
	private Vector3 moveDirection;
	private Vector3 target;

	/// <summary>
	/// Overshoot distance added to the next target; shrinks by stepDecrease at each reversal of a
	/// slide in.
	/// </summary>
	private float iterate;
	private Vector3 targetPos;
	private bool bDown;
	private float currentSpeed;
	
	public AudioClip slideAudio;

	private bool bgFadingIn;
	private bool bgFadingOut;

	private SpriteRenderer srBackground;
	private Color bgColor;

	public bool forceDisable;
	public float forceDisableTime = 1f;

	
	// Use this for initialization
	void OnEnable () {


		if(slideInOnEnable){
			SlideIn();
		}

	}
	
	void OnDisable(){
		CancelInvoke();
	}
	
	
	
	public void SlideIn(){
		
		if(!IsCurrentlySliding()){
		
			
			CheckDirection();
			bgFadingOut = false;
			
			goObjToMove.transform.localPosition = startPos;
			iterate = overAmount;
			bDown = true;
			slidingIn = true;
			NewTargetPos(endPos);
			currentSpeed = slidingSpeed;
			
			
			if(goBackground != null){
				srBackground = goBackground.GetComponent<SpriteRenderer>();
				bgColor = srBackground.color;
				bgColor.a = 0f;
				srBackground.color = bgColor;
				bgFadingIn = true;
			}else bgFadingIn = false;
			
			
		}
		
		// Runs even when a slide is already active and the setup above was skipped.
		if(slideAudio != null && AudioManager.Instance != null)
			AudioManager.Instance.PlayClip(slideAudio);
		
		
		
	}
	
	public void SlideOut(){
		if(!IsCurrentlySliding()){
			
			CheckDirection();
			bgFadingIn = false;	
			
			
			// The first leg of a slide out runs at slidingSpeed*speedSlowing; the leg toward
			// startPos restores full speed.
			currentSpeed = slidingSpeed*speedSlowing;
			iterate = overAmount;
			slidingOut = true;
			bDown = true;
			NewTargetPos(endPos);

			if(goBackground != null){
				srBackground = goBackground.GetComponent<SpriteRenderer>();
				bgFadingOut = true;
			}else bgFadingOut = false;
			
		}
		
		if(slideAudio != null && AudioManager.Instance != null)
			AudioManager.Instance.PlayClip(slideAudio);
		
		if(forceDisable){
			// OnDisable cancels this pending call.
			Invoke("ForceDisableObject", forceDisableTime);
		}
		
	}
	
	
	/// <summary>
	/// Returns false, leaving targetPos unchanged, once iterate is no longer positive. With bDown
	/// the target lies iterate below (vertical) or right of (horizontal) tPos, otherwise above or
	/// left: endPos y 0 and iterate 0.4 give y -0.4.
	/// </summary>
	private bool NewTargetPos(Vector3 tPos){
		if(iterate <= 0){
			return false;
		}
		
		targetPos = tPos;
		
		if(direction == 1){ // vertical sliding
			if(bDown)
				targetPos.y -= iterate;
			else targetPos.y += iterate;
		}else if(direction==2){ // horizontal sliding
			if(bDown)
				targetPos.x += iterate;
			else targetPos.x -= iterate;
		}
		
		moveDirection = targetPos - goObjToMove.transform.localPosition;
		moveDirection.z = 0;
		moveDirection.Normalize();

		return true;
	}
	

	void Update () {

	
		if(bgFadingIn){
			bgColor = srBackground.color;
			if(bgColor.a < backgroundAlpha){
				// Lerps toward full opacity and snaps to backgroundAlpha on the first frame alpha
				// reaches it.
				bgColor.a = Mathf.Lerp(bgColor.a, 1, Time.deltaTime*backgroundFadingSpeed);
				srBackground.color = bgColor;
			}else{
				bgColor.a = backgroundAlpha;
				srBackground.color = bgColor;
				bgFadingIn = false;
			}
		}
		
		if(bgFadingOut){
			bgColor = srBackground.color;
			// A Lerp toward 0 never reaches it, so the fade ends once alpha is below 0.05.
			if(bgColor.a > 0.05f){
				bgColor.a = Mathf.Lerp(bgColor.a, 0, Time.deltaTime*backgroundFadingSpeed);
				srBackground.color = bgColor;
			}else{
				bgFadingOut = false;
				// Reached only if the slide finished first; the end of the slide out covers the
				// other order.
				if(sendSlideOutMsg && !slidingOut && goMsgReceiver != null)
					goMsgReceiver.SendMessage("OnSlidingOutEnd", gameObject, SendMessageOptions.DontRequireReceiver);
				
				if(!slidingOut && disableObjAfterSlideOut){
					gameObject.SetActive(false);
					
					if(showInterstitialAfterSlideOut)
						IxdanoSDK.AdManager.Instance.ShowInterstitial();
				}
			}
		}



		if(slidingIn){
			
			curPos = goObjToMove.transform.localPosition;
			
			// A Lerp over Time.deltaTime moves currentSpeed*deltaTime units along moveDirection,
			// e.g. 0.5 units at speed 30 and 60 frames per second.
			target = moveDirection * currentSpeed + curPos;
			
			goObjToMove.transform.localPosition = Vector3.Lerp(curPos, target, Time.deltaTime);


			if(bDown){
				if( (direction == 1 && goObjToMove.transform.localPosition.y <= targetPos.y) ||
				    (direction == 2 && goObjToMove.transform.localPosition.x >= targetPos.x)){
					// With overAmount 0.4 and stepDecrease 0.1, the overshoots are 0.4, 0.3, 0.2
					// and 0.1. Each leg is slower by speedSlowing, and the slide ends when iterate
					// is no longer positive.
					iterate -= stepDecrease;
					currentSpeed = currentSpeed * speedSlowing;
					
					bDown = false;
					
					if(!NewTargetPos(endPos))
						slidingIn = false;
				}
			}else{
				if( (direction == 1 && goObjToMove.transform.localPosition.y >= targetPos.y) ||
				    (direction == 2 && goObjToMove.transform.localPosition.x <= targetPos.x)){
					iterate -= stepDecrease;
					currentSpeed = currentSpeed * speedSlowing;
					
					bDown = true;
					if(!NewTargetPos(endPos))
						slidingIn = false;
				}
			}
			
		}else if (slidingOut){
			
			curPos = goObjToMove.transform.localPosition;
			
			target = moveDirection * currentSpeed + curPos;
			
			goObjToMove.transform.localPosition = Vector3.Lerp(curPos, target, Time.deltaTime);
			
			
			if(bDown){
				if( (direction == 1 && goObjToMove.transform.localPosition.y <= targetPos.y) ||
				    (direction == 2 && goObjToMove.transform.localPosition.x >= targetPos.x)){
					// The second leg aims 0.1 above (vertical) or left of (horizontal) startPos.
					iterate = 0.1f;
					
					bDown = false;
					
					currentSpeed = slidingSpeed;
					NewTargetPos(startPos);
				}
			}else{
				if( (direction == 1 && goObjToMove.transform.localPosition.y >= targetPos.y) ||
				    (direction == 2 && goObjToMove.transform.localPosition.x <= targetPos.x)){
					
					slidingOut = false;
					
					// If the background is still fading and the object stays active, the fade's
					// end sends the message instead.
					if(sendSlideOutMsg && (!bgFadingOut || disableObjAfterSlideOut) && goMsgReceiver != null)
						goMsgReceiver.SendMessage("OnSlidingOutEnd", gameObject, SendMessageOptions.DontRequireReceiver);
					
					if(disableObjAfterSlideOut){
						gameObject.SetActive(false);
						
						if(showInterstitialAfterSlideOut)
							IxdanoSDK.AdManager.Instance.ShowInterstitial();
					}
				}
			}
			
		}

	}
	
	private bool IsCurrentlySliding(){
		if(slidingIn || slidingOut)
			return true;
		return false;
	}
	
	private void CheckDirection(){
		if(startPos.y != endPos.y)
			direction = 1; // vertial sliding
		else if (startPos.x != endPos.x)
			direction = 2;  // horizontal sliding
		else direction = 0;
	}

	private void ForceDisableObject(){
		gameObject.SetActive(false);
	}
	
	
	
}
