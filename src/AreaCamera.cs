/*
 * When a player-tagged collider enters, moves the main camera to this trigger's x and y, keeping
 * its z.
 */
using UnityEngine;

public class AreaCamera : MonoBehaviour {

	public Camera mainCam;

	void OnTriggerEnter2D(Collider2D obj){
		if (obj.tag == "Player" || obj.tag == "HitPlayer") {
			mainCam.transform.position = new Vector3 (transform.position.x, transform.position.y, mainCam.transform.position.z);
		}
	}
}
