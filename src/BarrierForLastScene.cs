/*
 * A switch the player toggles with Submit while standing inside its trigger. Its on/off state is
 * kept in the shared barrierforLastSceneOff flag, and the sprite is mirrored on the x axis to show
 * which way the switch is set. BarrierLast hides itself while that flag is true.
 */
using UnityEngine;

public class BarrierForLastScene : MonoBehaviour
{
    public Animator signAnim;
    public bool isTouched;
    public GameObject barrier;
    public AudioSource switchSound;

    private void Start()
    {
        if (GameController.gameVariables.barrierforLastSceneOff)
        {
            // Restores the mirrored look when the scene starts with the flag already set.
            transform.localScale = new Vector3(-1f, 1f, 1f);
        }
    }

    void OnTriggerEnter2D(Collider2D obj)
    {
        if (obj.tag == "Player")
        {           
            signAnim.SetBool("isTouched",true);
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

    void Update()
    {
        if (isTouched)
        {
            // GetButtonDown is true only on the frame of the press, so each press flips the state
            // once. The flag is read before either branch changes it, so only one branch runs.
            if (Input.GetButtonDown("Submit") && GameController.gameVariables.barrierforLastSceneOff == false)
            {
                GameController.gameVariables.barrierforLastSceneOff = true;
                switchSound.Play();
                transform.localScale = new Vector3(-1f, 1f, 1f);
            }
            else if (Input.GetButtonDown("Submit") && GameController.gameVariables.barrierforLastSceneOff)
            {
                GameController.gameVariables.barrierforLastSceneOff = false;
                // The barrier is re-enabled here because an inactive object runs no Update of its
                // own and cannot turn itself back on.
                barrier.SetActive(true);
                switchSound.Play();
                transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }
    }
}
