/*
 * Steps through a fixed four-line intro dialogue. Each Submit press, while IntroController allows
 * input, advances to the next line and plays a sound. Reaching the last line ends input and starts
 * the transport coroutine. That coroutine opens the portals, hides both characters, fades out
 * through SplashBehaviour, moves the camera to the scene transform, shows IntroController's third
 * intro text, calls loadMain and hides the textbox.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IntroTextbox : MonoBehaviour
{
    public AudioSource audio_;
    public IntroController intControl;
    public SplashBehaviour fader;
    public Image box;
    public string[] texts = new string[4];
    int textID;
    public Text textBox;
    public GameObject textboxObj;
    public GameObject gob, knight, portal1, portal2;
    public Camera main_camera;
    public Transform scene;



    private void Awake()
    {
        texts[0] = "Artuo: \n Well then my faithful companion, we are all set to venture into the dream world! \nAre you ready?";
        texts[1] = "Artuo: \n Come on! Don't give me that look. Everything is going to be fine! As long as we stay together there's nothing to worry about!";
        texts[2] = "Artuo: \n If anything let's just stay close to each other. So... to the world where dreams are made!                                     ";
        texts[3] = "Artuo: \n Abraca-Pocuz! \n ";
    }

    void Start()
    {

        intControl.canGetInput = true;
        textBox.text = texts[textID];
    }

    void Update()
    {
        if (intControl.canGetInput)
        {
            // textID stops at the last index, so extra presses cannot run past the array.
            if (Input.GetButtonDown("Submit") && textID < texts.Length - 1)
            {
                textID++;
                audio_.Play();
            }

            // Input ends once the last line is reached, so the coroutine starts only once.
            if (textID == texts.Length - 1 )
            {
                intControl.canGetInput = false;
                StartCoroutine(transpotToLastText());
            }
        }

        textBox.text = texts[textID];
    }


    IEnumerator transpotToLastText()
    {
        yield return new WaitForSeconds(1.5f);
        portal1.SetActive(true);
        portal2.SetActive(true);
        gob.SetActive(false);
        knight.SetActive(false);
        yield return new WaitForSeconds(1);
        fader.fadeOutIntro();
        yield return new WaitForSeconds(2);
        // Only x and y follow the scene marker. The camera keeps its own z so it stays in front of
        // the 2D scene.
        main_camera.transform.position = new Vector3(scene.position.x,scene.position.y,main_camera.transform.position.z);
        intControl.introText.gameObject.SetActive(true);
        intControl.introText.text = intControl.introText3;
        intControl.loadMain();
        textboxObj.SetActive(false);
    }
}
