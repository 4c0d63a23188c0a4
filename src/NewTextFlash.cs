using UnityEngine;

public class NewTextFlash : MonoBehaviour {

	public CanvasGroup cv;
	bool fadeIn = false;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (!fadeIn) {
			FadeOut ();
		} else {
			FadeIn ();
		}
	}
	/// <summary>
	/// Alpha moves by one unit per second, so fading out and back in takes about two seconds. The
	/// direction flips once the value reaches its limit, where the group keeps it.
	/// </summary>
	void FadeOut(){
		if (cv.alpha > 0) {
			cv.alpha -= Time.deltaTime;
		}
		if (cv.alpha <= 0) {
			cv.alpha = 0;
			fadeIn = true;
		}
	}
	void FadeIn(){
		if (cv.alpha < 1) {
			cv.alpha += Time.deltaTime;
		}
		if (cv.alpha >= 1) {
			cv.alpha = 1;
			fadeIn = false;
		}
	}
}
