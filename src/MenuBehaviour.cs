/*
 * Menu panel that, on each enable, selects gobackTogame for navigation input, plays the open sound
 * and refreshes the diamond count and four Locked/Unlocked ability labels from GameController
 * flags. Cancel or Close clears the selection, plays the close sound and asks UIController to
 * close the active window. ExitToWind quits the application.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
public class MenuBehaviour : MonoBehaviour {

	public UIController uiControl;
	public GameObject gobackTogame;
	public GameObject exitTowindows;
	public Text diamonds;
	public Text fireballLocked;
	public Text floatLocked;
	public Text doubleJLocked;
	public Text thunderLocked;

	public AudioClip neg; 
	public AudioClip pos; 

	void Update(){
		if (Input.GetButtonDown ("Cancel")) {
			Close ();
		}
	}

	void OnEnable(){
		// Selecting an object gives keyboard or gamepad navigation a starting point; Close clears
		// it again.
		EventSystem.current.SetSelectedGameObject(gobackTogame);

		AudioSource.PlayClipAtPoint(pos,Vector3.zero);
		diamonds.text = "Diamonds: " + GameController.gameVariables.numOfDiamonds.ToString ();
		// Each label follows one flag: fireball uses haveIgorAwake, double jump uses haveLucaSoul,
		// float uses havePipSoul and thunder uses haveBalthazarPow.
		if (GameController.gameVariables.haveIgorAwake) {
			fireballLocked.color = Color.green;
			fireballLocked.text = "Unlocked";
		} else {
			fireballLocked.color = Color.red;
			fireballLocked.text = "Locked";
		}
		if (GameController.gameVariables.haveLucaSoul) {
			doubleJLocked.color = Color.green;
			doubleJLocked.text = "Unlocked";
		} else {
			doubleJLocked.color =Color.red;
			doubleJLocked.text = "Locked";
		}
		if (GameController.gameVariables.havePipSoul) {
			floatLocked.color = Color.green;
			floatLocked.text = "Unlocked";
		} else {
			floatLocked.color = Color.red;
			floatLocked.text = "Locked";
		}
		if (GameController.gameVariables.haveBalthazarPow) {
			thunderLocked.color = Color.green;
			thunderLocked.text = "Unlocked";
		} else {
			thunderLocked.color = Color.red;
			thunderLocked.text = "Locked";
		}

	}

	public void OnSlected(){
		AudioSource.PlayClipAtPoint (pos, Vector3.zero);
	}
	public void Close(){
		EventSystem.current.SetSelectedGameObject (null);
		AudioSource.PlayClipAtPoint(neg,Vector3.zero);
		uiControl.CloseActiveWindow (true);
	}
	public void ExitToWind(){
		// Application.Quit has no effect inside the Unity editor.
		Application.Quit ();
	}
}
