using UnityEngine;

public class AutoDestroy : MonoBehaviour {

	public float waitTime;

	// Use this for initialization
	void Start () {

		// Scheduled once at start. A waitTime of zero removes the object right after the current
		// frame.
		Destroy (this.gameObject,waitTime);
	}
}
