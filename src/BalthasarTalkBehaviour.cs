/*
 * Runs an NPC dialogue as a state machine keyed on the shared
 * GameControl.variables.balthasarStoryNum. While the player is inside the trigger and isLeftColl
 * is set, each Attack press matches the current story number and starts one coroutine. StaticText
 * locks movement, opens the box and shows a line; NextText swaps to the following line; TextIsOver
 * closes the box, restores movement and sets the number to resume from; GivePower grants the
 * essence. Each coroutine writes the next story number only after a wait. The isReading flag,
 * flipped by the caller or by NextText, decides which states a press can match.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BalthasarTalkBehaviour : MonoBehaviour
{
    public bool isLeftColl, isTouched, isReading;
    public GameObject[] text;
    public GameObject textBoxObject, objSprite, objPowerParticle;
    public Animator signAnim, textBox;
    public AudioSource objSound, appear, disappear;

    void OnTriggerEnter2D(Collider2D obj)
    {
        if (obj.tag == "Player")
        {
            // Also raises the shared canInteract flag that Update requires, and the exit handler
            // clears it again.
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

    void Update()
    {
        if (isLeftColl&&isTouched)
        {
            if (Input.GetButtonDown("Attack") && GameControl.variables.canInteract && isTouched)
            {
                // These are plain ifs, not else-ifs, yet only one fires per press, because every
                // coroutine yields before it writes balthasarStoryNum. While a coroutine waits,
                // isReading no longer matches the unchanged state, so extra presses do nothing.
                // Every branch mirrors objSprite on x before it starts its coroutine.
                if (GameControl.variables.balthasarStoryNum == 0 && !isReading)
                {
                    isReading = true;
                    objSprite.transform.localScale = new Vector3(-1, 1, 1);
                    // First talk: states 0→1→2 show text[0], then text[1], then close and resume
                    // at 3.
                    StartCoroutine(StaticText(0, 1));
                }
                if (GameControl.variables.balthasarStoryNum == 1 && isReading)
                {
                    isReading = false;
                    objSprite.transform.localScale = new Vector3(-1, 1, 1);
                    StartCoroutine(NextText(1, 2));
                }
                if (GameControl.variables.balthasarStoryNum == 2 && isReading)
                {
                    isReading = false;
                    objSprite.transform.localScale = new Vector3(-1, 1, 1);
                    StartCoroutine(TextIsOver(1, 3));
                }
                // From here on, states 3 and 4 loop: each talk shows text[2] and closes back to 3.
                if (GameControl.variables.balthasarStoryNum == 3 && !isReading)
                {
                    isReading = true;
                    objSprite.transform.localScale = new Vector3(-1, 1, 1);
                    StartCoroutine(StaticText(2, 4));
                }
                if (GameControl.variables.balthasarStoryNum == 4 && isReading)
                {
                    isReading = false;
                    objSprite.transform.localScale = new Vector3(-1, 1, 1);
                    StartCoroutine(TextIsOver(2, 3));
                }
                // None of the coroutines below writes 5 or 7, so these states start only when
                // balthasarStoryNum is set to them from outside. Like 3 and 4, they then loop back
                // to 3 or 7.
                if (GameControl.variables.balthasarStoryNum == 5 && !isReading)
                {
                    isReading = true;
                    objSprite.transform.localScale = new Vector3(-1, 1, 1);
                    StartCoroutine(StaticText(3, 6));
                }
                if (GameControl.variables.balthasarStoryNum == 6 && isReading)
                {
                    isReading = false;
                    objSprite.transform.localScale = new Vector3(-1, 1, 1);
                    StartCoroutine(TextIsOver(3, 3));
                }
                // CHOOSE
                if (GameControl.variables.balthasarStoryNum == 7 && !isReading)
                {
                    // With lucaStoryNum at 29, the 6→7→power branch runs. Any other value gives
                    // the short text[4]→text[5] exchange, which closes back to 7.
                    if (GameControl.variables.lucaStoryNum != 29)
                    {
                        isReading = true;
                        objSprite.transform.localScale = new Vector3(-1, 1, 1);
                        StartCoroutine(StaticText(4, 8));
                    }
                    else if (GameControl.variables.lucaStoryNum == 29)
                    {
                        isReading = true;
                        objSprite.transform.localScale = new Vector3(-1, 1, 1);
                        StartCoroutine(StaticText(6, 10));
                    }
                }
                if (GameControl.variables.balthasarStoryNum == 8 && isReading)
                {
                    isReading = false;
                    objSprite.transform.localScale = new Vector3(-1, 1, 1);
                    StartCoroutine(NextText(5, 9));
                }
                if (GameControl.variables.balthasarStoryNum == 9 && isReading)
                {
                    isReading = false;
                    objSprite.transform.localScale = new Vector3(-1, 1, 1);
                    StartCoroutine(TextIsOver(5, 7));
                }
                if (GameControl.variables.balthasarStoryNum == 10 && isReading)
                {
                    isReading = false;
                    objSprite.transform.localScale = new Vector3(-1, 1, 1);
                    StartCoroutine(NextText(7, 11));
                }
                if (GameControl.variables.balthasarStoryNum == 11 && isReading)
                {
                    isReading = false;
                    objSprite.transform.localScale = new Vector3(-1, 1, 1);
                    // GivePower leaves text[7] on screen and isReading false for 7 seconds, so
                    // presses are ignored until it advances to 12.
                    StartCoroutine(GivePower());
                }
                // States 12 to 16 step through text[9] to text[13]. NextText sets isReading back
                // to true, so each press advances one line.
                if (GameControl.variables.balthasarStoryNum == 12 && isReading)
                {
                    isReading = false;
                    objSprite.transform.localScale = new Vector3(-1, 1, 1);
                    StartCoroutine(NextText(9, 13));
                }
                if (GameControl.variables.balthasarStoryNum == 13 && isReading)
                {
                    isReading = false;
                    objSprite.transform.localScale = new Vector3(-1, 1, 1);
                    StartCoroutine(NextText(10, 14));
                }
                if (GameControl.variables.balthasarStoryNum == 14 && isReading)
                {
                    isReading = false;
                    objSprite.transform.localScale = new Vector3(-1, 1, 1);
                    StartCoroutine(NextText(11, 15));
                }
                if (GameControl.variables.balthasarStoryNum == 15 && isReading)
                {
                    isReading = false;
                    objSprite.transform.localScale = new Vector3(-1, 1, 1);
                    StartCoroutine(NextText(12, 16));
                }
                if (GameControl.variables.balthasarStoryNum == 16 && isReading)
                {
                    isReading = false;
                    objSprite.transform.localScale = new Vector3(-1, 1, 1);
                    StartCoroutine(NextText(13, 17));
                }
                if (GameControl.variables.balthasarStoryNum == 17 && isReading)
                {
                    isReading = false;
                    objSprite.transform.localScale = new Vector3(-1, 1, 1);
                    // Closes after text[13] and resumes at 18, which then loops 18↔19 showing
                    // text[2].
                    StartCoroutine(TextIsOver(13, 18));
                }
                if (GameControl.variables.balthasarStoryNum == 18 && !isReading)
                {
                    isReading = true;
                    objSprite.transform.localScale = new Vector3(-1, 1, 1);
                    StartCoroutine(StaticText(2, 19));
                }
                if (GameControl.variables.balthasarStoryNum == 19 && isReading)
                {
                    isReading = false;
                    objSprite.transform.localScale = new Vector3(-1, 1, 1);
                    // EndingStory is set on every pass through the 18/19 loop, not only the first.
                    GameControl.variables.EndingStory = true;
                    StartCoroutine(TextIsOver(2, 18));
                }
            }
        }
    }

    /// <summary>
    /// Hides the previous line text[textNumber - 1], so textNumber must be at least 1 and the
    /// previous line must be the one on screen. After 0.2 s it shows the new line and re-arms
    /// isReading.
    /// </summary>
    IEnumerator NextText(int textNumber, int storyNumber)
    {
        text[textNumber - 1].SetActive(false);
        appear.Play();
        yield return new WaitForSeconds(0.2f);
        text[textNumber].SetActive(true);
        GameControl.variables.balthasarStoryNum = storyNumber;
        isReading = true;
    }

    /// <summary>
    /// Pulses the box animator's isReaded bool for 0.2 s before hiding the box. It leaves isReading
    /// false, so the next state must expect !isReading.
    /// </summary>
    IEnumerator TextIsOver(int textNumber, int nextStory)
    {
        GameControl.variables.canMove = true;
        disappear.Play();
        text[textNumber].SetActive(false);
        textBox.SetBool("isReaded", true);
        yield return new WaitForSeconds(0.2f);
        textBox.SetBool("isReaded", false);
        textBoxObject.SetActive(false);
        GameControl.variables.balthasarStoryNum = nextStory;
    }

    /// <summary>
    /// Takes 0.9 s in total: sound, a 0.5 s wait, the box with its appear sound, a 0.4 s wait, then
    /// the line. Index 13 is the highest used, so text needs at least 14 entries.
    /// </summary>
    IEnumerator StaticText(int textNumber, int nextText)
    {
        GameControl.variables.canMove = false;
        GameControl.variables.resetAnimations = true;
        objSound.Play();
        yield return new WaitForSeconds(0.5f);
        textBoxObject.SetActive(true);
        appear.Play();
        yield return new WaitForSeconds(0.4f);
        text[textNumber].SetActive(true);
        GameControl.variables.balthasarStoryNum = nextText;

    }
    /// <summary>
    /// After the particle's 7-second wait it sets balthasarEssence and then chains into NextText,
    /// which hides text[7], shows text[8] and sets the state to 12.
    /// </summary>
    IEnumerator GivePower(){

		objPowerParticle.SetActive (true);
		yield return new WaitForSeconds (7);
		GameControl.variables.balthasarEssence = true;

        StartCoroutine(NextText(8, 12));
    }
}
