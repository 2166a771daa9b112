/*
 * Draws a fixed label at the screen's top-left through OnGUI.
 */
using UnityEngine;

public class Demo2 : MonoBehaviour
{
	void OnGUI() {
		GUI.Label(new Rect(5,5,200, 22), "Hello scene 2");
	}
}
