using UnityEngine;

/// <summary>
/// On the "GameMusic" object: plays the music track, unless music is off.
/// </summary>
[RequireComponent (typeof(AudioSource))]
public class GameMusicScript : MonoBehaviour {

	public void ChangeAudioTrack(AudioClip clip) {
		AudioSource source = GetComponent<AudioSource>();
		source.clip = clip;

		if(GameManager.Instance.gamePrefs.Settings.MusicOn) {
			source.Play();
		}
	}
}
