/*
 * Tracks whether the renderer is visible through Unity's visibility callbacks and resets
 * startAdjustCamera to true on each start and enable.
 */
using UnityEngine;

public class CameraAdjust : MonoBehaviour {

	public GameObject goCamAdjust;
	public bool isVisible;
	public bool zoomOut;
	public int step;

	public float adjustSpeed = 5f;
	public bool startAdjustCamera = true;

	void Start() {
		startAdjustCamera = true;			
	}
	void OnEnable() {
		startAdjustCamera = true;
	}

	void OnBecameVisible() {
		isVisible = true;
	}
	void OnBecameInvisible() {
		isVisible = false;
	}

}
