/*
 * On player contact, changes the music, starts the final talk, then destroys itself so it only
 * fires once.
 */
using UnityEngine;

public class ArtuoLastTalk : MonoBehaviour {

	public KnightTalkEndingBehaviour kn;

	void OnTriggerEnter2D(Collider2D col){

		if (col.tag == "Player") {
			GameController.gameVariables.ChangeMusic (5);
			kn.FinalTalk ();
			Destroy (this.gameObject);
		}
	}
}
