/*
 * Boss projectile that waits one second and then either heads toward the player's position at that
 * moment at speed 1.5 or drifts down-left at a fixed velocity. It explodes on its first ground,
 * enemy or player contact.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossAttackBehaviour : MonoBehaviour
{
    public GameObject explodeAnim;
    public GameObject deathAnim;
    public bool leftAttack;
    public bool canCollide;
    public GameObject target;
    public bool finalBossAttack;

    void Start()
    {
        target = GameController.gameVariables.player;

        canCollide = true;

        StartCoroutine(AttackMove());
    }


    IEnumerator AttackMove()
    {
        if (!leftAttack)
        {
            yield return new WaitForSeconds(1f);
            Vector3 toTarg = (target.transform.position - transform.position).normalized;
            GetComponent<Rigidbody2D>().velocity = toTarg * 1.5f;
        }
        else
        {
            yield return new WaitForSeconds(1f);
            GetComponent<Rigidbody2D>().velocity = new Vector2(-1f, -0.8f);
        }

    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.tag == "Ground" && canCollide)
        {
            canCollide = false;
            Instantiate(explodeAnim, col.contacts[0].point, Quaternion.identity);           
            Destroy(gameObject, 0.1f);

        }
        if (col.gameObject.tag == "Enemy" && canCollide)
        {
            canCollide = false;
            Instantiate(explodeAnim, col.contacts[0].point, Quaternion.identity);
            // DontRequireReceiver lets the shot hit enemies that have no Die method without
            // raising an error. canCollide was already cleared, so later contacts are ignored.
            col.gameObject.SendMessage("Die",SendMessageOptions.DontRequireReceiver);
            Destroy(gameObject, 0.1f);

        }
        // A player hit spawns the explosion and calls PlayerDie but schedules no Destroy, so the
        // projectile stays in the scene.
        if (col.gameObject.tag == "Player" && canCollide)
        {
            canCollide = false;
            Instantiate(explodeAnim, col.contacts[0].point, Quaternion.identity);
            GameController.gameVariables.PlayerDie();
        }
    }
}
