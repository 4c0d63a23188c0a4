/*
 * Lethal barrier that hides itself on any frame where barrierforLastSceneOff is true, the flag set
 * by the BarrierForLastScene switch. While it is active, it spawns a death effect and calls
 * PlayerDie for the player, and it removes enemies not named Box.
 */
using UnityEngine;

public class BarrierLast : MonoBehaviour
{
    public GameObject deathAnim;
    public GameObject enemyDeath;

    void Update()
    {
        if (GameController.gameVariables.barrierforLastSceneOff)
        {
            gameObject.SetActive(false);
        }
    }

    void OnTriggerEnter2D(Collider2D obj)
    {
        if (obj.tag == "Player")
        {
            Instantiate(deathAnim, obj.transform.position, this.transform.rotation);
            GameController.gameVariables.PlayerDie();
        }
        if (obj.tag == "Enemy" && obj.name != "Box")
        {
            obj.gameObject.SetActive(false);
            Instantiate(enemyDeath, obj.transform.position, this.transform.rotation);
        }
    }
}
