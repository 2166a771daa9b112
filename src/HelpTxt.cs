/*
 * Fades a TextMesh in, holds it for ShowTime seconds, fades it out and then deactivates the
 * object; each enable restarts from fully transparent with state 1.
 */
using UnityEngine;

public class HelpTxt : MonoBehaviour
{
	public float ShowTime = 2.0f;
	public float fadeSpeed = 0.5f;

	private TextMesh tm;
	private float runTimer;
	private Color col;

	public int state;

    void OnEnable()
    {
		runTimer = 0.0f;
		tm = GetComponent<TextMesh>();
		col = tm.color;
		col.a = 0.0f;
		tm.color = col;
		state = 1;
    }

	void Update()
	{
		if( state == 1 )
		{
			// States are 1 fading in, 2 holding, 3 fading out and 0 done. At fadeSpeed 0.5, each
			// fade takes two seconds.
			col.a += fadeSpeed*Time.deltaTime;
			if( col.a >= 1.0f )
			{
				col.a = 1.0f;
				state = 2;
			}
			tm.color = col;
		}
		else if( state == 2 )
		{
			runTimer += Time.deltaTime;
			// wait
			if( runTimer >= ShowTime )
				state=3;
		}
		else if( state == 3 )
		{
			col.a -= fadeSpeed*Time.deltaTime;
			if( col.a <= 0.0f )
			{
				col.a = 0.0f;
				state = 0;
				gameObject.SetActive( false );
			}
			tm.color = col;
		}
	}
}
