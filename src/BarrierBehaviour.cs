/*
 * Trigger hazard: a collider tagged Player or HitPlayer calls the shared PlayerDie. An Enemy not
 * named Box is deactivated, and a death effect is spawned in its place.
 */
using UnityEngine;

public class BarrierBehaviour : MonoBehaviour
{
    public GameObject deathAnim;
    public GameObject enemyDeath;

    void OnTriggerEnter2D(Collider2D obj)
    {
        if (obj.tag == "Player" || obj.tag == "HitPlayer")
        {
            GameController.gameVariables.PlayerDie();
        }
        if (obj.tag == "Enemy" && obj.name != "Box")
        {
            obj.gameObject.SetActive(false);
            Instantiate(enemyDeath, obj.transform.position, this.transform.rotation);
        }
    }
}
