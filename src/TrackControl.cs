using UnityEngine;
using WhiteCat;

/// <summary>
/// One track: its path, lane distance and speeds, and its opponents with their start distances on
/// the path. Only the selected track's object is active; enabling it puts grandpa on this track's
/// menu lap.
/// </summary>
public class TrackControl : MonoBehaviour {

	public GrandpaScript grandpa;
	public BezierPath path;
	public bool reverse;
	public float trackDistance = 0.5f;
	public float menuSpeed = 1f;
	public float gameSpeed = 1f;
	public float opponentSpeed = 0.7f;
	// Grandpa speeds up by speedIncrease every lapsPerSpeedUp laps.
	public int lapsPerSpeedUp = 3;
	public float speedIncrease = 0.1f;

	public OpponentCtrl[] opponents;
	public float[] opponentStarts;

	void OnEnable() {
		UpdateTrack();
	}

	/// <summary>
	/// Grandpa runs the menu lap of this track, with the opponents hidden.
	/// </summary>
	public void UpdateTrack() {
		grandpa.SetUp(path, menuSpeed, trackDistance, reverse);
		grandpa.SetState();

		for(int i=0; i<opponents.Length; i++) {
			opponents[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Readies a race: grandpa at the start, each opponent shown at its start distance.
	/// </summary>
	public void ResetGame() {
		grandpa.SetUp(path, gameSpeed, trackDistance, reverse);
		grandpa.Reset();

		for(int i=0; i<opponents.Length; i++) {
			opponents[i].gameObject.SetActive(true);
			opponents[i].SetUp(path, reverse, opponentSpeed, trackDistance);
			opponents[i].Reset(opponentStarts[i], opponentSpeed);
		}
	}

	/// <summary>
	/// Called at every lap count change.
	/// </summary>
	public void ActionCheck() {
		GameManager gm = GameManager.Instance;

		if(gm.laps > 0 && gm.laps % lapsPerSpeedUp == 0) {
			grandpa.IncreaseSpeed(speedIncrease);
		}
	}
}
