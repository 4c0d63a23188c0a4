/*
 * Rewrites the diamond label every frame from GameController's current diamond count.
 */
using UnityEngine;
using UnityEngine.UI;
public class DiamonInd : MonoBehaviour {

	public Text diamonds ;

	void Update(){
		diamonds.text = "x " + GameController.gameVariables.numOfDiamonds.ToString ();
	}
}
