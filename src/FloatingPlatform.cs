/*
 * Falls once the player lands on it while canMove; touching Ground clears canMove and, waitTime
 * seconds later, makes it kinematic again, so it drops only once.
 */
using UnityEngine;
using System.Collections;

public class FloatingPlatform : MonoBehaviour 
{
	public bool canMove;
	public float waitTime;
	
	void OnCollisionEnter2D(Collision2D obj)
	{
		if(obj.gameObject.tag == "Player" && canMove)
		{
			GetComponent<Rigidbody2D>().isKinematic = false;
		}
		if(obj.gameObject.tag == "Ground" )
		{
			canMove = false;
			StartCoroutine (Stop ());
		}
	}
	
	IEnumerator Stop()
	{
		yield return new WaitForSeconds(waitTime);
		GetComponent<Rigidbody2D>().isKinematic = true;
	}
}
