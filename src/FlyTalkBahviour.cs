/*
 * Runs a short conversation with the fly. While the player stands in the trigger, each Attack
 * press moves flyTalk through three text pages. The last press closes the box, switches the music
 * and updates shared story state. It then swaps the waiting fly for the moving one.
 */
using UnityEngine;
using System.Collections;

public class FlyTalkBahviour : MonoBehaviour
{
	public bool isTouched;
	public bool isReading;
	public GameObject[] text;
	public GameObject textBoxObject;
	public Animator signAnim;
	public Animator textBox;
	public AudioSource objSound;
	public AudioSource appear;
	public AudioSource disappear;
	public int flyTalk;

	public GameObject flyMov;
    public GameObject flyToDest;

    void OnTriggerEnter2D (Collider2D obj)
	{
		if (obj.tag == "Player") {
			signAnim.SetBool ("isTouched", true);
			GameControl.variables.canInteract = true;
			isTouched = true;
		}
	}

	void OnTriggerExit2D (Collider2D obj)
	{
		if (obj.tag == "Player") {
			signAnim.SetBool ("isTouched", false);
			GameControl.variables.canInteract = false;
			isTouched = false;
		}
	}

	void Update ()
	{
		// flyTalk changes only after each coroutine's delay, so one press can enter at most one
		// branch. Later steps clear isReading at once, so presses made during a wait are ignored.
		if (Input.GetButtonDown ("Attack") && GameControl.variables.canInteract && isTouched) {
			if (flyTalk == 0 && !isReading) {
				isReading = true;
				StartCoroutine (StaticText (0, 1));
			}
			if (flyTalk == 1 && isReading) {
				isReading = false;
				StartCoroutine (NextText (1, 2));
			}
			if (flyTalk == 2 && isReading) {
				isReading = false;
				StartCoroutine (NextText (2, 3));
			}
			if (flyTalk == 3 && isReading) {
				isReading = false;
				StartCoroutine (TextIsOver (2, 4));
			}

		}
	}

	/// <summary>
	/// Hides page textNumber-1 and, 0.2 s later, shows page textNumber; it then re-arms isReading
	/// so the next press can advance.
	/// </summary>
	IEnumerator NextText(int textNumber, int storyNumber)
    {
        text[textNumber-1].SetActive(false);
        appear.Play();
		yield return new WaitForSeconds (0.2f);
        text[textNumber].SetActive(true);
        flyTalk = storyNumber;
        isReading = true;
    }

	/// <summary>
	/// Update calls this with nextStory 4, which matches no branch, so the conversation cannot
	/// start again; text[2] is the last page it hides.
	/// </summary>
	IEnumerator TextIsOver(int textNumber, int nextStory)
    {
        disappear.Play();
        text[textNumber].SetActive(false);
        textBox.SetBool("isReaded", true);
        yield return new WaitForSeconds(0.2f);
        textBox.SetBool("isReaded", false);
        textBoxObject.SetActive(false);
        flyTalk = nextStory;
		GameControl.variables.fadeIn = true;
		yield return new WaitForSeconds (0.5f);
		GameControl.variables.musicSelected = 5;
		GameControl.variables.MusicChange ();
		yield return new WaitForSeconds (0.5f);
        GameControl.variables.FlyJoin = true;
        GameControl.variables.igorStoryNum = 23;
        GameControl.variables.lucaStoryNum = 23;
        GameControl.variables.balthasarStoryNum = 7;
        GameControl.variables.canMove = true;
        GameControl.variables.canInteract = false;
        GameControl.variables.fadeOut = true;
        flyMov.SetActive(true);
        Destroy(flyToDest);
    }

	/// <summary>
	/// Movement stays locked for the whole conversation and is restored only at the end of
	/// TextIsOver.
	/// </summary>
	IEnumerator StaticText(int textNumber, int nextText)
    {
		GameControl.variables.canMove = false;
		GameControl.variables.resetAnimations = true;
        objSound.Play();
		yield return new WaitForSeconds (0.5f);
        textBoxObject.SetActive(true);
        appear.Play();
		yield return new WaitForSeconds (0.4f);
        text[textNumber].SetActive(true);
        flyTalk = nextText;

	}
}
