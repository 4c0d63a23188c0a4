/*
 * Destroys its object as soon as GameControl's lucaStoryNum reaches 14.
 */
using UnityEngine;

public class ColliderBoss : MonoBehaviour {

	void Update () {
		if(GameControl.variables.lucaStoryNum >= 14)
		{
			Destroy(this.gameObject);
		}
	}
}
