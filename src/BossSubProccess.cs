/*
 * On each collision with an Enemy-tagged object, spawns hit at the first contact point and calls
 * bs.AdjHealth.
 */
using UnityEngine;

public class BossSubProccess : MonoBehaviour
{
    public BossBehaviour bs;
    public GameObject hit;
    void OnCollisionEnter2D(Collision2D col){
        if(col.gameObject.tag == "Enemy"){
            Instantiate(hit,col.contacts[0].point, Quaternion.identity);
            bs.AdjHealth();
            
        }
    }
}
