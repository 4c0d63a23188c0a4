/*
 * Starts the closing conversation when the player enters the trigger. It picks text2 if all four
 * story flags are set and text1 otherwise. Both paths change the music the same way and open a
 * LAST_SCENE window that holds this component in ftlk. TeleportToLast swaps the player for the
 * teleport effect.
 */
using UnityEngine;

public class FinalTalkBehaviour : MonoBehaviour
{
    
    public UIController uicontrol;
    public GeneralWindowControl wc;
    public GameObject textBoxObject;
    public string[] text1;
    public string[] text2;
    public GameObject teleport;
    /// <summary>
    /// Replaces NLINE markers with newlines in both arrays, once and in place.
    /// </summary>
    void Start(){
       for (int i = 0; i <= text1.Length-1; i++)
        {
            text1[i] = text1[i].Replace("NLINE","\n");  
        } 
        for (int i = 0; i <= text2.Length-1; i++)
        {
            text2[i] = text2[i].Replace("NLINE","\n");  
        }
    }
    void OnTriggerEnter2D(Collider2D col){
        if(col.tag == "Player"){
            if(GameController.gameVariables.haveIgorAwake && GameController.gameVariables.haveLucaSoul && GameController.gameVariables.havePipSoul && GameController.gameVariables.haveBalthazarPow){
                GameController.gameVariables.ChangeMusic(8);
                wc.texts = text2;
                wc.windowType = GeneralWindowControl.WindowType.LAST_SCENE;
                wc.ftlk = this;
                uicontrol.SetActiveWindow(textBoxObject);     
            } else {
                GameController.gameVariables.ChangeMusic(8);
                wc.texts = text1;
                wc.windowType = GeneralWindowControl.WindowType.LAST_SCENE;
                wc.ftlk = this;
                uicontrol.SetActiveWindow(textBoxObject);               
            }

        }
    }
    /// <summary>
    /// Spawns teleport where the player stands, then deactivates the player, so the position is
    /// read before the player disappears.
    /// </summary>
    public void TeleportToLast(){
        Instantiate(teleport, GameController.gameVariables.player.transform.position, Quaternion.identity);
        GameController.gameVariables.player.SetActive(false);
    }

}
