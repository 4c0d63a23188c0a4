/*
 * Runs a boss fight. While activeBoos stays true, BossSequence loops through waves of projectiles
 * and enemy spawns. The boss loses health when any object tagged with "Enemy" hits it.
 * BossSequence must be started as a coroutine elsewhere, and it checks activeBoos only at the
 * start of each pass. Defeat is recorded in the shared GameController state, and Start reads that
 * state to remove the boss on later loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FinalBossBehaviour : MonoBehaviour {
	public bool activeBoos;
	public bool seeingPlayer;
	public Animator bossAnim;
	public AudioSource boosJump;
	public AudioSource boosLanding;
	public AudioSource boosAudio;
	public GameObject boosDeath;
	public GameObject bossattack;
	public GameObject enemyNigh;
	public GameObject deathanim;
	public Transform spawnAttack;
	public Transform enemySpawnPoint;
	public Transform enemySpawnPoint2;
	public Transform enemySpawnPoint3;
	public int health;
	// Use this for initialization
	void Start () {
		// Removes an already defeated boss before the fight can begin.
		if(GameController.gameVariables.finalBossDefeated){
			Destroy(gameObject);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}


	public IEnumerator BossSequence(){
		while (activeBoos) {
			yield return new WaitForSeconds(1f);
			bossAnim.SetTrigger("Attack");
			boosAudio.Play();
			// Integer Random.Range excludes its upper bound, so each wave fires 2 to 7
			// projectiles, 0.5 seconds apart.
			int attackNumber = Random.Range(2,8);
			for(int i = 0; i < attackNumber; i++){
				Instantiate(bossattack, spawnAttack.position, Quaternion.identity);
				yield return new WaitForSeconds(0.5f);
			}
			yield return new WaitForSeconds(0.05f);
			Instantiate(enemyNigh, enemySpawnPoint.position, enemySpawnPoint.rotation);
			Instantiate(enemyNigh, enemySpawnPoint2.position, enemySpawnPoint2.rotation);
			Instantiate(enemyNigh, enemySpawnPoint3.position, enemySpawnPoint3.rotation);
			yield return new WaitForSeconds(1.5f);
			boosAudio.Play();
		}
		yield return null;
	}

	void OnCollisionEnter2D (Collision2D col){
		if(col.gameObject.tag == "Player"){
			GameController.gameVariables.PlayerDie();
		}
		// Enemy hits count as damage only while the player object is active.
		if(col.gameObject.tag.Contains("Enemy") && GameController.gameVariables.player.activeSelf){
			Instantiate(deathanim, col.gameObject.transform.position, Quaternion.identity);
			AdjHealth();
		}
	}

	void AdjHealth(){
		health--;

		// Using <= also ends the fight when health starts at zero, because the first hit drops it
		// to -1.
		if(health <=0){
			Instantiate(boosDeath, transform.position, Quaternion.identity);
			GameController.gameVariables.UpdateProgress((int)GameController.GameProgress.FINAL_BOSS_DEFEATED);
			Destroy(gameObject);
		}
	}
}
