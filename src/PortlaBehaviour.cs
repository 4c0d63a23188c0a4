using UnityEngine;
using System.Collections;

public class PortlaBehaviour : MonoBehaviour 
{
    public Transform warpPoint;
    public AudioSource warpSound;
    /// <summary>
    /// Unity runs this trigger message as a coroutine. After the warp sound the player's velocity
    /// is zeroed and it is hidden for 0.5 s, then moved to warpPoint and shown again.
    /// </summary>
    IEnumerator OnTriggerEnter2D(Collider2D obj)
    {
        if (obj.tag == "Player")
        {
            warpSound.Play();
            yield return new WaitForSeconds(0.1f);
            obj.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);
            obj.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.5f);
            obj.transform.position = warpPoint.position;
            obj.gameObject.SetActive(true);
        }
    }

}
