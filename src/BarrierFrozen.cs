/*
 * Lethal trigger that deactivates itself on any frame where the shared barrierFrozen1Inactive flag
 * is set. Until then, a touching player is hidden, replaced by a death effect and reported through
 * PlayerDie, and enemies not named Box are removed the same way.
 */
using UnityEngine;

public class BarrierFrozen : MonoBehaviour
{
    public GameObject deathAnim;
    public GameObject enemyDeath;

    void Update()
    {
        if (GameController.gameVariables.barrierFrozen1Inactive)
        {
            gameObject.SetActive(false);
        }
    }

    void OnTriggerEnter2D(Collider2D obj)
    {
        if (obj.tag == "Player")
        {
            obj.gameObject.SetActive(false);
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
