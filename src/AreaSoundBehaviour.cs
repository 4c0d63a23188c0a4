/*
 * Plays the saw audio while the player is inside this trigger, and stops it when the player leaves
 * or when the player object becomes inactive.
 */
using UnityEngine;

public class AreaSoundBehaviour : MonoBehaviour {

	public AudioSource sawAudio;
	public bool canUpdate;
	public bool isBossArea;

	void Update () {
		if (GameController.gameVariables.player != null&& !GameController.gameVariables.player.activeSelf && sawAudio.isPlaying) {
			sawAudio.Stop ();
			canUpdate = false;
		}
	}
	void OnTriggerEnter2D(Collider2D col){

		// Boss areas never start the sound here, and canUpdate keeps a re-entry from restarting
		// audio that is already playing.
		if (!isBossArea&&col.tag == "Player" && !canUpdate) {
			
			canUpdate = true;
			sawAudio.Play ();
		}
	}
	void OnTriggerExit2D(Collider2D col){

		if (col.tag == "Player") {
			sawAudio.Stop ();
			canUpdate = false;
		}
	}
}
