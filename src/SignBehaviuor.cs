/*
 * Readable sign. While the player is inside its trigger and the shared textbox is closed, Submit
 * passes the sign's texts to the textbox's GeneralWindowControl as a SIGN window and asks
 * UIController to make it active. Leaving the trigger closes the textbox if it is open.
 */
using UnityEngine;
using System.Collections;

public class SignBehaviuor : MonoBehaviour 
{
    public Animator anim;
    public GameObject text;
    public AudioSource appear;
    public AudioSource disappear;
    public bool isTouched;
    public bool interacting;
    
    public UIController uiControl;
    public string[] signText; //array with sign texts
    
    public GameObject textbox;
    public bool isActive; //if the textbox is doing something
    
    void Awake()
    {
        // Replaces every NLINE marker with a newline in place, once per object, so the texts can
        // contain line breaks.
        for(int a=0; a <= signText.Length-1; a++)
        {
            signText[a] = signText[a].Replace("NLINE", "\n");
        }
    }

	void OnTriggerEnter2D(Collider2D obj)
	{
		if (obj.tag == "Player") 
		{
			anim.SetBool ("isTouched", true);
			isTouched = true;
		}
	}
	void OnTriggerExit2D(Collider2D obj)
	{
		if (obj.tag == "Player") 
		{
			anim.SetBool ("isTouched", false);
			isTouched = false;
            if(isActive){
                isActive = false;
            }

            if(textbox.activeSelf){
                GeneralWindowControl winCont = textbox.GetComponent<GeneralWindowControl>();
                winCont.Close(true);
            }
        }
    }
    void Update()
    {
        // Checking !textbox.activeSelf keeps a Submit press from reopening the box while it is
        // still shown.
        if(isTouched && Input.GetButtonDown("Submit") && !textbox.activeSelf)
        {
            isActive = true; 
            //controls the textbox with a simple method
            GeneralWindowControl winCont = textbox.GetComponent<GeneralWindowControl>();

            winCont.texts = signText;

            winCont.windowType = GeneralWindowControl.WindowType.SIGN;

            uiControl.SetActiveWindow(textbox);
        }
    }
	IEnumerator InteractingStart()
	{
		anim.SetBool ("isInteracting", true);
		appear.Play ();
		yield return new WaitForSeconds (0.5f);
		text.SetActive (true);
		yield return new WaitForSeconds (0.1f);
        // The pause comes only after both waits because WaitForSeconds uses scaled time and would
        // stop counting once timeScale is 0. InteractingEnd likewise restores the scale before its
        // own wait.
        Time.timeScale = 0;
        interacting = true;
	}
	IEnumerator InteractingEnd()
	{
        Time.timeScale = 1;
        interacting = false;
		anim.SetBool ("isInteracting", false);
		disappear.Play ();
		yield return new WaitForSeconds (0.05f);
		text.SetActive (false);
	}
}
