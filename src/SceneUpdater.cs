/*
 * When the player leaves this trigger, resets the linked save point through UpdateSavePoint; with
 * no save point assigned it does nothing.
 */
using UnityEngine;

public class SceneUpdater : MonoBehaviour 
{
    public GameObject savePoint;
    void OnTriggerExit2D(Collider2D obj)
    {
        if (savePoint != null)
        {
            if (obj.tag == "Player" || obj.tag == "HitPlayer")
            {
                savePoint.GetComponent<SpawnParticleBehaviour>().UpdateSavePoint();
            }
        }
    }

}
