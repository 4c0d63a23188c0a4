/*
 * Projectile that moves sideways at speed 2, bursts into explodeAnim on enemies, ground or
 * diamonds, and otherwise destroys itself after 5 seconds.
 */
using UnityEngine;

public class Attack2 : MonoBehaviour {

	public GameObject explodeAnim;
	public bool leftattack;
	public Rigidbody2D rg;
	// Use this for initialization
	void Start () {
		
		Destroy (this.gameObject, 5f);

		// A true leftattack gives a velocity of +2 on x, and false gives −2.
		if (leftattack) {
			rg.velocity = Vector2.right * 2;
		} else {
			rg.velocity = -Vector2.right * 2;
		}
	}

	void OnCollisionEnter2D(Collision2D col){
		if (col.gameObject.tag == "Enemy") {
			Instantiate (explodeAnim, col.contacts [0].point, Quaternion.identity);
			// Enemies whose name contains Box get GotHit first, which makes a box start falling.
			// Every enemy then gets Die, and DontRequireReceiver lets objects without these
			// methods ignore them.
			if (col.gameObject.name.Contains ("Box")) {
				col.gameObject.SendMessage ("GotHit", SendMessageOptions.DontRequireReceiver);
			}
			col.gameObject.SendMessage ("Die", SendMessageOptions.DontRequireReceiver);
			Destroy (this.gameObject);
		}
		if (col.gameObject.tag == "Ground") {
			Instantiate (explodeAnim, col.contacts [0].point, Quaternion.identity);
			Destroy (this.gameObject);
		}
		if (col.gameObject.tag == "Diamond") {
			Instantiate (explodeAnim,col.contacts[0].point,Quaternion.identity);
			Destroy (this.gameObject);
		}
	}
}
