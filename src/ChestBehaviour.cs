/*
 * A chest the player opens by pressing Submit while standing in its trigger: entering or leaving
 * shows or hides the sign, and opening swaps the sprites, plays a sound and spawns diamonds.
 */
using UnityEngine;

public class ChestBehaviour : MonoBehaviour {
	
	public bool isTouched;
	public bool isOpened;
	public int maxNumberOfDiamonds; 
	public Animator signAnim;
	public GameObject signObject;
	public GameObject chestClosed;	
	public GameObject chestOpen;	
	public AudioSource chestOpenSound;	
	public GameObject diamond;
	
	void OnTriggerEnter2D(Collider2D obj)
	{
		if (obj.tag == "Player" && !isOpened)
		{
			signAnim.SetBool("isTouched",true);
			isTouched = true;
		}
		else if (obj.tag == "Player" && isOpened)
		{
		}
	}
	
	void OnTriggerExit2D(Collider2D obj)
	{
		if (obj.tag == "Player" && !isOpened)
		{
			signAnim.SetBool("isTouched",false);
			isTouched = false;
		}
		else if (obj.tag == "Player" && isOpened)
		{
		}
	}
	
	void Update()
	{
		if(isTouched && !isOpened)
		{
			if (Input.GetButtonDown ("Submit")) 
			{
				isOpened = true;
				chestOpenSound.Play();
				chestOpen.SetActive(true);
				chestClosed.SetActive(false);
				signObject.SetActive(false);
				DiamondSpawn();
			}
		}
	}
	
	void DiamondSpawn()
	{
		// Integer Random.Range excludes its upper bound, so maxNumberOfDiamonds 5 yields 1 to 4
		// diamonds.
		int finalNumber = Random.Range(1, maxNumberOfDiamonds);
		
		for(int i = 0; i < finalNumber; i++)
		{
			Instantiate(diamond,transform.position,Quaternion.identity);
		}
	}
}
