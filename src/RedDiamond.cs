/*
 * Collectible recorded in GameController.gameVariables.RedDiamondObtained, so Start removes it
 * once it has been taken. On pickup only the sprite hides, letting the sound finish before the
 * object is destroyed two seconds later.
 */
using UnityEngine;

public class RedDiamond : MonoBehaviour 
{
    public AudioSource diamondTaken;
    public GameObject diamondSprite;
    void Start()
    {
        if (GameController.gameVariables.RedDiamondObtained == true)
        {
            Destroy(gameObject);
        }
    }
    void OnTriggerEnter2D(Collider2D obj)
    {
        if (obj.tag == "Player")
        {
            DiamondPickUP();
        }
    }
    void DiamondPickUP()
    {
        diamondTaken.Play();
        diamondSprite.SetActive(false);
        GameController.gameVariables.RedDiamondObtained = true;
        Destroy(gameObject, 2);
    }
}
