/*
 * Breakable box whose reaction to GotHit depends on story progress. In NEWGAME or IGORFIRSTTALK,
 * with the player inside its trigger, a hit advances progress and loads this box's texts into the
 * textbox window as a cutscene. It then pauses the game and opens the window a second later, after
 * the player's angry message, and the box survives. In the two metal-found states a hit does
 * nothing. In any other state, the box breaks into a death effect and diamonds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MetalBoxBehaviour : MonoBehaviour
{
    int maxNumberOfDiamonds = 5;
    public GameObject death;
    public GameObject hit;
    public bool isHited;
    public Rigidbody2D rigidBod;
    public GameObject diamond;
    public string []texts;
    public GameObject textBox;
    public UIController uiControl;
    GeneralWindowControl winCont;
    public PlayerController player;
    public bool isPlayerInTrigger;


    // Start is called before the first frame update
    void Start()
    {
        // Turns the NLINE marker into a real line break before the cutscene texts are shown.
        for (int i = 0; i <= texts.Length - 1; i++)
        {
            texts[i] = texts[i].Replace("NLINE", "\n");
        }
    }

    private void OnEnable()
    {
        // Re-enabling resets the box to an unhit, kinematic, upright state.
        isHited = false;
        rigidBod = GetComponent<Rigidbody2D>();
        rigidBod.isKinematic = true;
        transform.rotation = Quaternion.identity;
    }

    void GotHit()
    {
        switch (GameController.gameVariables.gameProgress)
        {
            case GameController.GameProgress.NEWGAME:

                if (isPlayerInTrigger)
                {
                    // Progress advances before the cutscene opens, so a second hit falls into the
                    // FIRSTMETALFOUND case and is ignored.
                    GameController.gameVariables.UpdateProgress((int)GameController.GameProgress.FIRSTMETALFOUND);
                    winCont = textBox.GetComponent<GeneralWindowControl>();
                    winCont.texts = texts;
                    winCont.windowType = GeneralWindowControl.WindowType.CUTSCENE;
                    StartCoroutine(WaitForScene());
                    GameController.gameVariables.UpdateState(GameController.GameState.MENUPAUSE);
                }

                break;
            case GameController.GameProgress.IGORFIRSTTALK:

                if (isPlayerInTrigger)
                {
                    GameController.gameVariables.UpdateProgress((int)GameController.GameProgress.METALFOUNDAFTERTALK);
                    winCont = textBox.GetComponent<GeneralWindowControl>();
                    winCont.texts = texts;
                    winCont.windowType = GeneralWindowControl.WindowType.CUTSCENE;
                    StartCoroutine(WaitForScene());
                    GameController.gameVariables.UpdateState(GameController.GameState.MENUPAUSE);
                }

                break;
            case GameController.GameProgress.FIRSTMETALFOUND:
                break;
            case GameController.GameProgress.METALFOUNDAFTERTALK:
                break;

            default:
                
                Instantiate(death, gameObject.transform.position, Quaternion.identity);
                // Random.Range with int arguments excludes its upper bound, so with
                // maxNumberOfDiamonds at 5 this spawns 1 to 4 diamonds.
                int numOfDiamonds = Random.Range(1, maxNumberOfDiamonds);
                for (int i = 0; i < numOfDiamonds; i++)
                {
                    Instantiate(diamond, transform.position, Quaternion.identity);
                }
                gameObject.SetActive(false);
                break;
        }

    }

    IEnumerator WaitForScene()
    {
        player.ShowMessageAngry();
        yield return new WaitForSeconds(1);
        uiControl.SetActiveWindow(textBox);
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.gameObject.tag == "Player")
        {
            isPlayerInTrigger = true;
            // The PlayerController is cached on entry for WaitForScene and is not cleared on exit.
            player = col.gameObject.GetComponent<PlayerController>();
        }
    }
    void OnTriggerExit2D(Collider2D col)
    {
        if (col.gameObject.tag == "Player")
        {
            isPlayerInTrigger = false;
        }
    }
}
