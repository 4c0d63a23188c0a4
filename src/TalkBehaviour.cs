/*
 * Drives one character's dialogue by reading and advancing the shared story stage in
 * GameController.gameVariables. The 2D trigger sets isTouched and cangetInput while the player
 * stands inside. Update then either answers a Submit press or, when no window is open, starts a
 * follow-up talk on its own once the stage matches. Each branch loads a text array and a window
 * type into the GeneralWindowControl and opens the box through UIController, and many also move
 * the stage forward so the same branch does not fire again. Delayed openings are paired with
 * coroutines that restore input or the stage after the same wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TalkBehaviour : MonoBehaviour {
    
    /// <summary>
    /// characterName picks which outer switch in Update runs. MELCHIOR has a case in neither
    /// switch, so for it a Submit press only sets the sprite's facing.
    /// </summary>
    public enum CharacterName { IGOR,LUCA,PIP,CASPAR,BALTHAZAR,MELCHIOR}
    public CharacterName characterName; 
    /// <summary>
    /// On each Submit, true sets the sprite's x scale to -1, mirroring it; false sets it to 1.
    /// </summary>
    public bool isLeftColl;
    public bool isTouched;
    /// <summary>
    /// Set true by NextText once it shows the next text object, and nothing here sets it back to
    /// false.
    /// </summary>
    public bool isReading;
    /// <summary>
    /// UI objects shown one at a time by IgorFirstScene, NextText and StaticText, indexed by their
    /// textNumber arguments.
    /// </summary>
    public GameObject[] text;
    public GameObject powerPart2;
    public GameObject sprite;
    
    public GameObject powerParticle;
    public Animator signAnim;
    public AudioSource sound;
    public AudioSource appear;
    public AudioSource disappear;
    public AudioSource igorAttack;
    public GeneralWindowControl winCont;
    /// <summary>
    /// A gate for the Submit path, separate from isTouched. The trigger sets both, but the
    /// automatic talks clear only this one, so a press during a delayed opening is ignored.
    /// AllowInput or UpdateStateLate sets it back after the same delay.
    /// </summary>
    bool cangetInput;
    public AudioClip startSoundText;

    /// <summary>
    /// The arrays are chosen per character and stage, so one field holds different lines on
    /// different characters; for example, igorTexts3 is a story talk for IGOR, LUCA and PIP alike.
    /// </summary>
    public string[] defaultText;
    public string[] igorTexts;
    public string[] igorTexts2;
    public string[] igorTexts3;
    public string[] igorTexts4;
    public string[] igorTexts5;
    public string[] chTexts6;
    public string[] chTexts7;
    public string[] chTexts8;

    public GameObject textBoxObject;
    public UIController uiControl;
    /// <summary>
    /// True from the start of IGOR's automatic IGORSECONDTALK talk until UpdateStateLate finishes,
    /// covering the 1.5 seconds in which the stage has not yet changed.
    /// </summary>
    bool runOnce;
    /// <summary>
    /// Records the array handed to the window in the branches that assign it; the other branches
    /// set winCont.texts directly.
    /// </summary>
    string[] textToShow;
    /// <summary>
    /// Taken from the player's collider on entering the trigger. The automatic talks call
    /// ShowMessageAngry on it, and their isTouched check means the player has entered first.
    /// </summary>
    public PlayerTextControl ch;

    /// <summary>
    /// Rewrites each entry of every text array once, replacing the literal NLINE with a newline;
    /// for example "Hi.NLINEBye." becomes two lines. The arrays change in place, so every window
    /// later gets the converted strings. An empty array skips its loop, because Length - 1 is -1.
    /// </summary>
    private void Awake() {
        for (int i = 0; i <= defaultText.Length - 1; i++) {
            defaultText[i] = defaultText[i].Replace("NLINE", "\n");
        }
        for (int i = 0; i <= igorTexts.Length - 1; i++) {
            igorTexts[i] = igorTexts[i].Replace("NLINE", "\n");
        }
        for (int i = 0; i <= igorTexts2.Length - 1; i++) {
            igorTexts2[i] = igorTexts2[i].Replace("NLINE", "\n");
        }
        for (int i = 0; i <= igorTexts3.Length - 1; i++) {
            igorTexts3[i] = igorTexts3[i].Replace("NLINE", "\n");
        }
        for (int i = 0; i <= igorTexts4.Length - 1; i++) {
            igorTexts4[i] = igorTexts4[i].Replace("NLINE", "\n");
        }
        for (int i = 0; i <= igorTexts5.Length - 1; i++) {
            igorTexts5[i] = igorTexts5[i].Replace("NLINE", "\n");
        }
        for (int i = 0; i <= chTexts6.Length - 1; i++) {
            chTexts6[i] = chTexts6[i].Replace("NLINE", "\n");
        }
        for (int i = 0; i <= chTexts7.Length - 1; i++) {
            chTexts7[i] = chTexts7[i].Replace("NLINE", "\n");
        }
        for (int i = 0; i <= chTexts8.Length - 1; i++) {
            chTexts8[i] = chTexts8[i].Replace("NLINE", "\n");
        }

    }
    /// <summary>
    /// Only objects tagged Player count. Entering sets the sign animator's isTouched flag and both
    /// input flags, and caches the player's PlayerTextControl in ch.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D obj) {
        
        if (obj.tag == "Player") {
            signAnim.SetBool("isTouched", true);
            isTouched = true;
            cangetInput = true;
            ch = obj.gameObject.GetComponent<PlayerTextControl>();
        }
    }
    /// <summary>
    /// The player leaving the trigger closes an open window.
    /// </summary>
    private void OnTriggerExit2D(Collider2D obj) {
        // Both flags are cleared even while a window is open, so neither Update branch can start
        // another talk until the player comes back.
        if (obj.tag == "Player") {
            signAnim.SetBool("isTouched", false);
            isTouched = false;
            cangetInput = false;
        }
        if (obj.tag == "Player" && textBoxObject.activeSelf) {
            winCont.Close(true);
        }

    }
    // Update is called once per frame
    void Update() {
        
        // Manual talk: all four conditions must hold in the same frame, so a press while a box is
        // open, or while cangetInput is cleared during a delayed opening, does nothing. The
        // else-if below runs on every other frame in which no box is open.
        if (isTouched && Input.GetButtonDown("Submit") && !textBoxObject.activeSelf && cangetInput) {
            if (isLeftColl) {
                sprite.transform.localScale = new Vector3(-1f, 1f, 1f);
            } else {
                sprite.transform.localScale = new Vector3(1f, 1f, 1f);
            }
            switch (characterName) {
                case CharacterName.IGOR:

                    // For IGOR the current stage chooses the text, the window type and the next
                    // stage. Any stage without a case falls to default, which shows defaultText as
                    // a SIGN window and leaves progress as it is.
                    switch (GameController.gameVariables.gameProgress) {
                        // First talk: plays the attack sound, shows igorTexts, and advances the
                        // stage by passing the integer 1 to UpdateProgress.
                        case GameController.GameProgress.NEWGAME:
                            igorAttack.Play();
                            winCont.texts = igorTexts;
                            winCont.windowType = GeneralWindowControl.WindowType.TALKCUTSCENE;
                            uiControl.SetActiveWindow(textBoxObject);
                            GameController.gameVariables.UpdateProgress(1);

                            break;
                        // Opens an EFFECTCUTSCENE window with this component stored in
                        // winCont.tlk, and moves to IGORTHIRDTALK at once. The automatic
                        // IGORTHIRDTALK talk below can only start on a frame when the box is
                        // inactive.
                        case GameController.GameProgress.METALFOUNDAFTERTALK:
                            winCont.windowType = GeneralWindowControl.WindowType.EFFECTCUTSCENE;
                            winCont.tlk = this;
                            textToShow = igorTexts3;
                            winCont.texts = textToShow;
                            uiControl.SetActiveWindow(textBoxObject);

                            GameController.gameVariables.UpdateProgress((int)GameController.GameProgress.IGORTHIRDTALK);
                            break;
                        // Reuses the first talk's sound and igorTexts, but moves to
                        // IGORSECONDTALK, whose follow-up talk starts automatically.
                        case GameController.GameProgress.FIRSTMETALFOUND:
                            igorAttack.Play();
                            winCont.texts = igorTexts;
                            winCont.windowType = GeneralWindowControl.WindowType.TALKCUTSCENE;
                            uiControl.SetActiveWindow(textBoxObject);
                            GameController.gameVariables.UpdateProgress((int)GameController.GameProgress.IGORSECONDTALK);
                            break;
                        // After the first boss, IGOR passes the story to LUCA: the stage becomes
                        // GO_TALK_TO_LUCA, which LUCA's Submit branch checks.
                        case GameController.GameProgress.FIRST_BOSS_DEFEATED:
                            winCont.texts = chTexts6;
                            winCont.windowType = GeneralWindowControl.WindowType.CUTSCENE;
                            uiControl.SetActiveWindow(textBoxObject);
                            GameController.gameVariables.UpdateProgress((int)GameController.GameProgress.GO_TALK_TO_LUCA);
                            break;
                        default:
                            winCont.windowType = GeneralWindowControl.WindowType.SIGN;
                            textToShow = defaultText;
                            winCont.texts = textToShow;
                            uiControl.SetActiveWindow(textBoxObject);
                            break;
                    }


                    break;
                // PIP uses the same field names for PIP's own lines. Of the four named stages,
                // three change shared state: two advance the stage and one sets canGetToBalthazar.
                case CharacterName.PIP:
                    switch (GameController.gameVariables.gameProgress) {
                        case GameController.GameProgress.HAVEIGORSOUL:
                            winCont.windowType = GeneralWindowControl.WindowType.SIGN;
                            winCont.texts = igorTexts;
                            uiControl.SetActiveWindow(textBoxObject);
                            break;
                        case GameController.GameProgress.LUCA_FIRST_TALK:
                            winCont.windowType = GeneralWindowControl.WindowType.EFFECTCUTSCENE;
                            winCont.tlk = this;
                            textToShow = igorTexts2;
                            winCont.texts = textToShow;
                            uiControl.SetActiveWindow(textBoxObject);
                            GameController.gameVariables.UpdateProgress((int)GameController.GameProgress.IGOR_AWAKE);
                            break;
                        // Needs RedDiamondObtained. The first such talk sets canGetToBalthazar and
                        // shows igorTexts4. Every later talk at this stage, and any talk without
                        // the diamond, falls back to defaultText.
                        case GameController.GameProgress.GOT_LUCA_SOUL:
                            if (GameController.gameVariables.RedDiamondObtained) {
                                if (!GameController.gameVariables.canGetToBalthazar) {
                                    GameController.gameVariables.canGetToBalthazar = true;
                                    winCont.windowType = GeneralWindowControl.WindowType.CUTSCENE;
                                    winCont.texts = igorTexts4;
                                    uiControl.SetActiveWindow(textBoxObject);
                                } else {
                                    winCont.windowType = GeneralWindowControl.WindowType.SIGN;
                                    textToShow = defaultText;
                                    winCont.texts = textToShow;
                                    uiControl.SetActiveWindow(textBoxObject);
                                }
                            } else {
                                winCont.windowType = GeneralWindowControl.WindowType.SIGN;
                                textToShow = defaultText;
                                winCont.texts = textToShow;
                                uiControl.SetActiveWindow(textBoxObject);
                            }
                            break;
                        case GameController.GameProgress.HAVE_FLY_WITH_YOU:
                            // The stage moves to LAST_SCENE_READY before the window opens, so
                            // PIP's automatic LAST_SCENE_READY talk follows once this box is
                            // closed while the player is still inside.
                            GameController.gameVariables.UpdateProgress((int)GameController.GameProgress.LAST_SCENE_READY);
                            winCont.windowType = GeneralWindowControl.WindowType.EFFECT_CUT2;
                            winCont.tlk = this;
                            winCont.texts = igorTexts5;
                            uiControl.SetActiveWindow(textBoxObject);
                            break;
                        default:
                            winCont.windowType = GeneralWindowControl.WindowType.SIGN;
                            textToShow = defaultText;
                            winCont.texts = textToShow;
                            uiControl.SetActiveWindow(textBoxObject);
                            break;
                    }
                    break;
                // At HAVEIGORSOUL LUCA sets FOUND_LUCA, whose automatic follow-up moves on to
                // LUCA_FIRST_TALK. At GO_TALK_TO_LUCA, set by IGOR after the first boss, LUCA
                // opens the effect window and moves to HAVE_LUCA_SOUL.
                case CharacterName.LUCA:
                    switch (GameController.gameVariables.gameProgress) {
                        case GameController.GameProgress.HAVEIGORSOUL:
                            winCont.windowType = GeneralWindowControl.WindowType.TALKCUTSCENE;
                            GameController.gameVariables.UpdateProgress((int)GameController.GameProgress.FOUND_LUCA);
                            winCont.texts = igorTexts;
                            uiControl.SetActiveWindow(textBoxObject);
                            break;
                        case GameController.GameProgress.GO_TALK_TO_LUCA:
                            winCont.windowType = GeneralWindowControl.WindowType.EFFECTCUTSCENE;
                            winCont.tlk = this;
                            textToShow = igorTexts3;
                            winCont.texts = textToShow;
                            uiControl.SetActiveWindow(textBoxObject);
                            GameController.gameVariables.UpdateProgress((int)GameController.GameProgress.HAVE_LUCA_SOUL);
                            break;
                        default:
                            winCont.windowType = GeneralWindowControl.WindowType.SIGN;
                            textToShow = defaultText;
                            winCont.texts = textToShow;
                            uiControl.SetActiveWindow(textBoxObject);
                            break;
                    }
                    break;
                // Works on flags instead of the stage. The first press, with haveBalthazarPow
                // false, shows defaultText in EFFECT_CUT2 and sets the flag. Once that box closes,
                // the automatic branch sees the power with balthazarDontact still false, sets it,
                // and shows igorTexts after 2 seconds. Later presses show igorTexts2. While the
                // power is held but balthazarDontact is still false, Submit opens nothing.
                case CharacterName.BALTHAZAR:
                    if (GameController.gameVariables.haveBalthazarPow == false) {
                        winCont.windowType = GeneralWindowControl.WindowType.EFFECT_CUT2;
                        winCont.tlk = this;
                        winCont.texts = defaultText;
                        uiControl.SetActiveWindow(textBoxObject);
                        GameController.gameVariables.haveBalthazarPow = true;
                    } else if (GameController.gameVariables.balthazarDontact == true) {
                        winCont.windowType = GeneralWindowControl.WindowType.SIGN;
                        winCont.tlk = this;
                        winCont.texts = igorTexts2;
                        uiControl.SetActiveWindow(textBoxObject);
                    }
                    break;

                // Reads foundCaspar without changing it: while it is false, defaultText plays as a
                // cutscene; once it is true, igorTexts shows as a sign.
                case CharacterName.CASPAR:
                    if (GameController.gameVariables.foundCaspar == false) {
                        winCont.windowType = GeneralWindowControl.WindowType.CUTSCENE;
                        textToShow = defaultText;
                        winCont.texts = textToShow;
                        uiControl.SetActiveWindow(textBoxObject);
                    } else {
                        winCont.windowType = GeneralWindowControl.WindowType.SIGN;
                        textToShow = igorTexts;
                        winCont.texts = textToShow;
                        uiControl.SetActiveWindow(textBoxObject);
                    }
                    break;
            }



        } else if (!textBoxObject.activeSelf) {

            // Automatic talks, checked every frame with no box open and no key press needed. Each
            // case clears cangetInput so Submit cannot cut in. In the same frame it also changes
            // the stage, runOnce or balthazarDontact, so the case does not match again on the next
            // frame.
            switch (characterName) {
                case CharacterName.IGOR:
                    if (isTouched) {
                        switch (GameController.gameVariables.gameProgress) {
                            case GameController.GameProgress.IGORFORSTCONV:
                                cangetInput = false;
                                // The angry bubble on ch shows at once and the box opens 1.5
                                // seconds later. AllowInput, with the same 1.5 seconds, gives
                                // Submit back only after that wait.
                                GameController.gameVariables.UpdateProgress(2);
                                winCont.windowType = GeneralWindowControl.WindowType.CUTSCENE;                             
                                textToShow = igorTexts2;
                                winCont.texts = textToShow;
                                ch.ShowMessageAngry();
                                uiControl.SetActiveWindowInDelay(1.5f, textBoxObject);
                                StartCoroutine(AllowInput(1.5f));
                                break;
                            case GameController.GameProgress.IGORSECONDTALK:
                                if (runOnce == false) {

                                    cangetInput = false;
                                    runOnce = true;
                                    winCont.windowType = GeneralWindowControl.WindowType.EFFECTCUTSCENE;
                                    winCont.tlk = this;
                                    textToShow = igorTexts4;
                                    winCont.texts = textToShow;
                                    ch.ShowMessageAngry();
                                    uiControl.SetActiveWindowInDelay(1.5f, textBoxObject);
                                    // Unlike the other cases, the stage changes only after the
                                    // delay, when UpdateStateLate runs. runOnce keeps this case
                                    // from restarting on each frame in between.
                                    StartCoroutine(UpdateStateLate(1.5f, (int)GameController.GameProgress.IGORTHIRDTALK));
                                }
                                break;
                            case GameController.GameProgress.IGORTHIRDTALK:
                                cangetInput = false;
                                // HAVEIGORSOUL is the stage that PIP's and LUCA's Submit branches
                                // check next.
                                GameController.gameVariables.UpdateProgress((int)GameController.GameProgress.HAVEIGORSOUL);
                                winCont.texts = igorTexts5;
                                winCont.windowType = GeneralWindowControl.WindowType.CUTSCENE;
                                winCont.tlk = this;
                                // A 6-second delay before the window, matched by AllowInput, so
                                // Submit stays blocked for the whole wait.
                                uiControl.SetActiveWindowInDelay(6f, textBoxObject);
                                StartCoroutine(AllowInput(6f));
                                break;
                        }
                    }
                    break;
                case CharacterName.LUCA:
                    if (isTouched) {
                        switch (GameController.gameVariables.gameProgress) {
                            // FOUND_LUCA is set by LUCA's own Submit branch at HAVEIGORSOUL, so
                            // this follow-up comes right after that window closes.
                            case GameController.GameProgress.FOUND_LUCA:
                                cangetInput = false;
                                GameController.gameVariables.UpdateProgress((int)GameController.GameProgress.LUCA_FIRST_TALK);
                                winCont.windowType = GeneralWindowControl.WindowType.CUTSCENE;
                                textToShow = igorTexts2;
                                winCont.texts = textToShow;
                                ch.ShowMessageAngry();
                                uiControl.SetActiveWindowInDelay(1.5f, textBoxObject);
                                StartCoroutine(AllowInput(1.5f));
                                break;
                            case GameController.GameProgress.HAVE_LUCA_SOUL:
                                cangetInput = false;
                                // GOT_LUCA_SOUL is the stage PIP's RedDiamondObtained check reads.
                                GameController.gameVariables.UpdateProgress((int)GameController.GameProgress.GOT_LUCA_SOUL);
                                winCont.texts = igorTexts4;
                                winCont.windowType = GeneralWindowControl.WindowType.CUTSCENE;
                                winCont.tlk = this;
                                uiControl.SetActiveWindowInDelay(6f, textBoxObject);
                                StartCoroutine(AllowInput(6f));
                                break;
                        }


                    }
                    break;
                case CharacterName.PIP:
                    if (isTouched) {
                        switch (GameController.gameVariables.gameProgress) {
                            // IGOR_AWAKE is set by PIP's LUCA_FIRST_TALK Submit branch; this
                            // follow-up moves on to IGOR_WAKEREADY after a 6-second opening.
                            case GameController.GameProgress.IGOR_AWAKE:
                                cangetInput = false;
                                GameController.gameVariables.UpdateProgress((int)GameController.GameProgress.IGOR_WAKEREADY);
                                winCont.texts = igorTexts3;
                                winCont.windowType = GeneralWindowControl.WindowType.CUTSCENE;
                                winCont.tlk = this;
                                uiControl.SetActiveWindowInDelay(6f, textBoxObject);
                                StartCoroutine(AllowInput(6f));
                                break;
                            // Reached through PIP's HAVE_FLY_WITH_YOU Submit branch; moves to
                            // LAST_SCENE_READY2, opening the box after 2 seconds.
                            case GameController.GameProgress.LAST_SCENE_READY:
                                cangetInput = false;
                                GameController.gameVariables.UpdateProgress((int)GameController.GameProgress.LAST_SCENE_READY2);
                                winCont.texts = chTexts6;
                                winCont.windowType = GeneralWindowControl.WindowType.CUTSCENE;
                                winCont.tlk = this;
                                uiControl.SetActiveWindowInDelay(2f, textBoxObject);
                                StartCoroutine(AllowInput(2f));
                                break;
                        }
                    }
                    break;
                case CharacterName.BALTHAZAR:
                    if (isTouched && GameController.gameVariables.haveBalthazarPow == true && textBoxObject.activeSelf == false && GameController.gameVariables.balthazarDontact == false) {

                        // Setting balthazarDontact first makes this talk happen once, and it also
                        // switches BALTHAZAR's Submit branch to igorTexts2.
                        GameController.gameVariables.balthazarDontact = true;
                        cangetInput = false;
                        winCont.texts = igorTexts;
                        winCont.windowType = GeneralWindowControl.WindowType.CUTSCENE;
                        winCont.tlk = this;
                        uiControl.SetActiveWindowInDelay(2f, textBoxObject);
                        StartCoroutine(AllowInput(2f));
                    }
                    break;
            }
        }
    }
    /// <summary>
    /// Re-enables the Submit path after waittime seconds of scaled time. If the player left
    /// meanwhile, cangetInput becomes true again, but isTouched stays false, so Submit stays
    /// blocked until the player re-enters.
    /// </summary>
    IEnumerator AllowInput(float waittime) {
        yield return new WaitForSeconds(waittime);
        cangetInput = true;
    }

    /// <summary>
    /// Applies a delayed stage change, then clears runOnce and gives input back. For example,
    /// UpdateStateLate(1.5f, IGORTHIRDTALK) moves the story on 1.5 seconds after the IGORSECONDTALK
    /// talk starts.
    /// </summary>
    IEnumerator UpdateStateLate(float waittime, int progressID) {
        yield return new WaitForSeconds(waittime);
        GameController.gameVariables.UpdateProgress(progressID);
        runOnce = false;
        cangetInput = true;

    }

    IEnumerator UpdateStateDelay() {
        yield return new WaitForSeconds(1f);

    }
    /// <summary>
    /// Stops player movement through GameControl and plays the attack sound. It opens the box after
    /// 0.5 seconds, then shows text[0] 0.4 seconds later and sets igorStoryNum to 1, about 0.9
    /// seconds in all.
    /// </summary>
    IEnumerator IgorFirstScene() {
        GameControl.variables.canMove = false;
        GameControl.variables.resetAnimations = true;
        igorAttack.Play();
        yield return new WaitForSeconds(0.5f);
        textBoxObject.SetActive(true);

        appear.Play();
        yield return new WaitForSeconds(0.4f);
        text[0].SetActive(true);
        GameControl.variables.igorStoryNum = 1;
    }
    /// <summary>
    /// Hides text[textNumber - 1], plays appear, and after 0.2 seconds shows text[textNumber], so
    /// textNumber must be at least 1 and below text.Length. For example, NextText(2, 3) swaps
    /// text[1] for text[2] and sets igorStoryNum to 3.
    /// </summary>
    IEnumerator NextText(int textNumber, int storyNumber) {
        text[textNumber - 1].SetActive(false);
        appear.Play();
        yield return new WaitForSeconds(0.2f);
        text[textNumber].SetActive(true);
        GameControl.variables.igorStoryNum = storyNumber;
        isReading = true;
    }
    /// <summary>
    /// Opens the same way as IgorFirstScene, but plays sound instead of igorAttack and shows a text
    /// index chosen by the caller. nextText is stored as igorStoryNum and is not used as an index.
    /// </summary>
    IEnumerator StaticText(int textNumber, int nextText) {
        GameControl.variables.canMove = false;
        GameControl.variables.resetAnimations = true;
        sound.Play();
        yield return new WaitForSeconds(0.5f);
        textBoxObject.SetActive(true);
        appear.Play();
        yield return new WaitForSeconds(0.4f);
        text[textNumber].SetActive(true);
        GameControl.variables.igorStoryNum = nextText;
    }
    /// <summary>
    /// Public entry point that starts GivePower as a coroutine on this component.
    /// </summary>
    public void powerEffectScene() {
        StartCoroutine(GivePower());
    }
    /// <summary>
    /// Spawns powerPart2 at the player's current position with no rotation. The instance is neither
    /// parented nor stored.
    /// </summary>
    public void Power2() {
        Instantiate(powerPart2, GameController.gameVariables.player.transform.position, Quaternion.identity);
    }

    /// <summary>
    /// Turns on powerParticle, then waits 7 seconds before the coroutine ends.
    /// </summary>
    IEnumerator GivePower() {
        powerParticle.SetActive(true);

        yield return new WaitForSeconds(7f);
    }


}
