/*
 * Waits on a game-over screen for Escape, Return, Attack or Jump, then fades, stops the music and
 * loads scene index 1. canUpdateScnene latches after the first press so the sequence starts only
 * once, and OnEnable re-arms it each time the screen is shown.
 */
using UnityEngine;
using System.Collections;

public class GameOverEvent : MonoBehaviour 
{
    public AudioSource dissapear;
    public bool canUpdateScnene;
    public Camera maincamarea;
    public Transform mainMenu;
    public GameObject arrow;

    // Use this for initialization
    void OnEnable () 
    {
        canUpdateScnene = true;
    }
    
    // Update is called once per frame
    void Update () 
    {
        if (canUpdateScnene == true)
        {
            if ( Input.GetKeyDown (KeyCode.Escape)|| Input.GetButtonDown("Attack")|| Input.GetKeyDown (KeyCode.Return)|| Input.GetButtonDown("Jump"))
            {
                canUpdateScnene = false;
                StartCoroutine(BackToMain());

            }
        }
    }
    IEnumerator BackToMain()
    {
        yield return new WaitForSeconds(1f);
        GameControl.variables.fadeIn = true;
        yield return new WaitForSeconds(3f);
        GameControl.variables.StopMusic();
        Application.LoadLevel(1);
    }
}
