/*
 * Lever that toggles a barrier while the player stands in its trigger and presses Submit. The
 * state lives in GameController.gameVariables.firstBarrierInactive, so it outlasts this object,
 * and Start restores the flipped lever and hidden barrier when the flag is already set. An x scale
 * of -1 mirrors the lever to show the off position.
 */
using UnityEngine;

public class LeverForBarrierBehaviour : MonoBehaviour 
{
    public Animator signAnim;
    public bool isTouched;
    public GameObject barrier;
    public AudioSource switchSound;
    // Use this for initialization
    void Start() 
    {
        if (GameController.gameVariables.firstBarrierInactive == true)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
            barrier.SetActive(false);
        }
    }
    void OnTriggerEnter2D(Collider2D obj)
    {
        if (obj.tag == "Player")
        {
            signAnim.SetBool("isTouched", true);
            isTouched = true;
        }
    }
    void OnTriggerExit2D(Collider2D obj)
    {
        if (obj.tag == "Player")
        {
            signAnim.SetBool("isTouched", false);
            isTouched = false;
        }
    }
    // Update is called once per frame
    void Update () 
    {
        if (isTouched == true)
        {
            // Both branches test the same button press, and the else-if keeps a flag that was just
            // set from being flipped back in the same frame, so one press toggles exactly once.
            if (Input.GetButtonDown("Submit") && GameController.gameVariables.firstBarrierInactive == false)
            {
                GameController.gameVariables.firstBarrierInactive = true;
                barrier.SetActive(false);
                switchSound.Play();
                transform.localScale = new Vector3(-1f, 1f, 1f);
            }
            else if (Input.GetButtonDown("Submit") && GameController.gameVariables.firstBarrierInactive == true)
            {
                GameController.gameVariables.firstBarrierInactive = false;
                barrier.SetActive(true);
                switchSound.Play();
                transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }

    }
}
