/*
 * Destroys its object on the first frame finalBossDefeated is true.
 */
using UnityEngine;

public class DestroyForLastState : MonoBehaviour
{
    void Update(){
        if(GameController.gameVariables.finalBossDefeated == true){
            Destroy(this.gameObject);
        }
    }
}
