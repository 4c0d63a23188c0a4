    /*
     * Spawns a room's boxes and nightmares when the player enters the trigger and clears them when
     * it leaves. The player counts under either the Player or the HitPlayer tag. On entry, unless
     * updating is already set, the first numberOfBoxes boxes and numberOfEnmies nightmares move to
     * the spawn points with the same index and are activated. On exit they move back, are
     * deactivated, and updating is cleared.
     */
    using UnityEngine;
    
    public class ObjectAppearBehaviour: MonoBehaviour
    {
        public Transform[] spawnPointBox;
        public Transform[] spawnPointEnemy;
        public GameObject[] box;
        public GameObject[] nightmare;
        public GameObject melchior;
        public int numberOfBoxes;
        public int numberOfEnmies;
        public bool updating;
        public bool istheFinalScene;
        
        void OnTriggerEnter2D(Collider2D obj)
        {
            // updating stays set until the player leaves, so another entry while the player is
            // inside does not reset objects mid-fight.
            if (!updating)
            {
                if (obj.tag == "Player" || obj.tag == "HitPlayer")
                {
                    updating = true;
                    // Each count must not exceed the length of its object array or its spawn-point
                    // array.
                    for (int a = 0; a < numberOfBoxes; a++)
                    {
                        box[a].transform.position = spawnPointBox[a].transform.position;
                        box[a].SetActive(true);
                    }
                    for (int b = 0; b < numberOfEnmies; b++)
                    {
                        nightmare[b].transform.position = spawnPointEnemy[b].transform.position;
                        nightmare[b].SetActive(true);
                    }
                }
            }
        }
        void OnTriggerExit2D(Collider2D obj)
        {
            if (obj.tag == "Player" || obj.tag == "HitPlayer")
            {
                updating = false;
                for (int a = 0; a < numberOfBoxes; a++)
                {
                    box[a].transform.position = spawnPointBox[a].transform.position;
                    box[a].SetActive(false);
                }
                for (int b = 0; b < numberOfEnmies; b++)
                {
                    nightmare[b].transform.position = spawnPointEnemy[b].transform.position;
                    nightmare[b].SetActive(false);
                }
            }
        }
    }
