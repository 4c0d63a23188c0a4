/*
 * Removes this object on start once the first boss is defeated.
 */
using UnityEngine;

public class BossMelchiorBehaviour : MonoBehaviour 
{
	void Start()
	{
		if(GameController.gameVariables.firstBossDefeated)
			Destroy(gameObject);
	}
}
