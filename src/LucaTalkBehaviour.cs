    /*
     * Drives a sign-style dialogue. A collider tagged Player entering or leaving the trigger sets
     * the sign's isTouched animation, the shared canInteract flag and the local isTouched field.
     * Coroutines step through the text page objects. Each page change waits briefly and writes the
     * next story step into the shared GameControl.variables.lucaStoryNum. StaticText opens the box
     * and locks movement, TextIsOver closes it and frees movement, and GivePower grants Luca's
     * essence after a 7 s particle effect.
     */
    using System.Collections;
    using UnityEngine;
    
    public class LucaTalkBehaviour: MonoBehaviour
    {
        public bool isTouched, isReading;
        public GameObject[] text;
        public GameObject textBoxObject,objSprite,objPowerParticle;
        public Animator signAnim, textBox;
        public AudioSource objSound, appear, disappear;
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
        //Text Management
        IEnumerator NextText(int textNumber, int storyNumber)
        {
            // Hides page textNumber-1 before showing page textNumber, so textNumber must be at
            // least 1. isReading goes true only after the 0.2 s delay.
            text[textNumber - 1].SetActive(false);
            appear.Play();
            yield return new WaitForSeconds(.2f);
            text[textNumber].SetActive(true);
            GameControl.variables.lucaStoryNum = storyNumber;
            isReading = true;
        }
        IEnumerator TextIsOver(int textNumber, int nextStory)
        {
            GameControl.variables.canMove = true;
            disappear.Play();
            text[textNumber].SetActive(false);
            // The isReaded flag plays the box's closing animation for 0.2 s, and only then is the
            // box object turned off.
            textBox.SetBool("isReaded", true);
            yield return new WaitForSeconds(.2f);
            textBox.SetBool("isReaded", false);
            textBoxObject.SetActive(false);
            GameControl.variables.lucaStoryNum = nextStory;
        }
        IEnumerator StaticText(int textNumber, int nextText)
        {
            GameControl.variables.canMove = false;
            GameControl.variables.resetAnimations = true;
            objSound.Play();
            yield return new WaitForSeconds(.5f);
            textBoxObject.SetActive(true);
            appear.Play();
            yield return new WaitForSeconds(.4f);
            text[textNumber].SetActive(true);
            GameControl.variables.lucaStoryNum = nextText;
        }
        /// <summary>
        /// Sets lucaEssence only after the particle has played for 7 s, then continues the talk by
        /// hiding page 11, showing page 12 and setting story step 19. text therefore needs at least
        /// 13 pages.
        /// </summary>
        IEnumerator GivePower()
        {
            objPowerParticle.SetActive(true);
            yield return new WaitForSeconds(7f);
            GameControl.variables.lucaEssence = true;
            StartCoroutine(NextText(12, 19));
        }
    }
