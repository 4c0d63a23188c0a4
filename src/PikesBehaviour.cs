/*
 * Switch for a pike barrier. While the player is inside the trigger, each Attack press flips
 * pikesOFF, hides or shows barrier, plays a sound and mirrors the switch with a negative x scale.
 * Entering and leaving also set GameControl.variables.canInteract. The state is kept only in this
 * component.
 */
using UnityEngine;

public class PikesBehaviour : MonoBehaviour 
{
    public Animator signAnim;
    public bool isTouched;
    public GameObject barrier;
    public AudioSource switchSound;
    public bool pikesOFF;

	void OnTriggerEnter2D(Collider2D obj)
	{
        if (obj.tag == "Player")
        {
            signAnim.SetBool("isTouched", true);
            GameControl.variables.canInteract = true;
            isTouched = true;
        }
    }
	void OnTriggerExit2D(Collider2D obj)
	{
        if (obj.tag == "Player")
        {
            signAnim.SetBool("isTouched", false);
            GameControl.variables.canInteract = false;
            isTouched = false;
        }
    }
    void Update () 
    {
        if (isTouched == true)
        {
            if (Input.GetButtonDown("Attack")&& pikesOFF == false)
			{
				pikesOFF = true;
				switchSound.Play();
				transform.localScale = new Vector3(-1f, 1f, 1f);
				barrier.SetActive(false);
			}
			else if (Input.GetButtonDown("Attack") && pikesOFF == true)
			{
				pikesOFF = false;
				barrier.SetActive(true);
				switchSound.Play();
				transform.localScale = new Vector3(1f, 1f, 1f);
				barrier.SetActive(true);
			}
        }
    }
}
