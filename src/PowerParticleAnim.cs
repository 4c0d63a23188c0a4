    /*
     * Moves a power particle along a timed path and then gives the power to the player. It rises
     * at 0.5 units/s for 1.5 s, pauses 1 s, and drifts at 0.5 units/s toward the player's side for
     * 0.5 s. After another 1 s pause it falls at 1 unit/s for 0.8 s, then spawns powerUp at the
     * player's position and destroys itself.
     */
    using System.Collections;
    using UnityEngine;
    
    public class PowerParticleAnim: MonoBehaviour
    {
        public GameObject target;
        public GameObject powerUp;
        void Start()
        {
            // Looks up the player once, in Start, under either of its tags, since it is tagged
            // "HitPlayer" for a moment after a hit.
            target = GameObject.FindGameObjectWithTag("Player");
            if (target == null) target = GameObject.FindGameObjectWithTag("HitPlayer");
            StartCoroutine(AnimationOfPower());
        }
        IEnumerator AnimationOfPower()
        {
            GetComponent < Rigidbody2D > ().velocity = Vector2.up * .5f;
            yield return new WaitForSeconds(1.5f);
            GetComponent < Rigidbody2D > ().velocity = new Vector2(0f, 0f);
            yield return new WaitForSeconds(1f);
            // direction is the particle's position minus the player's, so a positive x means the
            // player is to the left. With x exactly 0 neither branch runs and the particle stays
            // still.
            Vector3 direction = transform.position - target.transform.position;
            if (direction.x > 0)
            {
                GetComponent < Rigidbody2D > ().velocity = -Vector2.right * .5f;
            }
            if (direction.x < 0)
            {
                GetComponent < Rigidbody2D > ().velocity = Vector2.right * .5f;
            }
            yield return new WaitForSeconds(.5f);
            GetComponent < Rigidbody2D > ().velocity = new Vector2(0f, 0f);
            yield return new WaitForSeconds(1f);
            GetComponent < Rigidbody2D > ().velocity = -Vector2.up;
            yield return new WaitForSeconds(.8f);
            // Reads the player's position at this moment, not where it was during the drift.
            Instantiate(powerUp, target.transform.position, Quaternion.identity);
            Destroy(gameObject);
        }
    }
