/*
 * Moves a racer along one of two Spline lanes by a normalized position t from 0 to 1. OnEnable
 * restarts it at startT on a random lane and records that spot, which the next FixedUpdate snaps
 * back to. Later steps advance along the lane only in the Play state on track 1, wrapping t to 0
 * at the end, and SwapTrack flips the lane.
 */
using UnityEngine;

public class Oldster : MonoBehaviour {
	protected Transform tr;
	protected Quaternion q;
	
	public float maxSpeed = 1;
	public float minSpeed = 0.4f;
	public float currentSpeed = 1; 
	
	public float t;
	public float smoothenssFactor = 100.0f;
	public float startT;	
	public AudioClip acRoundAudio;
	
	protected int trackIndex = 1; // 1 for top

	protected GameManager gm;
	bool resetPos;
	Vector3 rPos;
	
	protected virtual void Start() {

		gm				= GameManager.Instance;
		currentSpeed	= maxSpeed;

		tr				= gameObject.transform;
         
		int pathLength 	= Spline.path1.Length;
		// Maps t to a waypoint index clamped to the last point: with 200 points, t 0.5 gives 100
		// and t 1 gives 199.
		int index 		= Mathf.Min(Mathf.FloorToInt (t * pathLength), pathLength - 1);
		tr.position 	= Spline.path1[index];
		
	}

	protected virtual void OnEnable() {
		if (gm == null) 
		{
			gm = GameManager.Instance;
		}

		tr = gameObject.transform;
		t = startT;
		// Integer Random.Range excludes the upper bound, so the lane is 1 or 2.
		trackIndex = Random.Range(1,3);		
		resetPos = true;
		if(trackIndex==1) {

			int pathLength 	= Spline.path1.Length;
			int index 		= Mathf.Min(Mathf.FloorToInt (t * pathLength), pathLength - 1);
			tr.position 	= Spline.path1[index];
			rPos = Spline.path1[index];
		} else {
			int pathLength 	= Spline.path2.Length;
			int index 		= Mathf.Min(Mathf.FloorToInt (t * pathLength), pathLength - 1);
			tr.position 	= Spline.path2[index];
			rPos = Spline.path2[index];
		}

	}
	
	protected virtual void FixedUpdate() {

		// Only track 1 in this version
		if (gm.SelectedTrack != 1) return;

		if(resetPos) {
			resetPos = false;
			tr.position = rPos;
		} else if(gm.gameState == GameManager.GameStates.Play) {
		
			if(trackIndex==1) {
				tr.position = Spline.MoveOnPath(1, tr.position, ref t, ref q, currentSpeed, smoothenssFactor, EasingType.Linear, true, true);			
				tr.rotation = q; 
			} else {
				tr.position = Spline.MoveOnPath(2, tr.position, ref t, ref q, currentSpeed, smoothenssFactor, EasingType.Linear, true, true);			
				tr.rotation = q; 
			}
			if(t >= 1.0f)
				t = 0f;
		}
		
		
	}
	
	public void SwapTrack() {
		if(trackIndex==1) {
			trackIndex = 2;
		} else {
			trackIndex = 1;
		}	
	}
	
}
