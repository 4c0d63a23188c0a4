/*
 * Runs the intro dialogue. After 3 seconds the text box opens with the first text, and each Attack
 * press swaps in the next one, while isReading ignores presses during the short transitions. After
 * the fourth text the box closes, the portals appear and the actors hide. A chain of fades then
 * shows a full-screen intro text for ten seconds before GameControl is told the intro is over.
 * storyNum n means text[n-1] is showing.
 */
using UnityEngine;
using System.Collections;

public class IntroTalk : MonoBehaviour 
{
    public bool isReading;
    public int storyNum;
    public GameObject[] text;
    public GameObject textBoxObject;
    public GameObject portaL1;
    public GameObject portaL2;
    public GameObject goblin;
    public GameObject knight;
    public Animator textBox;
    public AudioSource appear;
    public AudioSource disappear;
    public Transform introText;
    public GameObject introTextText;
    public Camera camaraeMain;
    public GameObject introObj;

    void OnEnable() 
    {
        StartCoroutine(FirstText());
    }
    
    // Update is called once per frame
    void Update () 
    {
        // The four checks run one after another in the same frame, but each clears isReading
        // before starting its coroutine, so the later checks see false and a single press advances
        // at most one step.
        if (Input.GetButtonDown("Attack"))
        {
            if (storyNum == 1 && isReading == true)
            {
                isReading = false;
                StartCoroutine(NextText(1, 2));
            }

            if (storyNum == 2 && isReading == true)
            {
                isReading = false;
                StartCoroutine(NextText(2, 3));
            }
            if (storyNum == 3 && isReading == true)
            {
                isReading = false;
                StartCoroutine(NextText(3, 4));
            }
            if (storyNum == 4 && isReading == true)
            {
                isReading = false;
                StartCoroutine(TextIsOver(3, 5));
            }

        }
    }
    /// <summary>
    /// Hides text[textNumber-1] and, after 0.2 s, shows text[textNumber]. For example, NextText(1,
    /// 2) swaps text[0] for text[1] and sets storyNum to 2. isReading is restored only at the end,
    /// so presses during the delay are ignored.
    /// </summary>
    IEnumerator NextText(int textNumber, int storyNumber)
    {
        text[textNumber-1].SetActive(false);
        appear.Play();
        yield return new WaitForSeconds(0.2f);
        text[textNumber].SetActive(true);
        storyNum = storyNumber;
        isReading = true;
    }
    IEnumerator TextIsOver(int textNumber, int nextStory)
    {
        disappear.Play();
        text[textNumber].SetActive(false);
        // isReaded is held true for 0.2 s to drive the box's Animator before the box object is
        // disabled.
        textBox.SetBool("isReaded", true);
        yield return new WaitForSeconds(0.2f);
        textBox.SetBool("isReaded", false);

        textBoxObject.SetActive(false);
        portaL1.SetActive(true);
        portaL2.SetActive(true);
        goblin.SetActive(false);
        knight.SetActive(false);

        yield return new WaitForSeconds(0.5f);
        GameControl.variables.StopMusic();
        yield return new WaitForSeconds(3f);

        GameControl.variables.fadeIn = true;
        yield return new WaitForSeconds(3f);

        // Moves the camera to introText's x and y but keeps its own z, so it stays at the same
        // depth in front of the scene.
        camaraeMain.transform.position = new Vector3(introText.position.x, introText.position.y, camaraeMain.transform.position.z);
        introTextText.SetActive(true);
        GameControl.variables.fadeOut = true;

        yield return new WaitForSeconds(10f);

        GameControl.variables.fadeIn = true;
        yield return new WaitForSeconds(3f);

        introTextText.SetActive(false);
        GameControl.variables.IntroOver();
        introObj.SetActive(false);
    }
    /// <summary>
    /// Opens the text box and plays the sound, then after 0.4 s shows text[textNumber] and accepts
    /// input at story step nextText.
    /// </summary>
    IEnumerator StaticText(int textNumber, int nextText)
    {
        yield return new WaitForSeconds(0.5f);
        textBoxObject.SetActive(true);
        appear.Play();
        yield return new WaitForSeconds(0.4f);
        text[textNumber].SetActive(true);
        storyNum = nextText;
        isReading = true;

    }
    IEnumerator FirstText()
    {
        yield return new WaitForSeconds(3f);
        StartCoroutine(StaticText(0, 1));
    }
}
