using UnityEngine;

/// <summary>
/// Counts 3, 2, 1 on its text mesh, one a second, then starts play and hides itself.
/// </summary>
public class StartCounter : MonoBehaviour {

	public int startCount = 3;

	private TextMesh tm;
	private int count;
	private float timer;

	void OnEnable() {
		tm = GetComponent<TextMesh>();
		count = startCount;
		timer = 0f;
		tm.text = count.ToString();
	}

	void Update() {
		timer += Time.deltaTime;

		if(timer >= 1f) {
			timer -= 1f;
			count--;

			if(count > 0) {
				tm.text = count.ToString();
			} else {
				GameManager.Instance.gameState = GameManager.GameStates.Play;
				gameObject.SetActive(false);
			}
		}
	}
}
