/*
 * Drives the title menu arrow. Up and down keys step it through arrowPosition with wraparound, and
 * Attack or Return starts the coroutine for whichever entry the arrow is on. Every entry coroutine
 * clears GameControl.variables.menuMove, which stops Update from reading input. Most of them then
 * disable this object after handing off to GameControl. Loading first checks for a save file in
 * the persistent data folder.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class MainMenuBehaviour : MonoBehaviour 
{
    public Transform[] arrowPosition;
    public int moverInt;
    public int maxMovenumber;
    public AudioSource movingSound;
    public AudioSource selectionSound;
    public AudioSource errorSound;
    public SpriteRenderer arrowSprite;
    public GameObject secondaryArrow;
    public GameObject enviromentFX;
    public GameObject secondaryMenu;

    void OnEnable() {
        // Each time the menu is enabled, the arrow goes back to the first entry, shown, with a
        // matching index.
        transform.position = arrowPosition[0].position;
        arrowSprite.enabled = true;
        moverInt = 0;

    }

    void Update()
    {
        if (GameControl.variables.menuMove == true)
        {
            if (Input.GetKeyDown(KeyCode.DownArrow)) {
                MovingArrow(1);
            }
            if (Input.GetKeyDown(KeyCode.UpArrow)) {
                MovingArrow(0);
            }
            if (Input.GetButtonDown ("Attack") || Input.GetKeyDown (KeyCode.Return)) {
                // arrowSprite.enabled works as a lock: each branch hides it before starting a
                // coroutine, so a second press before menuMove is cleared cannot start another
                // action.
                if (arrowSprite.enabled == true) {
                    // The chosen entry is found by comparing the arrow's position with each
                    // entry's transform rather than by moverInt. This works because MovingArrow
                    // and OnEnable copy positions directly from these transforms.
                    if (transform.position == arrowPosition[0].position) {
                        arrowSprite.enabled = false;
                        StartCoroutine (NewGame ());
                    }
                    if (transform.position == arrowPosition[1].position) {
                        arrowSprite.enabled = false;
                        StartCoroutine(LoadiData());
                    }
                    if (transform.position == arrowPosition[2].position) {
                        arrowSprite.enabled = false;
                        StartCoroutine(SettingsMenu());
                    }
                    if (transform.position == arrowPosition[3].position) {
                        arrowSprite.enabled = false;
                        StartCoroutine(ControlsScene());
                    }
                    if (transform.position == arrowPosition[4].position) {
                        arrowSprite.enabled = false;
                        StartCoroutine(ClosetoDesktop());
                    }
                }
            }
        }
    }
    /// <summary>
    /// Direction 1 moves down and 0 moves up, and the index wraps between 0 and maxMovenumber. For
    /// example, with maxMovenumber 4, moving down from 4 goes to 0 and moving up from 0 goes to 4.
    /// maxMovenumber must not be larger than arrowPosition.Length - 1.
    /// </summary>
    void MovingArrow(int direction)
    {
        if (direction == 1) {
            moverInt++;
            if (moverInt > maxMovenumber) {
                moverInt = 0;
            }
            transform.position = arrowPosition [moverInt].position;
            movingSound.Play ();
        }
        if (direction == 0) {
            moverInt--;
            if (moverInt < 0) {
                moverInt = maxMovenumber;
            }
            transform.position = arrowPosition [moverInt].position;
            movingSound.Play ();
        }
    }
    IEnumerator NewGame()
    {
        selectionSound.Play();
        GameControl.variables.menuMove = false;
        // The 1.5 s wait lets the selection sound play before the slow fade starts. A further 3.1
        // s passes before the music stops and GameControl starts the new game.
        yield return new WaitForSeconds(1.5f);
        GameControl.variables.slowFade = true;
        GameControl.variables.fadeIn = true;
        yield return new WaitForSeconds(3.1f);
        GameControl.variables.StopMusic();
        GameControl.variables.NewgameOne();
        gameObject.SetActive(false);
    }
    IEnumerator SettingsMenu()
    {
        selectionSound.Play();
        GameControl.variables.menuMove = false;
        yield return new WaitForSeconds(0.5f);
        secondaryArrow.SetActive(true);
        secondaryMenu.SetActive(true);
        gameObject.SetActive(false);

    }
    IEnumerator ClosetoDesktop()
    {
        selectionSound.Play();
        GameControl.variables.menuMove = false;
        yield return new WaitForSeconds(0.5f);
        GameControl.variables.fastFade = true;
        GameControl.variables.fadeIn = true;

        Application.Quit();
    }
    IEnumerator ControlsScene()
    {
        selectionSound.Play();
        GameControl.variables.fastFade = true;
        GameControl.variables.fadeIn = true;
        GameControl.variables.menuMove = false;
        yield return new WaitForSeconds(1.5f);
        GameControl.variables.ControlsShow();
        gameObject.SetActive(false);
    }
    IEnumerator LoadiData()
    {
        // Loading goes ahead only when saveRed.dat exists under Application.persistentDataPath;
        // otherwise only the error branch runs.
        if (File.Exists (Application.persistentDataPath + "/saveRed.dat") == true) 
        {
            selectionSound.Play ();
            GameControl.variables.menuMove = false;
            yield return new WaitForSeconds (1.5f);
            GameControl.variables.slowFade = true;
            GameControl.variables.fadeIn = true;
            yield return new WaitForSeconds (3.1f);
            GameControl.variables.StopMusic ();
            GameControl.variables.LoadingLol ();
            gameObject.SetActive (false);
		} 
		else 
		{
			// The arrow was hidden before this coroutine ran; showing it again keeps the menu
			// usable, since menuMove is still set.
			errorSound.Play ();
			arrowSprite.enabled = true;
		}
    }
}
