/*
 * Drives one dialogue window whose behaviour is picked by windowType. OnEnable shows the first
 * entry of texts with a sound, Update advances one entry per Submit press, and once past the last
 * entry some types first call into a talk, boss or final-talk behaviour. CloseWindow then plays
 * the closing sound, triggers the out animation and after 0.15 seconds hands control back through
 * uiControl.CloseActiveWindow. MENUSAVE instead steps through three fixed texts around
 * GameController's Save. texts is cleared on disable, so the caller has to assign it before each
 * enabling.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GeneralWindowControl : MonoBehaviour {

	public enum WindowType{
		
		GENERAL,
		SIGN,
		CUTSCENE,
		TALKCUTSCENE,
		EFFECTCUTSCENE,
		MECHIORCUTSCENE,
		MENUSAVE,
		EFFECT_CUT2,
		LAST_SCENE,
		BCUTSCENE

	}

	public Text textToShow;
	public Animator anim;
	public UIController uiControl;
	public FinalTalkBehaviour ftlk;

	public string[] texts;
	public AudioClip[] clips;
	/// <summary>
	/// Index of the entry shown; reaching texts.Length, one past the last entry, is the signal to
	/// close.
	/// </summary>
	int currentText = 0;
	public EventSystem eventSys;

	public GameObject buttonsMenu;
	public GameObject defaultSelected;
	public GameObject nextArrow;
	/// <summary>
	/// Cleared by CloseWindow, so it must be set again before a MENUSAVE window is opened.
	/// </summary>
	public SpawnParticleBehaviour savePoint;
	public bool waitingTosave = false;

	public TalkBehaviour tlk;
	public BossEventBehaviour btlk;

	public WindowType windowType;


	/// <summary>
	/// Keeps a second close from starting from the same press sequence; CloseWindow clears it right
	/// away.
	/// </summary>
	bool closing;

	void OnEnable(){
		switch(windowType){
			case WindowType.SIGN:
				currentText = 0;
				AudioSource.PlayClipAtPoint(clips [0], Vector3.zero);
				textToShow.text = texts[0];
				break;
				
			// Buttons are shown but nothing is selected until WaitBeforeActivatingButtons selects
			// defaultSelected after 0.3 seconds; Update only saves while that object is selected,
			// so an early Submit does nothing.
			case WindowType.MENUSAVE:
				textToShow.text = texts[0];
				buttonsMenu.SetActive(true);
				nextArrow.SetActive(false);
				StartCoroutine(WaitBeforeActivatingButtons());
				break;
				
			case WindowType.CUTSCENE:
				currentText = 0;
				AudioSource.PlayClipAtPoint(clips [0], Vector3.zero);
				textToShow.text = texts[0];
				nextArrow.SetActive(true);
				break;

			case WindowType.TALKCUTSCENE:
				currentText = 0;
				AudioSource.PlayClipAtPoint(clips [0], Vector3.zero);
				textToShow.text = texts[0];
				nextArrow.SetActive(true);
				break;

			case WindowType.EFFECTCUTSCENE:
				currentText = 0;
				AudioSource.PlayClipAtPoint(clips [0], Vector3.zero);
				textToShow.text = texts[0];
				nextArrow.SetActive(true);
				break;

			case WindowType.MECHIORCUTSCENE:
				currentText = 0;
				AudioSource.PlayClipAtPoint(clips [0], Vector3.zero);
				textToShow.text = texts[0];
				nextArrow.SetActive(true);
				break;

			case WindowType.EFFECT_CUT2:
				currentText = 0;
				AudioSource.PlayClipAtPoint(clips [0], Vector3.zero);
				textToShow.text = texts[0];
				nextArrow.SetActive(true);
				break;

			case WindowType.LAST_SCENE:
				currentText = 0;
				AudioSource.PlayClipAtPoint(clips [0], Vector3.zero);
				textToShow.text = texts[0];
				nextArrow.SetActive(true);
				break;

			case WindowType.BCUTSCENE:
				currentText = 0;
				AudioSource.PlayClipAtPoint(clips [0], Vector3.zero);
				textToShow.text = texts[0];
				nextArrow.SetActive(true);
				break;
		}
	}

	void OnDisable(){
		texts = null;
		buttonsMenu.SetActive(false);
	}

	void Update () {
		
		switch(windowType){
			case WindowType.SIGN:
				// With three texts, the first two presses show entries 1 and 2 with the click
				// sound, and the third makes currentText 3, which equals Length and starts the
				// close; the guard below keeps entries past the end from being indexed.
				if(Input.GetButtonDown("Submit")){
					currentText ++;
					if(currentText < texts.Length){
						AudioSource.PlayClipAtPoint(clips [0], Vector3.zero);
					}
					if(currentText == texts.Length && !closing){
						closing = true;
						StartCoroutine(CloseWindow(true));
					}
				}
				if(currentText < texts.Length){
					textToShow.text = texts[currentText];
				}
				break;
				
			case WindowType.MENUSAVE:
				if(Input.GetButtonDown("Submit")){
					if(EventSystem.current.currentSelectedGameObject == defaultSelected){
						// Comparing the shown text to texts[0] lets the save start only from the
						// prompt step, and clearing the selection keeps later presses from
						// reaching the button.
						if(textToShow.text == texts[0]){
							EventSystem.current.SetSelectedGameObject(null);
							savePoint.StartAnimation();
							AudioSource.PlayClipAtPoint(clips [0], Vector3.zero);
							textToShow.text = texts[1];
							buttonsMenu.SetActive(false);
							StartCoroutine(PlaySavingAnim());
						}
					}
				}
				// texts[2] is shown by PlaySavingAnim once saving is done; the flag keeps this
				// from starting more than one WaitToSave.
				if(textToShow.text == texts[2] && !waitingTosave){
					waitingTosave = true;
					StartCoroutine(WaitToSave());
				}
				break;
				
			case WindowType.CUTSCENE:
				if(Input.GetButtonDown("Submit")){
					currentText ++;
					if(currentText < texts.Length){
						AudioSource.PlayClipAtPoint(clips [0], Vector3.zero);
					}
					if(currentText == texts.Length && !closing){
						closing = true;
						StartCoroutine(CloseWindow(true));
					}
				}
				if(currentText < texts.Length){
					textToShow.text = texts[currentText];
				}
				break;

			case WindowType.TALKCUTSCENE:
				if(Input.GetButtonDown("Submit")){
					currentText ++;
					if(currentText < texts.Length){
						AudioSource.PlayClipAtPoint(clips [0], Vector3.zero);
					}
					if(currentText == texts.Length && !closing){
						closing = true;
						// false is passed on to CloseActiveWindow here, while SIGN, CUTSCENE,
						// MECHIORCUTSCENE and MENUSAVE pass true.
						StartCoroutine(CloseWindow(false));
					}
				}
				if(currentText < texts.Length){
					textToShow.text = texts[currentText];
				}
				break;

			case WindowType.EFFECTCUTSCENE:
				if(Input.GetButtonDown("Submit")){
					currentText ++;
					if(currentText < texts.Length){
						AudioSource.PlayClipAtPoint(clips [0], Vector3.zero);
					}
					if(currentText == texts.Length && !closing){
						closing = true;
						tlk.powerEffectScene();
						StartCoroutine(CloseWindow(false));
					}
				}
				if(currentText < texts.Length){
					textToShow.text = texts[currentText];
				}
				break;

			case WindowType.MECHIORCUTSCENE:
				if(Input.GetButtonDown("Submit")){
					currentText ++;
					if(currentText < texts.Length){
						AudioSource.PlayClipAtPoint(clips [0], Vector3.zero);
					}
					if(currentText == texts.Length && !closing){
						closing = true;
						btlk.FinishBoss();
						StartCoroutine(CloseWindow(true));
					}
				}
				if(currentText < texts.Length){
					textToShow.text = texts[currentText];
				}
				break;

			case WindowType.EFFECT_CUT2:
				if(Input.GetButtonDown("Submit")){
					currentText ++;
					if(currentText < texts.Length){
						AudioSource.PlayClipAtPoint(clips [0], Vector3.zero);
					}
					if(currentText == texts.Length && !closing){
						closing = true;
						tlk.Power2();
						StartCoroutine(CloseWindow(false));
					}
				}
				if(currentText < texts.Length){
					textToShow.text = texts[currentText];
				}
				break;

			case WindowType.LAST_SCENE:
				if(Input.GetButtonDown("Submit")){
					currentText ++;
					if(currentText < texts.Length){
						AudioSource.PlayClipAtPoint(clips [0], Vector3.zero);
					}
					if(currentText == texts.Length && !closing){
						closing = true;
						ftlk.TeleportToLast();
						// The scene index is set before the fader is activated.
						GameController.gameVariables.fader.GetComponent<NewFaderBehaviour>().sceneToLoad = 6;
                        GameController.gameVariables.fader.SetActive(true);
						StartCoroutine(CloseWindow(false));
					}
				}
				if(currentText < texts.Length){
					textToShow.text = texts[currentText];
				}
				break;

			case WindowType.BCUTSCENE:
				if(Input.GetButtonDown("Submit")){
					currentText ++;
					if(currentText < texts.Length){
						AudioSource.PlayClipAtPoint(clips [0], Vector3.zero);
					}
					if(currentText == texts.Length && !closing){
						closing = true;
						tlk.Power2();
						StartCoroutine(CloseWindow(false));
					}
				}
				if(currentText < texts.Length){
					textToShow.text = texts[currentText];
				}
				break;
		}
	}

	/// <summary>
	/// Save runs at once; the 2.5-second wait only delays the completion text.
	/// </summary>
	IEnumerator PlaySavingAnim(){
		GameController.gameVariables.Save();
		yield return new WaitForSeconds(2.5f);
		textToShow.text = texts[2];
		AudioSource.PlayClipAtPoint(clips [0], Vector3.zero);
	}

	IEnumerator WaitToSave(){
		yield return new WaitForSeconds(0.5f);
		StartCoroutine(CloseWindow(true));
	}
	public void SoundSelection(){
		AudioSource.PlayClipAtPoint(clips [0], Vector3.zero);
	}

	public void Close(bool setPlay){
		StartCoroutine(CloseWindow(setPlay));
	}

	/// <summary>
	/// closing is reset and currentText set back to 0 here, so the window is ready for its next
	/// opening.
	/// </summary>
	IEnumerator CloseWindow(bool setplay){
		closing = false;
		AudioSource.PlayClipAtPoint(clips [1], Vector3.zero);
		anim.SetTrigger("WindowOut");
		savePoint = null;
		yield return new WaitForSeconds(0.15f);
		currentText = 0;
		uiControl.CloseActiveWindow(setplay);
	}

	IEnumerator WaitBeforeActivatingButtons(){
		yield return new WaitForSeconds(0.3f);
		EventSystem.current.SetSelectedGameObject(defaultSelected);
	}
}
