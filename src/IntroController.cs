/*
 * Plays the intro as a timed coroutine: after 5 seconds the first text fades out, 3 seconds later
 * the second text fades in, 32 seconds after that the fader runs, the text is hidden and the
 * camera jumps to the scene, and 5 seconds later the text box appears, about 46 seconds in all.
 * Update drives both fades through flags and lets Escape skip straight to scene 1.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class IntroController : MonoBehaviour {

	public enum Scene{
		NULL,
		INTRO
	}

	public AudioSource audioS;

	public Camera main_camera;
	public GameObject scene;
	public SplashBehaviour fader;
	public Scene currentScene;

	public Text introText;
	public CanvasGroup introTextCanvas;
	public GameObject textBox;
	public Text textBoxText;

	public GameObject goblin;
	public GameObject knight;
	public GameObject portal1;
	public GameObject portal2;

	int textIndex;

	[HideInInspector]public bool canGetInput;

	private string introText1 = "Chapter 1: \n\nThe Knight wants to be a wizard.";
	private string introText2 = "20 years after the 'Wars of Fire' there is peace in the realms, however, the losses of war can´t be forgotten.\n\nArtuo the 'White Knight' can't sleep anymore; too many memories, so much loneliness, but then he found a spell book maybe... the secret lies there.\n\nAfter invoking a familiar of his own and a Red Goblin no less, ready he was, to travel into the Dream land.";
	public string introText3 = "But space and time never followed our rules...\n \n Artuo and his familiar ended up in diferent times and places inside the forest...";

	public bool fadeoutText;
	public bool fadeinTextbol;

	// Use this for initialization
	void Start () {
		introText.text = introText1;
		StartCoroutine(IntroScene());
	}

	// Update is called once per frame
	void Update () {
		if(fadeoutText){
			fadeOutText();
		}
		if(fadeinTextbol){
			fadeinText();
		}
		if(Input.GetKey(KeyCode.Escape)){
			skipIntro();
		}
	}

	IEnumerator IntroScene(){
		yield return new WaitForSeconds(5);
		//intro text intro
		fader.fadeSpeed = 1;
		fadeoutText = true;
		yield return new WaitForSeconds(3);
		introText.text = introText2;
		fadeinTextbol = true;
		// The fade-out has ended about 1 second into the 3-second wait, so the fade-in starts from
		// alpha 0.
		yield return new WaitForSeconds(32);
		fader.fadeOutIntro();
		yield return new WaitForSeconds(1);
		introText.gameObject.SetActive(false);
		moveToScene();
		yield return new WaitForSeconds(5);
		textBox.SetActive(true);
	}

	/// <summary>
	/// Alpha drops by deltaTime each frame, so a full fade takes about 1 second. The group keeps
	/// alpha within 0..1, so the flag ends the fade once alpha reaches 0.
	/// </summary>
	void fadeOutText(){
		if(introTextCanvas.alpha > 0){
			introTextCanvas.alpha -= Time.deltaTime;
		}
		if(introTextCanvas.alpha <= 0){
			introTextCanvas.alpha = 0;
			fadeoutText = false;
		}
	}

	/// <summary>
	/// Mirror of fadeOutText: alpha rises by deltaTime until it reaches 1, then the flag stops the
	/// fade.
	/// </summary>
	void fadeinText(){
		if(introTextCanvas.alpha < 1){
			introTextCanvas.alpha += Time.deltaTime;
		}
		if(introTextCanvas.alpha >= 1){
			introTextCanvas.alpha = 1;
			fadeinTextbol = false;
		}
	}

	void moveToScene(){
		// Keeps the camera's own z so only x and y follow the scene object.
		main_camera.transform.position = new Vector3(scene.transform.position.x,scene.transform.position.y,main_camera.transform.position.z);
	}

	/// <summary>
	/// After 16 seconds hands scene 1 to the fader and sets endingMenu; loadMain is the public
	/// entry that starts it.
	/// </summary>
	IEnumerator loadMainLevel(){
		yield return new WaitForSeconds(16);
		fader.sceneToLoad = 1;
		fader.endingMenu = true;
	}

	public void loadMain(){
		StartCoroutine(loadMainLevel());
	}

	/// <summary>
	/// Escape is checked with GetKey, so holding the key also triggers this.
	/// </summary>
	void skipIntro(){
		audioS.Play();
		Application.LoadLevel(1);
	}
}
