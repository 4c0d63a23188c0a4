/*
 * Leaves the controls screen on Jump or Escape: behind a 1.5 second fade the camera returns to the
 * main menu, the menu arrow reappears and this screen deactivates.
 */
using UnityEngine;
using System.Collections;

public class ControlsScreen : MonoBehaviour 
{
	public Transform mainMenu;
	public GameObject arrowMenu;
	public Camera mainCamerae;
	public bool canUpdateScene;

	void OnEnable()
	{
		canUpdateScene = true;
	}

	void Update () 
	{
		if(Input.GetButtonDown("Jump") || Input.GetKeyDown(KeyCode.Escape))
		{
			if(canUpdateScene)
			{
				// Cleared first so repeated presses during the fade start only one return.
				canUpdateScene = false;
				StartCoroutine(BackToMain());
			}
		}
	}

	IEnumerator BackToMain()
	{
		GameControl.variables.fadeIn = true;
		yield return new WaitForSeconds(1.5f);
		GameControl.variables.menuMove = true;
		mainCamerae.transform.position = new Vector3(mainMenu.position.x,mainMenu.position.y,mainCamerae.transform.position.z);
		GameControl.variables.fadeOut = true;
		arrowMenu.SetActive(true);
		gameObject.SetActive(false);
	}
}
