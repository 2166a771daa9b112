/*
 * Sizes the camera to the screen height and, with useUpdate, rescales goGameDisplay each frame.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraScript: MonoBehaviour {

	public bool usePixelPerfect;
	public bool useUpdate;

	private float updatedSize;
	public int screenWidth;
	public int screenHeight;

	public GameObject goGameDisplay;


	// Use this for initialization
	void Start () {
		if(usePixelPerfect){
			// 100 pixels per world unit: a 1080-pixel height gives size 5.4.
			updatedSize = Screen.height / 100f / 2f;
			GetComponent<Camera>().orthographicSize = updatedSize;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(!useUpdate)
			return;

		screenWidth = Screen.width;
		screenHeight= Screen.height;
		updatedSize = Screen.height / 100f / 2f;		
		GetComponent<Camera>().orthographicSize = updatedSize;
		
		// Narrower screens shrink x and y by width/1024, e.g. 768 gives 0.75; wider ones leave the
		// scale as it is.
		if(screenWidth < 1024){
			Vector3 scale = goGameDisplay.transform.localScale;
			scale.x = screenWidth / 1024f;
			scale.y = screenWidth / 1024f;
			goGameDisplay.transform.localScale = scale;
		}

	}
}
