/*
 * Plays sound effects through a pool of child objects that each carry an AudioSource, so several
 * clips can overlap. Awake keeps the first instance as the static singleton, builds pooledAmount
 * copies of the prefab under this object and keeps them across scene loads. Each of the four play
 * methods takes the first pooled source that is not playing, moves it, sets the clip and plays it.
 * When all sources are busy and willGrow is set, it adds one more copy. Playback is skipped while
 * the cached GameManager reports audio off, so GameManager.Instance must exist when this Awake
 * runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
 
[RequireComponent (typeof(AudioSource))]
public class AudioManager : MonoBehaviour {
	
	/// <summary>
	/// Index constants for the int overloads; Button selects clips[0].
	/// </summary>
	public class AudioSX {
		public const int Button 	= 0;
	}

	/// <summary>
	/// Set by the first AudioManager to wake; any later one destroys its own object.
	/// </summary>
	private static AudioManager _instance = null;

	public static AudioManager Instance {
		get { return _instance; }
	}

	
	/// <summary>
	/// Prefab cloned into the pool; each clone is read with GetComponent&lt;AudioSource&gt;(), so
	/// it needs one.
	/// </summary>
	public GameObject pooledObject;
	public AudioClip[] clips;
	public int pooledAmount = 5;
	public bool willGrow = true;
	/// <summary>
	/// Largest pool size reached, raised in Awake and on each growth; with maxCount 3 and
	/// pooledAmount 5 it becomes 5.
	/// </summary>
	public int maxCount;
	
	List<GameObject> pooledObjects;
	
	private GameManager gm;

	private int i1;
	
	// Use this for initialization
	void Awake(){
			
		// Returns before the pool is built, so a duplicate creates no sources.
		if(_instance != null && _instance != this){
			Destroy (gameObject);
			return;
		}
		else _instance = this;
		
		// create grow out list
		pooledObjects = new List<GameObject>();

		for(int i=0; i < pooledAmount; i++){
			GameObject obj = Instantiate(pooledObject);
			obj.transform.parent = transform;
			obj.SetActive(true);
			pooledObjects.Add (obj);
		}

		DontDestroyOnLoad(gameObject);

		maxCount = Mathf.Max (maxCount, pooledObjects.Count);

		gm = GameManager.Instance;
	}
	
	public void PlayClipAtPoint(int index, Vector3 pos){
		
		// An index at or beyond clips.Length plays nothing.
		if(index < clips.Length){
			if(gm.IsAudioOn()){
				// The first free source wins, and a source that is still playing is never cut off.
				for(i1=0; i1 < this.pooledObjects.Count; i1++){
					if(!this.pooledObjects[i1].GetComponent<AudioSource>().isPlaying){
						this.pooledObjects[i1].transform.position = pos;
						this.pooledObjects[i1].GetComponent<AudioSource>().clip = clips[index]; 
						this.pooledObjects[i1].GetComponent<AudioSource>().Play();
						return;
					}
				}
				
				// With every source busy and willGrow false, the sound is dropped.
				if(willGrow){
					GameObject obj = Instantiate(pooledObject);
					obj.transform.parent = transform;
					pooledObjects.Add (obj);
					obj.transform.position = pos;
					obj.GetComponent<AudioSource>().clip = clips[index]; 
					obj.GetComponent<AudioSource>().Play();
					maxCount = Mathf.Max (maxCount, pooledObjects.Count);
				}
			}
		}
	}
	

	public void PlayClip(int index){
		
		if(index < clips.Length){
			if(gm.IsAudioOn()){
				for(i1=0; i1 < this.pooledObjects.Count; i1++){
					if(!this.pooledObjects[i1].GetComponent<AudioSource>().isPlaying){
						this.pooledObjects[i1].transform.position = Vector3.zero;
						this.pooledObjects[i1].GetComponent<AudioSource>().clip = clips[index]; 
						this.pooledObjects[i1].GetComponent<AudioSource>().Play();
						return;
					}
				}
				
				if(willGrow){
					GameObject obj = Instantiate(pooledObject);
					obj.transform.parent = transform;
					pooledObjects.Add (obj);
					obj.transform.position = Vector3.zero;
					obj.GetComponent<AudioSource>().clip = clips[index]; 
					obj.GetComponent<AudioSource>().Play();
					maxCount = Mathf.Max (maxCount, pooledObjects.Count);
				}
			}
		}
	}
	
	
	
	public void PlayClip(AudioClip clip){
		
		if(clip != null){
			if(gm.IsAudioOn()){
				for(i1=0; i1 < this.pooledObjects.Count; i1++){
					if(!this.pooledObjects[i1].GetComponent<AudioSource>().isPlaying){
						this.pooledObjects[i1].transform.position = Vector3.zero;
						this.pooledObjects[i1].GetComponent<AudioSource>().clip = clip; 
						this.pooledObjects[i1].GetComponent<AudioSource>().Play();
						return;
					}
				}
				
				if(willGrow){
					GameObject obj = Instantiate(pooledObject);
					obj.transform.parent = transform;
					pooledObjects.Add (obj);
					obj.transform.position = Vector3.zero;
					obj.GetComponent<AudioSource>().clip = clip; 
					obj.GetComponent<AudioSource>().Play();
					maxCount = Mathf.Max (maxCount, pooledObjects.Count);
				}
			}
		}
	}
	
	
	
	public void PlayClipAtPoint(AudioClip clip, Vector3 pos){
		
		if(clip != null){
			if(gm.IsAudioOn()){
				for(i1=0; i1 < this.pooledObjects.Count; i1++){
					if(!this.pooledObjects[i1].GetComponent<AudioSource>().isPlaying){
						this.pooledObjects[i1].transform.position = pos;
						this.pooledObjects[i1].GetComponent<AudioSource>().clip = clip; 
						this.pooledObjects[i1].GetComponent<AudioSource>().Play();
						return;
					}
				}
				
				if(willGrow){
					GameObject obj = Instantiate(pooledObject);
					obj.transform.parent = transform;
					pooledObjects.Add (obj);
					obj.transform.position = pos;
					obj.GetComponent<AudioSource>().clip = clip; 
					obj.GetComponent<AudioSource>().Play();
					maxCount = Mathf.Max (maxCount, pooledObjects.Count);
				}
			}
		}
	}
}
