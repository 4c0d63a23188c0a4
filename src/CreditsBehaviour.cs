using UnityEngine;
using System.Collections;

public class CreditsBehaviour : MonoBehaviour 
{
	public bool EndScroll;
	public GameObject lastText;

	void OnEnable () 
	{
		GetComponent<Rigidbody2D>().velocity = Vector2.up * 0.3f;
		StartCoroutine(UpdateCredits());
	}

	/// <summary>
	/// After 105 seconds the scroll is stopped, reset to y = -16 and hidden, with the last text
	/// shown.
	/// </summary>
	IEnumerator UpdateCredits()
	{
		yield return new WaitForSeconds(105);
		GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
		transform.position = new Vector3(0,-16,0);
		lastText.SetActive(true);
		gameObject.SetActive(false);
	} 

	void Update () 
	{
		// Cancel skips the credits at any time and reloads scene 0. Looping is set back on first,
		// so GameController does not take the stopped track 8 as finished and start track 9.
		if (Input.GetButtonDown ("Cancel")) 
		{
			GameController.gameVariables.audioS.loop = true;
			GameController.gameVariables.audioS.Stop();
			Application.LoadLevel (0);
		}
	}
}
