/*
 * Keeps at most one UI window open through the static activeWindow, which every UIController
 * shares. SetActiveWindow swaps the open window, remembers its GeneralWindowControl and sets the
 * game state from the window type: signs keep play running, and the other listed types switch to
 * MENUPAUSE. CloseActiveWindow hides the window, clears waitingTosave and optionally resumes play.
 * Update opens the pause menu on Cancel and shows the diamond indicator only while the player
 * object is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIController : MonoBehaviour
{

    public static GameObject activeWindow;
    GeneralWindowControl windControl;
    public GameObject menu;
    public GameObject diamondInd;


    public void SetActiveWindow(GameObject window)
    {
        if (activeWindow == null)
        {
            windControl = window.GetComponent<GeneralWindowControl>();
            activeWindow = window;
            activeWindow.SetActive(true);
        
        }
        else              
        {
            // Requesting the window that is already open changes nothing visible, but the state is
            // still reapplied below.
            if (activeWindow != window)
            {
                windControl = window.GetComponent<GeneralWindowControl>();
                activeWindow.SetActive(false);
                activeWindow = window;
                activeWindow.SetActive(true);
            }          
        }

        // Window types not listed in the switch leave the game state unchanged.
        SwitchWindowType();
    }

    public void SetActiveWindowInDelay(float timedelay ,GameObject window)
    {

        // The delay runs as a coroutine on this component, so it is lost if this object is
        // deactivated before it fires.
        StartCoroutine(DelayedWindowShow(timedelay, window));

    }

    IEnumerator DelayedWindowShow(float timedelay , GameObject window)
    {
        yield return new WaitForSeconds(timedelay);
        SetActiveWindow(window);
    }

    void SwitchWindowType()
    {
        switch (windControl.windowType)
        {
            case GeneralWindowControl.WindowType.SIGN:


                GameController.gameVariables.UpdateState(GameController.GameState.PLAYING);
                break;

            case GeneralWindowControl.WindowType.MENUSAVE:
                GameController.gameVariables.UpdateState(GameController.GameState.MENUPAUSE);
                break;

            case GeneralWindowControl.WindowType.CUTSCENE:
                GameController.gameVariables.UpdateState(GameController.GameState.MENUPAUSE);
                break;

            case GeneralWindowControl.WindowType.EFFECTCUTSCENE:
                GameController.gameVariables.UpdateState(GameController.GameState.MENUPAUSE);
                break;

            case GeneralWindowControl.WindowType.TALKCUTSCENE:
                GameController.gameVariables.UpdateState(GameController.GameState.MENUPAUSE);
                break;

            case GeneralWindowControl.WindowType.MECHIORCUTSCENE:
                GameController.gameVariables.UpdateState(GameController.GameState.MENUPAUSE);
                break;
            case GeneralWindowControl.WindowType.EFFECT_CUT2:
                GameController.gameVariables.UpdateState(GameController.GameState.MENUPAUSE);
                break;

            case GeneralWindowControl.WindowType.LAST_SCENE:
                GameController.gameVariables.UpdateState(GameController.GameState.MENUPAUSE);
                break;

            case GeneralWindowControl.WindowType.BCUTSCENE:
                GameController.gameVariables.UpdateState(GameController.GameState.MENUPAUSE);
                break;
        }
    }

    public void CloseActiveWindow(bool setPlay)
    {
        // Precondition: a window must be open, because activeWindow is dereferenced without a
        // check.
        activeWindow.SetActive(false);
        activeWindow = null;
        // windControl can be null here, for example after Update opens the pause menu, which sets
        // activeWindow without setting windControl.
        if (windControl!= null)
        {
            windControl.waitingTosave = false;
          windControl = null;
        }


        if (setPlay)
        {
            GameController.gameVariables.UpdateState(GameController.GameState.PLAYING);
        }
    }

    private void Update()
    {
        // Cancel opens the pause menu only when no window is open and an active player exists, so
        // the menu never stacks over another window.
        if (Input.GetButtonDown("Cancel") && activeWindow == null)
        {
            if (GameController.gameVariables.player != null)
            {
                if (GameController.gameVariables.player.activeSelf)
                {
                    menu.SetActive(true);
                    activeWindow = menu;
                    GameController.gameVariables.UpdateState(GameController.GameState.PAUSED);
                }
                   
            }
        }         

        if (GameController.gameVariables.player != null)
        {
            if (GameController.gameVariables.player.activeSelf)
            {
                diamondInd.SetActive(true);
            }
            else
            {
                diamondInd.SetActive(false);
            }
        }
    }
}
