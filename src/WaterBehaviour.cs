using UnityEngine;
using System.Collections;

/// <summary>
/// Hazard volume. A Player or HitPlayer entering it makes GameController kill the player. An Enemy
/// other than one named Box is disabled and replaced by an enemyDeath effect at its position, and a
/// Diamond-tagged object is destroyed.
/// </summary>
public class WaterBehaviour : MonoBehaviour 
{
    public GameObject deathanim;
    public GameObject enemyDeath;
    void OnTriggerEnter2D (Collider2D obj)
    {
        if (obj.tag == "Player" || obj.tag== "HitPlayer")
        {
            GameController.gameVariables.PlayerDie();
        }
        if (obj.tag == "Enemy" && obj.name != "Box")
        {
            obj.gameObject.SetActive(false);
            Instantiate(enemyDeath, obj.transform.position, transform.rotation);
        }
        if (obj.tag == "Diamond")
        {
            Destroy(obj.gameObject);
        }
    }

    IEnumerator Death()
    {
        yield return new WaitForSeconds(2f);
        GameControl.variables.ResetPlayer();
    }
}
