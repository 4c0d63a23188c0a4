using UnityEngine;

public class NoFullScreen : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Checked only once, at start, so any later switch back to full screen is left alone.
		if (Screen.fullScreen) {
			Screen.fullScreen = false;
		}
	}
	// Update is called once per frame
	void Update () {
		
	}
}
