/*
 * Activates the melchior object whenever a Player-tagged collider enters this trigger.
 */
using UnityEngine;

public class FinalMelchiorApear : MonoBehaviour
{
    public GameObject melchior;
    void OnTriggerEnter2D(Collider2D col){
        if(col.tag == "Player"){
            melchior.SetActive(true);            
        }
    }
}
