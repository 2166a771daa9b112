/*
 * Adjusts the inherited speed and track index each frame. During play it either holds a timed
 * boost or steers its distance to goNext toward deltaDistanceDef, and after a random interval it
 * may switch track, which starts a new boost.
 */
using UnityEngine;

public class EnemyScript : Oldster {

	protected EnemyScript srNext;

	public float switchTime;
	private float switchInterval;
	public float switchIntervalMin = 5f;
	public float switchIntervalMax = 4f;
	public float switchRange = 0.4f;
	public GameObject goNext;
	public AudioClip[] audioSwitch;

	private int newIndex;

	public float deltaDiff;
	public float acceleration = 1f;
	public float deltaDistanceDef = 3.5f;
	private float pt;
	private Transform trNext;
	// Use this for initialization
	protected override void Start () {
		base.Start();

		switchTime = 0f;
		switchInterval = Random.Range(switchIntervalMin,switchIntervalMax);

		if (goNext != null) {
			srNext = goNext.GetComponent<EnemyScript>();
		}

	}
	protected override void OnEnable () {
		base.OnEnable();
		switchTime = 0f;
		switchIntervalMin = 3f;
		switchIntervalMax = 5f;
		switchInterval = Random.Range(switchIntervalMin,switchIntervalMax);
		if (goNext != null) {
			srNext = goNext.GetComponent<EnemyScript>();
			trNext = goNext.transform;
		}
		// Starting with a full boostTimer means every enable begins with a boost lasting boostTime
		// seconds.
		boostTimer = boostTime;

	}

	public float deltaDistance;
	public float boostTime = 1f;
	public float boostMultipler = 1.2f;
	private float boostTimer;
	// Update is called once per frame
	void Update () {
		if (goNext != null) {
			deltaDistance = Vector3.Distance(tr.position, trNext.position);
			}

		if (gm.gameState != GameManager.GameStates.Play) {
			return;
		}

		// While boosting, speed is maxSpeed times boostMultipler (10 becomes 12), and the switch
		// timer does not advance.
		if (boostTimer > 0f) {
			boostTimer -= Time.deltaTime;
			currentSpeed = maxSpeed * boostMultipler;
			return;
		}

		{
			if (srNext != null) {
				// Speed rises when the distance is above deltaDistanceDef and falls when below,
				// clamped to maxSpeed or minSpeed; at exactly that distance it is left unchanged,
				// so a boosted speed can persist.
				if (deltaDistance > deltaDistanceDef) {
					currentSpeed += (acceleration * Time.deltaTime);
					if (currentSpeed > maxSpeed) {
						currentSpeed = maxSpeed;
					}
				}
				if (deltaDistance < deltaDistanceDef) {
					currentSpeed -= (acceleration * Time.deltaTime);
					if (currentSpeed < minSpeed) {
						currentSpeed = minSpeed;
					}

				}
			} else {
				currentSpeed = maxSpeed;
			}
		}
		switchTime += Time.deltaTime;
		if (switchTime >=switchInterval) {
			pt = gm.playerT;
			// deltaDiff wraps past 1: t=0.2 and pt=0.9 give 0.1+0.2=0.3, which is below
			// switchRange 0.4, so no switch happens.
			if (t > pt) {
				deltaDiff = t - pt;
			} else {
				deltaDiff = (1f - pt) + t;
			}

			if ( (deltaDiff >= switchRange) && (deltaDiff < 0.85f)) {
				switchTime = 0f;
				// Integer Random.Range excludes its maximum, so the new index is 1 or 2;
				// switchTime resets even when the index stays the same.
				newIndex =  Random.Range(1,3);
				if (trackIndex != newIndex) {
					boostTimer = boostTime;
					trackIndex = newIndex;
					AudioManager.Instance.PlayClip(audioSwitch[Random.Range(0, audioSwitch.Length)]);
				}	
			}		
		}
	}



}
