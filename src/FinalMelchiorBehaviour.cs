/*
 * Sets the animator's BossDead flag every time this object is enabled.
 */
using UnityEngine;

public class FinalMelchiorBehaviour : MonoBehaviour
{
    public Animator anim;
    void OnEnable()
    {
        anim.SetBool("BossDead", true);
    }
}
