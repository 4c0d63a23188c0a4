using UnityEngine;

public class PortalAppear : MonoBehaviour {

	public GameObject portal;

	// Use this for initialization
	void Start () {
		if (GameController.gameVariables.canGetToBalthazar) {
			portal.SetActive (true);
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Polled every frame so the portal appears as soon as canGetToBalthazar turns true
		// mid-scene. Nothing here ever hides it again.
		if (!portal.activeSelf && GameController.gameVariables.canGetToBalthazar) {
			portal.SetActive (true);
		}
	}
}
