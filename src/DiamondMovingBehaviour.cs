/*
 * A diamond that pops out with a random push, plays diamondSFX on each collision until taken, and
 * is taken once, by the player or by an object whose name contains Nightmare; either way it hides,
 * loses its collider, spawns an effect and is destroyed two seconds later.
 */
using UnityEngine;

public class  DiamondMovingBehaviour : MonoBehaviour 
{
	
	public  bool isTouched;
	public  AudioSource diamondSFX;
	public  AudioSource diamondTaken;
	public  GameObject diamondSprite;
	public  PolygonCollider2D diamondCollider;
	public  PolygonCollider2D deamondTrigger;
	public  GameObject cuteFX;
	public  Rigidbody2D rgbod;

	void Start()
	{
		// Integer ranges exclude the upper bound: x runs from -5 to 4 and y from 25 to 49.
		int xForce = Random.Range(-5 , 5);
		int yForce = Random.Range(25 , 50);
		Vector2 vel = new Vector2(xForce,yForce);
		rgbod.drag = 0;
		rgbod.AddForce(vel);
	}

    void OnCollisionEnter2D(Collision2D obj) 
    { 
		
		if (!isTouched)
		{ 
			diamondSFX.Play();
		}
	}

	void OnTriggerEnter2D(Collider2D obj)
	{
		if (obj.tag == "Player" && !isTouched)
		{
			isTouched = true;	
			DiamondPickUP(obj.gameObject);
		}
		
		// A "Nightmare" object consumes a diamond that nobody has taken yet.
		if (obj.name.Contains ("Nightmare") && !isTouched) 
		{
			isTouched = true;	
			DiamonEnemy();
		}
	}
	
	void DiamonEnemy()
	{
		diamondCollider.enabled = false;	
		diamondTaken.Play();
		Instantiate (cuteFX , transform.position , Quaternion.identity);
		diamondSprite.SetActive(false);
		Destroy (gameObject , 2);
	}
	
	void DiamondPickUP(GameObject player)
	{
		diamondCollider.enabled = false;	
		diamondTaken.Play();
		Instantiate (cuteFX , transform.position , Quaternion.identity);
		diamondSprite.SetActive(false);
		// Only a player pickup credits a diamond.
		player.GetComponent <PlayerController>().AdjDiamonds();
		Destroy (gameObject , 2);
	}

}
