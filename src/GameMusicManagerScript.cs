/*
 * On Awake, switches the object named GameMusic to NewMusic through its GameMusicScript, unless
 * its AudioSource already holds a clip of that name.
 */
using UnityEngine;

public class GameMusicManagerScript : MonoBehaviour {
	public AudioClip NewMusic;
	private GameMusicScript gameMusicScript;
	
	void Awake () {
		
		GameObject goSound = GameObject.Find("GameMusic");
		
		if(goSound != null){
			
			gameMusicScript = goSound.GetComponent<GameMusicScript>();
			
			if(goSound.GetComponent<AudioSource>().clip == null
				|| (goSound.GetComponent<AudioSource>().clip.name != NewMusic.name)){
				
				if(gameMusicScript != null){
					gameMusicScript.ChangeAudioTrack(NewMusic);
				}
			}
		}
	}

	/// <summary>
	/// Uses the script found in Awake.
	/// </summary>
	public void ChangeMusic(AudioClip ac){
		gameMusicScript.ChangeAudioTrack(ac);
	}
	
}
