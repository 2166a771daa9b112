/*
 * Animates the scale of goBounceObj, or of this object when none is set, once per frame. While
 * idle and buttonHit is false, x and y each pulse between minSize and maxSize at animSpeed. While
 * goingUp, both grow toward upSize at upSpeed, after which the pulse resumes.
 */
using UnityEngine;

public class BounceButtonScript : MonoBehaviour {

	public float animSpeed = 0.4f;
	public float upSpeed = 1f;
	public Vector3 maxSize = new Vector3(1f, 1f, 1f);
	public Vector3 minSize = new Vector3(0.98f, 0.98f, 1f);
	public Vector3 downSize = new Vector3(0.7f, 0.7f, 1f);
	public Vector3 upSize = new Vector3(1.1f, 1.1f, 1f);

	public bool animateBtn = true;

	public GameObject goBounceObj;
	
	public bool buttonHit;
	private Vector3 currentScale;
	private bool goingUp;
	private bool xUp;
	private bool yUp;
	private Transform tr;

	// Use this for initialization
	void Start () {
		if(goBounceObj != null){
			tr = goBounceObj.transform;
		}else tr = transform;

	}
	
	// Update is called once per frame
	void Update () {
		
		if(goingUp){
			currentScale = tr.localScale;
			if(currentScale.y < upSize.y)
				currentScale.y += upSpeed*Time.deltaTime;
			if(currentScale.x < upSize.x)
				currentScale.x += upSpeed*Time.deltaTime;
			
			// The last step can pass upSize by up to upSpeed*Time.deltaTime; clearing xUp and yUp
			// makes the pulse start by shrinking.
			if(currentScale.y >= upSize.y && currentScale.x >= upSize.x){
				goingUp = false;
				xUp = false;
				yUp = false;
			}
			tr.localScale = currentScale;
			
		}else{
			if(!buttonHit){
				currentScale = tr.localScale;
				
				if(xUp){
					if(currentScale.x <= maxSize.x)
						currentScale.x += animSpeed*Time.deltaTime;
					else xUp = false;
				}else{
					// Ping-pong: once x is at or below minSize, xUp flips and x grows until it
					// passes maxSize, then shrinks again.
					if(currentScale.x > minSize.x)
						currentScale.x -= animSpeed*Time.deltaTime;
					else xUp = true;
				}
				
				
				if(yUp){
					if(currentScale.y <= maxSize.y)
						currentScale.y += animSpeed*Time.deltaTime;
					else yUp = false;
				}else{
					if(currentScale.y > minSize.y)
						currentScale.y -= animSpeed*Time.deltaTime;
					else yUp = true;
				}
				
				tr.localScale = currentScale;
			}
		}
	}
}
