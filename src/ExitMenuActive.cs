/*
 * Runs a yes/no quit prompt while its box is shown: the arrow keys move the selector, Escape or
 * Jump dismisses it, and Attack confirms the current choice. Choosing yes hides the player, starts
 * a fast fade, and through BackToMain moves the camera to the main menu after two seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExitMenuActive : MonoBehaviour
{
    public bool exitCancel;
    public GameObject arrowYes;
    public GameObject arrowNo;
    public GameObject player;
    public GameObject textBox;
    public AudioSource moveArrow;
    public AudioSource exitSound;
    public GameObject mainCamarea;
    public Transform mainMenu;
    public GameObject arrowMenu;
    /// <summary>
    /// Each time the prompt opens, the selection resets to yes (exitCancel false).
    /// </summary>
    void OnEnable(){
        exitCancel = false;
        arrowNo.SetActive(false);
        arrowYes.SetActive(true);
    }
    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.RightArrow)){
            exitCancel = true;
            arrowNo.SetActive(true);
            arrowYes.SetActive(false);
            moveArrow.Play();
        } 
        if(Input.GetKeyDown(KeyCode.LeftArrow)){
            exitCancel = false;
            arrowNo.SetActive(false);
            arrowYes.SetActive(true);
            moveArrow.Play();
        }
        // Dismissing undoes the pause: movement comes back on, time scale returns to 1, and the
        // box is hidden.
        if(Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Jump")){
            exitSound.Play();
            GameControl.variables.canMove = true;
            Time.timeScale = 1;
            textBox.gameObject.SetActive(false);
        }
        if(Input.GetButtonDown("Attack") && exitCancel){
            exitSound.Play();
            GameControl.variables.canMove = true;
            Time.timeScale = 1;
            textBox.gameObject.SetActive(false);
        }
        if(Input.GetButtonDown("Attack") && !exitCancel){
            exitSound.Play();
            player.SetActive(false);
            player.GetComponent<Rigidbody2D>().isKinematic = false;
            GameControl.variables.canMove = true;
            GameControl.variables.TurnOffUI();
            GameControl.variables.fastFade = true;
            GameControl.variables.fadeIn = true;
           StartCoroutine(BackToMain());     
        }

    }
    IEnumerator BackToMain(){
        // Time is restored first because WaitForSeconds counts scaled time and would never finish
        // at time scale 0.
        Time.timeScale = 1;
        yield return new WaitForSeconds(2f);
        // Moves the camera to the menu point but keeps the camera's own z, so its depth in the 2D
        // scene is unchanged.
        mainCamarea.transform.position = new Vector3(mainMenu.position.x,mainMenu.position.y,mainCamarea.transform.position.z);
        GameControl.variables.musicSelected = 10;
        GameControl.variables.MusicChange();
        GameControl.variables.fadeOut = true;
        GameControl.variables.CallArrowAfterPlay();
        textBox.gameObject.SetActive(false);
    }
}
