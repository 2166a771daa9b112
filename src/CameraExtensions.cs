/*
 * Sets the main camera's orthographic size so that both trTopMarker's height and trToSnap's x fit
 * on screen. It recomputes only when the screen size, either transform or that x changes.
 */
using UnityEngine;

public class CameraExtensions : MonoBehaviour {

	public Transform trToSnap;
	public Transform trTopMarker;

	public int calculatedWidth;
	public int calculatedHeight;
	public Transform trCalculatedGO;
	public Transform trCalculatedTop;
	public float calculatedX;

	// Update is called once per frame
	void Update () {
		if(trToSnap == null || trTopMarker == null)
			return;
		
		if(Screen.width != calculatedWidth || Screen.height != calculatedHeight ||
			trCalculatedGO != trToSnap || calculatedX != trToSnap.position.x ||
			trCalculatedTop != trTopMarker){
		
			
			float bottom = Mathf.Abs(trTopMarker.position.y);
			// Half-width over aspect gives the needed half-height: x 8 at 1920x1080 gives 4.5.
			float left = trToSnap.position.x / ((float)Screen.width/Screen.height);
			
			Camera.main.orthographicSize = Mathf.Max (bottom, left);
			
			trCalculatedGO = trToSnap;
			calculatedWidth = Screen.width;
			calculatedHeight = Screen.height;			
			calculatedX = trToSnap.position.x;
			trCalculatedTop = trTopMarker;
		}
	}
}
