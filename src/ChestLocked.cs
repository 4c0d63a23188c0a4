/*
 * Shows a locked message for a chest until the first boss is beaten, then hands control to
 * ChestBehaviour. The trigger sets isTouched and cangetInput while the player is inside. Update
 * opens the text box with defaultText on Submit, and leaving the trigger closes an open box
 * through winCont.
 */
using UnityEngine;
using UnityEngine.UI;
public class ChestLocked : MonoBehaviour
{
    public Animator signAnim;
    public string[] defaultText;
    public string[] igorTexts;
    public string[] igorTexts2;
    public string[] igorTexts3;
    public GameObject textBoxObject;
    public UIController uiControl;
    public AudioClip locked;
    public GeneralWindowControl winCont;
    bool cangetInput;
    public bool isTouched;

    public ChestBehaviour cb;
    public ChestLocked cl;
    /// <summary>
    /// Converts NLINE markers to newlines in place, then swaps the components at once if the boss
    /// was already defeated when the scene loads.
    /// </summary>
    void Start(){
        for (int i = 0; i <= defaultText.Length-1; i++)
        {
            defaultText[i] = defaultText[i].Replace("NLINE","\n");  
        }
        for (int i = 0; i <= igorTexts.Length-1; i++)
        {
            igorTexts[i] = igorTexts[i].Replace("NLINE","\n");  
        }
        for (int i = 0; i <= igorTexts2.Length-1; i++)
        {
            igorTexts2[i] = igorTexts2[i].Replace("NLINE","\n");  
        }
        for (int i = 0; i <= igorTexts3.Length-1; i++)
        {
            igorTexts3[i] = igorTexts3[i].Replace("NLINE","\n");  
        }
        if(GameController.gameVariables.firstBossDefeated == true){
            cb.enabled = true;
            cl.enabled = false;
        }
    }
    void OnTriggerEnter2D (Collider2D obj)
    {
        if(obj.tag == "Player")
        {
            signAnim.SetBool("isTouched", true);
            isTouched = true;
            cangetInput = true;
        }
    }
    void OnTriggerExit2D (Collider2D obj)
    {
        if(obj.tag == "Player")
        {
            signAnim.SetBool("isTouched", false);
            isTouched = false;
            cangetInput = false;
        }
        if (obj.tag == "Player" && textBoxObject.activeSelf)
        {
            winCont.Close(true);
        }
    }
    // Update is called once per frame
    void Update()
    {
        // Submit opens the box only while none is shown, so pressing again during the message does
        // not reopen it or replay the locked sound.
        if (isTouched && Input.GetButtonDown("Submit") && textBoxObject.activeSelf == false && cangetInput)
        {
                AudioSource.PlayClipAtPoint(locked, Vector3.zero);
                winCont.windowType = GeneralWindowControl.WindowType.CUTSCENE;
                winCont.texts = defaultText;
                uiControl.SetActiveWindow(textBoxObject);    
        } else {

        }
        // This check also runs every frame, so the swap happens as soon as the flag turns true
        // during play, not only at Start.
        if(GameController.gameVariables.firstBossDefeated == true){
            cb.enabled = true;
            cl.enabled = false;
        }
    }
}
