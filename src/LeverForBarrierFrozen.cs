/*
 * Lever that follows the same trigger-and-Submit pattern, storing its state in
 * GameController.gameVariables.barrierFrozen1Inactive and mirroring itself with a negative x scale
 * while that flag is true. Start restores only the lever's orientation from the flag. Turning the
 * flag off re-enables barrier, while turning it on changes only the flag, the sound and the scale.
 */
using UnityEngine;

public class LeverForBarrierFrozen : MonoBehaviour 
{
    public Animator signAnim;
    public bool isTouched;
    public GameObject barrier;
    public AudioSource switchSound;
    // Use this for initialization
    void Start () 
    {
        if (GameController.gameVariables.barrierFrozen1Inactive == true)
        {
            transform.localScale = new Vector3(-1f, 1f, 1f);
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
            // The else-if keeps a single Submit press from flipping the flag twice in one frame.
            if (Input.GetButtonDown("Submit") && GameController.gameVariables.barrierFrozen1Inactive == false)
            {
                GameController.gameVariables.barrierFrozen1Inactive = true;
                switchSound.Play();
                transform.localScale = new Vector3(-1f, 1f, 1f);
            }
            else if (Input.GetButtonDown("Submit") && GameController.gameVariables.barrierFrozen1Inactive == true)
            {
                GameController.gameVariables.barrierFrozen1Inactive = false;
                barrier.SetActive(true);
                switchSound.Play();
                transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }
    }
}
