    /*
     * Plays the last dialogue and the move to the ending scene. When the player enters the
     * trigger, it is frozen and the music stops. EndingStart then opens the box on page 0 and sets
     * melchiorStoryNum to 1, and from then on melchiorStoryNum holds the index of the next page to
     * show. Update, gated by isReading, advances pages with NextText and hands the final page to
     * NextText3. NextText3 also runs the portal, the fades and the camera move, and at the end it
     * sets the shared endingGame flag.
     */
    using System.Collections;
    using UnityEngine;
    
    public class MelchiorFinal: MonoBehaviour
    {
        public bool updatingMelchior, isReading, isTouched;
        public GameObject[] text;
        public GameObject textBoxObject;
        public Animator textBox;
        public AudioSource appear, disappear, artuoSound;
        public int melchiorStoryNum;
        public GameObject signArtuo, player, portal;
        public Transform endingScene;
        public Camera gameCamare;
        
        void OnTriggerEnter2D(Collider2D obj)
        {
            if (obj.tag == "Player")
            {
                isTouched = true;
                GameControl.variables.canMove = false;
                GameControl.variables.canInteract = true;
                // The player's velocity is zeroed as well as its movement blocked, so it does not
                // keep sliding while the talk starts.
                obj.GetComponent<Rigidbody2D>().velocity = new Vector2(0f, 0f);
                GameControl.variables.StopMusic();
                GameControl.variables.resetAnimations = true;
                StartCoroutine(EndingStart());
            }
        }
        /// <summary>
        /// Each Attack press shows the next page; the last page leads to the ending.
        /// </summary>
        void Update()
        {
            // isReading is cleared before each page coroutine starts, so presses during its 0.2 s
            // delay are ignored. With four pages: step 1 shows page 1, step 2 shows page 2, and
            // step 3 equals Length-1 and goes to NextText3. The step then becomes 4, which neither
            // branch matches, so later presses do nothing.
            if (Input.GetButtonDown("Attack") && GameControl.variables.canInteract && isTouched && isReading)
            {
                if (melchiorStoryNum < text.Length - 1)
                {
                    isReading = false;
                    StartCoroutine(NextText(melchiorStoryNum, melchiorStoryNum + 1));
                }
                else if (melchiorStoryNum == text.Length - 1)
                {
                    isReading = false;
                    StartCoroutine(NextText3(melchiorStoryNum, melchiorStoryNum + 1));
                }
            }
        } //Text Management
        IEnumerator NextText(int textNumber, int storyNumber)
        {
            // textNumber must be at least 1, which EndingStart ensures by starting
            // melchiorStoryNum at 1.
            text[textNumber - 1].SetActive(false);
            appear.Play();
            yield return new WaitForSeconds(.2f);
            text[textNumber].SetActive(true);
            melchiorStoryNum = storyNumber;
            isReading = true;
        }
        IEnumerator NextText2(int textNumber, int storyNumber)
        {
            // Works like NextText, but first shows signArtuo with artuoSound for one second.
            signArtuo.SetActive(true);
            artuoSound.Play();
            yield return new WaitForSeconds(1f);
            signArtuo.SetActive(false);
            text[textNumber - 1].SetActive(false);
            appear.Play();
            yield return new WaitForSeconds(.2f);
            text[textNumber].SetActive(true);
            melchiorStoryNum = storyNumber;
            isReading = true;
        }
        IEnumerator NextText3(int textNumber, int storyNumber)
        {
            text[textNumber - 1].SetActive(false);
            appear.Play();
            yield return new WaitForSeconds(.2f);
            text[textNumber].SetActive(true);
            melchiorStoryNum = storyNumber;
            isReading = true;
            yield return new WaitForSeconds(1.5f);
            // The portal takes the player's place and the player is hidden before the fade flags
            // are set.
            portal.transform.position = player.transform.position;
            portal.SetActive(true);
            player.SetActive(false);
            GameControl.variables.slowFade = true;
            yield return new WaitForSeconds(1.5f);
            GameControl.variables.fadeIn = true;
            GameControl.variables.TurnOffUI();
            yield return new WaitForSeconds(3f);
            // Takes the ending scene's x and y but keeps the camera's own z, so the camera stays
            // at its depth in front of the scene.
            gameCamare.transform.position = new Vector3(endingScene.transform.position.x, endingScene.transform.position.y, gameCamare.transform.position.z);
            portal.SetActive(false);
            GameControl.variables.endingGame = true;
        }
        /// <summary>
        /// Closes the box: it hides the page, plays the isReaded closing animation for 0.2 s, turns
        /// the box off and stores the next step.
        /// </summary>
        IEnumerator TextIsOver(int textNumber, int nextStory)
        {
            disappear.Play();
            text[textNumber].SetActive(false);
            textBox.SetBool("isReaded", true);
            yield return new WaitForSeconds(.2f);
            textBox.SetBool("isReaded", false);
            textBoxObject.SetActive(false);
            melchiorStoryNum = nextStory;
        }
        IEnumerator StaticText(int textNumber, int nextText)
        {
            // Opens the box after 0.5 s and shows one page 0.4 s later, without setting isReading.
            yield return new WaitForSeconds(.5f);
            textBoxObject.SetActive(true);
            appear.Play();
            yield return new WaitForSeconds(.4f);
            text[textNumber].SetActive(true);
            melchiorStoryNum = nextText;
        }
        IEnumerator EndingStart()
        {
            yield return new WaitForSeconds(.5f);
            textBoxObject.SetActive(true);
            appear.Play();
            yield return new WaitForSeconds(.4f);
            text[0].SetActive(true);
            // Step 1 refers to the page after page 0, so the first Attack press calls NextText(1,
            // 2).
            melchiorStoryNum = 1;
            isReading = true;
        }
    }
