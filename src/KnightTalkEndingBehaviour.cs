    /*
     * Runs the knight's two-part ending dialogue and his change into a flying form. Awake turns
     * each NLINE token in both text arrays into a newline. Enabling the object waits 1.5 s, stops
     * the shared audio source, shows text1 as a CUTSCENE window and makes the knight's body
     * kinematic. FinalTalk marks progress as ARTUO_FOUND and shows text2. Update then waits for
     * the text box to close, plays the death animation and moves progress to ARTUO_FLY. 1.5 s
     * later TranformInFly replaces this object with knightNight and a deadAnim instance.
     */
    using System.Collections;
    using UnityEngine;
    
    public class KnightTalkEndingBehaviour: MonoBehaviour
    {
        public GameObject textBoxObject;
        public Animator knightAnim;
        public GameObject knightNight, deadAnim;
        public UIController uicontrol;
        public GeneralWindowControl wc;
        public GameObject barrier;
        public string[] text1;
        public string[] text2;
        void Awake()
        {
            // Rewrites the serialized strings in place, once per Awake, so the text window
            // receives real line breaks.
            for (int a = 0; a <= text1.Length - 1; a++)
                text1[a] = text1[a].Replace("NLINE", "\n");
            for (int a = 0; a <= text2.Length - 1; a++)
                text2[a] = text2[a].Replace("NLINE", "\n");    
        }
        void OnEnable()
        {
            StartCoroutine(startTalk());
        }
        void Update()
        {
            switch (GameController.gameVariables.gameProgress) {
                case (GameController.GameProgress.ARTUO_FOUND):
                       // This branch runs on any frame where progress is ARTUO_FOUND and the box
                       // is inactive, so the death step follows the closing of the FinalTalk
                       // dialogue.
                       if (!textBoxObject.activeSelf) {
                        knightAnim.SetBool("Die", true);
                        GameController.gameVariables.UpdateProgress((int)GameController.GameProgress.ARTUO_FLY);
                        StartCoroutine(TranformInFly());
                        }
                       break;
            default:
                break;
            }
        }
        IEnumerator startTalk(){
             yield return new WaitForSeconds(1.5f);
             GameController.gameVariables.audioS.Stop();
             wc.texts = text1;
             wc.windowType = GeneralWindowControl.WindowType.CUTSCENE;
             uicontrol.SetActiveWindow(textBoxObject);
             Rigidbody2D rig= gameObject.GetComponent<Rigidbody2D>();
             rig.isKinematic = true;
        }
     IEnumerator  TranformInFly(){
         yield return new WaitForSeconds(1.5f);
         Instantiate(deadAnim,transform.position,transform.rotation);
         knightNight.SetActive(true);
         // Turning this object off comes last because it also stops coroutines running on it.
         gameObject.SetActive(false);
     }
    public void FinalTalk(){
        // The progress is set and the window is requested in the same call, so no Update runs
        // between the two steps.
        GameController.gameVariables.UpdateProgress((int)GameController.GameProgress.ARTUO_FOUND);
        wc.texts = text2;
        wc.windowType = GeneralWindowControl.WindowType.TALKCUTSCENE;
        uicontrol.SetActiveWindow(textBoxObject);
    }
     }
