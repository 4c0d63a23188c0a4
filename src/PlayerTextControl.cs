/*
 * Shows the angry message box with a growl, then hides it after 1.5 seconds plus a 0.2 second
 * WindowOut animation. StopAllCoroutines cancels any pending hide first, so each call restarts the
 * full timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerTextControl : MonoBehaviour
{
    public GameObject messageBox;
    public AudioClip grwol;

    public void ShowMessageAngry()
    {
        messageBox.SetActive(true);
        AudioSource.PlayClipAtPoint(grwol,Vector3.zero);
        StopAllCoroutines();
        StartCoroutine(HideMessage());
    }

    public IEnumerator HideMessage()
    {
        yield return new WaitForSeconds(1.5f);
        messageBox.GetComponent<Animator>().SetTrigger("WindowOut");
        yield return new WaitForSeconds(0.2f);
        messageBox.SetActive(false);
    }

}
