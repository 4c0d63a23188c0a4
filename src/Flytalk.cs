/*
 * Plays a one-shot scene on activation. It sets the stage to HAVE_FLY_WITH_YOU, opens the
 * cutscene, shows flymov, destroys the barrier and changes the music.
 */
using UnityEngine;

public class Flytalk : MonoBehaviour
{
    public GameObject flymov;
    public GameObject textBoxObject;
    public UIController uicontrol;
    public GeneralWindowControl wc;
    public GameObject barrier;
    public string[] text1;

    void Awake(){
        for (int i = 0; i <= text1.Length-1; i++)
        {
            text1[i] = text1[i].Replace("NLINE","\n");  
        }
    }
    void OnEnable()
    {
        GameController.gameVariables.UpdateProgress((int)GameController.GameProgress.HAVE_FLY_WITH_YOU);
        wc.texts = text1;
        wc.windowType = GeneralWindowControl.WindowType.CUTSCENE;
        uicontrol.SetActiveWindow(textBoxObject);
        flymov.SetActive(true);
        Destroy(barrier);
        GameController.gameVariables.ChangeMusic(7);
        // Destroying itself makes this scene a single event, since a destroyed object cannot be
        // enabled again.
        Destroy(this.gameObject);
    }

}
