/*
 * Water trigger that slows bodies. Enemies, the player and diamonds get Rigidbody2D drag 10 on
 * entry and 0 on exit, with a splash sound both ways. Contains matches any tag that includes Enemy
 * or Diamond.
 */
using UnityEngine;

public class NewWater : MonoBehaviour
{
    public AudioClip splash;

    void OnTriggerEnter2D(Collider2D obj)
    {
        if (obj.tag.Contains("Enemy") || obj.tag == "Player" || obj.tag.Contains("Diamond"))
        {
            obj.gameObject.GetComponent<Rigidbody2D>().drag = 10f;
            AudioSource.PlayClipAtPoint(splash, this.transform.position);
        }

    }

    void OnTriggerExit2D(Collider2D obj)
    {
        if (obj.tag.Contains("Enemy") || obj.tag == "Player" || obj.tag.Contains("Diamond"))
        {

            obj.gameObject.GetComponent<Rigidbody2D>().drag = 0f;
            AudioSource.PlayClipAtPoint(splash, this.transform.position);
        }
    }
}
