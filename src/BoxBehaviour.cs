/*
 * Box that stays still and kinematic until it receives GotHit, then falls under physics. Its first
 * qualifying collision shatters it: with ground, a diamond, an enemy named Box or an enemy whose
 * name contains Nightmare. Shattering spawns the death effect and 1 to 4 diamonds, then
 * deactivates the object so that OnEnable can reset it for reuse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BoxBehaviour : MonoBehaviour {

	public GameObject death;
	public GameObject hit;
	public bool isHited;
	public GameObject diamond;
	int maxNumberOfDiamonds = 5;

	void OnEnable(){
		// Each enable puts the box back into a still, upright, unhit state.
		isHited = false;
		GetComponent<Rigidbody2D> ().isKinematic = true;
		GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
		transform.rotation = Quaternion.identity;

	}

	void GotHit(){
		if (!isHited) {
			CanMove ();
		}
	}

	IEnumerator OnCollisionEnter2D(Collision2D col){
		// Collisions before GotHit are ignored. The tags are mutually exclusive, and the name Box
		// does not contain Nightmare, so at most one shatter branch runs per collision.
		if (isHited) {
			// SE COLIDIR COM O CHAO
			if (col.gameObject.tag == "Ground") {
				Instantiate (death, this.gameObject.transform.position, Quaternion.identity);
				// The integer Random.Range excludes its max, so with maxNumberOfDiamonds 5 this
				// yields 1 to 4 diamonds.
				int diamondsToSpawn = Random.Range (1, maxNumberOfDiamonds);
				for (int i = 0; i < diamondsToSpawn; i++) {
					Instantiate (diamond, transform.position, Quaternion.identity);
				}
				this.gameObject.SetActive (false);
			}
			if (col.gameObject.tag == "Enemy") {
				// Only an object named exactly Box matches here. It is sent GotHit too, so it also
				// begins falling and can shatter in turn.
				if (col.gameObject.name == "Box") {
					Instantiate (death, this.gameObject.transform.position, Quaternion.identity);
					Instantiate (hit, col.contacts [0].point, Quaternion.identity);
					col.gameObject.SendMessage ("GotHit", SendMessageOptions.DontRequireReceiver);
					int diamondsToSpawn = Random.Range (1, maxNumberOfDiamonds);
					for (int i = 0; i < diamondsToSpawn; i++) {
						Instantiate (diamond, transform.position, Quaternion.identity);
					}
					this.gameObject.SetActive (false);
				}

				if (col.gameObject.name.Contains ("Nightmare")) {
					Instantiate (death, this.gameObject.transform.position, Quaternion.identity);
					Instantiate (hit, col.contacts [0].point, Quaternion.identity);
					// The direction points from this box to the Nightmare and is passed to its
					// GotHitB handler.
					Vector3 directionOfForce=col.transform.position-transform.position;
					col.gameObject.SendMessage ("GotHitB", directionOfForce, SendMessageOptions.DontRequireReceiver);
					int diamondsToSpawn = Random.Range (1, maxNumberOfDiamonds);
					for (int i = 0; i < diamondsToSpawn; i++) {
						Instantiate (diamond, transform.position, Quaternion.identity);
					}
					this.gameObject.SetActive (false);
				}
			}

			// COLIDIR COM DIAMANTE
			if (col.gameObject.tag == "Diamond") {
				Instantiate (death, this.gameObject.transform.position, Quaternion.identity);
				int diamondsToSpawn = Random.Range (1, maxNumberOfDiamonds);
				for (int i = 0; i < diamondsToSpawn; i++) {
					Instantiate (diamond, transform.position, Quaternion.identity);
				}
				this.gameObject.SetActive (false);
			}

			yield return new WaitForSeconds (0.5f);
		}
	}

	void CanMove(){
		isHited = true;

		GetComponent<Rigidbody2D>().isKinematic =false;

	}


}
