/*
 * Lethal barrier whose lifetime follows boss progress. At scene start, an ordinary barrier is
 * destroyed once the first boss is beaten, and one marked lastBarrier is destroyed once the final
 * boss is beaten. Touching players are hidden and killed, and enemies not named Box are destroyed
 * after a death effect is spawned.
 */
using UnityEngine;

public class BarrierStatic : MonoBehaviour
{
    public GameObject deathAnim;
    public GameObject enemyDeath;
    public bool lastBarrier;

    private void Start()
    {
        if (GameController.gameVariables.firstBossDefeated && lastBarrier == false)
        {
            Destroy(gameObject);
        }
        if (lastBarrier && GameController.gameVariables.finalBossDefeated)
        {
            Destroy(gameObject);
        }
    }

    void OnTriggerEnter2D(Collider2D obj)
    {
        if (obj.tag == "Player" || obj.tag == "HitPlayer")
        {
            obj.gameObject.SetActive(false);
            Instantiate(deathAnim, obj.transform.position, this.transform.rotation);
            GameController.gameVariables.PlayerDie();
        }
        if (obj.tag == "Enemy" && obj.name != "Box")
        {
            Instantiate(enemyDeath, obj.transform.position, this.transform.rotation);
            Destroy(obj.gameObject);
        }
    }
}
