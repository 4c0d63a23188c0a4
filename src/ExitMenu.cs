/*
 * Escape opens the pause box when pauseON is false, freezing time and player movement. Escape or
 * Jump closes it only when pauseON is true, restoring time scale 1 and movement.
 */
using UnityEngine;

public class ExitMenu : MonoBehaviour
{
    public GameObject textBox;
    public bool pauseON;
    public AudioSource appear;
    public AudioSource dissapear;
    // Update is called once per frame
    void Update()
    {
         if(Input.GetKeyDown(KeyCode.Escape)&& !pauseON){
            textBox.SetActive(true);
            appear.Play();
            GameControl.variables.canMove = false;
            // Time scale 0 stops scaled time, physics and animation until it is set back to 1.
            Time.timeScale = 0;
         }
         if(Input.GetKeyDown(KeyCode.Escape) || Input.GetButtonDown("Jump")){
             if(pauseON){textBox.SetActive(false);
                         dissapear.Play(); 
                         GameControl.variables.canMove = true;
                         Time.timeScale = 1;}
         }
    }
}
