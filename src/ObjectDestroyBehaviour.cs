    /*
     * Cleans up objects that leave this trigger: an Enemy-tagged object is deactivated unless it
     * is named Box, and a Diamond-tagged object is destroyed.
     */
    using UnityEngine;
    
    public class ObjectDestroyBehaviour: MonoBehaviour
    {
        void OnTriggerExit2D(Collider2D obj)
        {
            if (obj.tag == "Enemy")
            {
                if (obj.name != "Box")
                obj.gameObject.SetActive(false);
            }
            if (obj.tag == "Diamond")
            {
                Destroy(obj.gameObject);
            }
        }
    }
