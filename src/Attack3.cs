/*
 * Each enable starts a 30-second timer that deactivates the object, and until then every
 * enemy-tagged collider entering the trigger is sent Die.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Attack3 : MonoBehaviour {
	void OnEnable(){
		StartCoroutine (TurnOff ());
	}

	void OnTriggerEnter2D(Collider2D col){
		if (col.tag == "Enemy") {
			col.SendMessage ("Die", SendMessageOptions.DontRequireReceiver);
		}
	}

	IEnumerator TurnOff(){
		yield return new WaitForSeconds (30f);
		gameObject.SetActive (false);
	}
}
