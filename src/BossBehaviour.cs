/*
 * Boss fight loop. Once isActive is set, Update starts BossSequence only once, guarded by
 * activeBoos. The coroutine repeatedly teleports the boss sprite between spawn points, fires an
 * attack and spawns an enemy. AdjHealth counts hits down, and at zero it records first-boss
 * progress, stops the shared music, reveals the gold chest and destroys the boss. OnDisable resets
 * the flags so that a re-enabled boss restarts the loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossBehaviour : MonoBehaviour
{
    public bool activeBoos;
    public Animator bossAnim;
    public GameObject boosDeath;
    public GameObject bossattack;
    public GameObject enemyNigh;
    public GameObject deathanim;
    public GameObject teleportAnim;
    public Transform[] spawnAttack;
    int attackPos;
    public Transform AttackSpawnPoint;
    public Transform enemySpawnPoint;
    public int health;
    public GameObject goldChest;
    public AudioClip growl;
    public bool isActive;

    private void Start()
    {
        if (GameController.gameVariables.firstBossDefeated)
        {
            Destroy(gameObject);
        }
    }

    private void OnDisable()
    {
        isActive = false;
        attackPos = 0;
        activeBoos = false;
    }

    void Update()
    {
        if (isActive)
        {
            if (activeBoos == false)
            {
                activeBoos = true;
                StartCoroutine(BossSequence());
            }
        }
    }

    IEnumerator BossSequence()
    {

        while(activeBoos)
        {
            AudioSource.PlayClipAtPoint(growl, Vector3.zero);
            yield return new WaitForSeconds(0.5f);
            Instantiate(teleportAnim, bossAnim.gameObject.transform.position, Quaternion.identity);
            bossAnim.gameObject.SetActive(false);
            attackPos++;

            // attackPos cycles 1, 2, 0, 1 and so on. It is incremented before use, so the first
            // jump goes to point 1, and only the first three spawnAttack entries are ever used.
            if (attackPos > 2)
            {
                attackPos = 0;            
            }
            Instantiate(teleportAnim, spawnAttack[attackPos].position, Quaternion.identity);
            bossAnim.gameObject.transform.position = spawnAttack[attackPos].position;
            bossAnim.gameObject.SetActive(true);
            bossAnim.SetTrigger("Active");
            yield return new WaitForSeconds(0.5f);
            Instantiate(bossattack, AttackSpawnPoint.position, AttackSpawnPoint.rotation);
            // Each round lasts about 4 seconds: 0.5 after the growl, 0.5 before the attack and 3
            // before the enemy spawns.
            yield return new WaitForSeconds(3f);
            Instantiate(enemyNigh, enemySpawnPoint.position, Quaternion.identity);
        }

        yield return null;
    }

    public void AdjHealth()
    {
        health--;
        if (health <= 0)
        {
            Instantiate(boosDeath, bossAnim.gameObject.transform.position, Quaternion.identity);
            GameController.gameVariables.UpdateProgress((int)GameController.GameProgress.FIRST_BOSS_DEFEATED);
            GameController.gameVariables.audioS.Stop();
            goldChest.SetActive(true);
            Destroy(gameObject);
        }
    }
}
