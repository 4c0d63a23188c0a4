/*
 * Waits waitTime seconds in a coroutine started by Start, then fades spChar and spText1 toward
 * white on every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EndingSprites : MonoBehaviour {

	public SpriteRenderer spChar;
	public SpriteRenderer spText1;
	public SpriteRenderer spText2;

	public float waitTime;
	public float fadeSpeed;
	public bool showSprites;
	// Use this for initialization
	void Start () {
		StartCoroutine (ShowSprites ());
	}
	
	// Update is called once per frame
	void Update () {
		if (showSprites) {
			// Lerp closes a fraction deltaTime*fadeSpeed of the remaining gap, so the fade slows
			// as it nears white; for example, fadeSpeed 2 at 60 fps closes about 3% per frame.
			spChar.color = Color.Lerp (spChar.color, Color.white, Time.deltaTime*fadeSpeed);
			spText1.color = Color.Lerp(spText1.color,Color.white,Time.deltaTime*fadeSpeed);
		}
	}
	IEnumerator ShowSprites(){
		yield return new WaitForSeconds (waitTime);
		showSprites = true;
	}
}
