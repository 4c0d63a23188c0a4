/*
 * Boss projectile that waits briefly and then either flies at the player's current position or
 * drifts down-left at a fixed velocity. It explodes on its first contact with ground, an enemy or
 * the player. canCollide is a one-shot guard, so a single projectile triggers at most one
 * explosion. The projectile removes itself on any frame where progress reports the final boss
 * defeated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossAttack2 : MonoBehaviour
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

    private void Update()
    {
        if (GameController.gameVariables.gameProgress == GameController.GameProgress.FINAL_BOSS_DEFEATED)
        {
            Destroy(gameObject);
        }
    }
    IEnumerator AttackMove()
    {
        if (!leftAttack)
        {
            yield return new WaitForSeconds(0.5f);
            // The direction is sampled once, after the wait, so the shot aims where the player was
            // at that moment and does not home. Multiplying the normalized vector by 2 gives a
            // speed of 2 units per second.
            Vector3 toTarg = (target.transform.position - transform.position).normalized;
            GetComponent<Rigidbody2D>().velocity = toTarg * 2f;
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
            // raising an error.
            col.gameObject.SendMessage("Die",SendMessageOptions.DontRequireReceiver);
            Destroy(gameObject, 0.1f);

        }
        if (col.gameObject.tag == "Player" && canCollide)
        {
            canCollide = false;
            Instantiate(explodeAnim, col.contacts[0].point, Quaternion.identity);
            GameController.gameVariables.PlayerDie();
        }
    }
}
