using UnityEngine;

/// <summary>
/// Scene fader of the menu and intro scenes: fades in from black when its scene starts, fades to
/// black and loads sceneToLoad while endingMenu is set, and for the intro fades to black and back
/// to clear without loading.
/// </summary>
public class SplashBehaviour : MonoBehaviour
{
    public float fadeSpeed = 1.5f;          // Speed that the screen fades to and from black.
    public bool starting = true;                // Whether or not the scene is still fading in.
    public int sceneToLoad;
    public bool endingMenu;
    private bool gotoIntroScene;

    void Awake()
    {
        GetComponent<GUITexture>().pixelInset = new Rect(0f, 0f, Screen.width, Screen.height);
    }

    /// <summary>
    /// Ending the scene wins over the intro fade, which wins over the fade-in, so two requests
    /// never pull the overlay both ways in one frame.
    /// </summary>
    void Update()
    {
        if (endingMenu)
            EndScene();
        else if (gotoIntroScene)
            fadeOut();
        else if (starting)
            startScene();
    }

    public void EndMenuScene()
    {
        endingMenu = true;
    }

    public void fadeOutIntro()
    {
        gotoIntroScene = true;
    }

    void fadeToClear()
    {
        GetComponent<GUITexture>().color = Color.Lerp(GetComponent<GUITexture>().color, Color.clear, Time.deltaTime * fadeSpeed);
    }

    void fadeToBlack()
    {
        GetComponent<GUITexture>().color = Color.Lerp(GetComponent<GUITexture>().color, Color.black, Time.deltaTime * fadeSpeed);
    }

    void startScene()
    {
        fadeToClear();
        if (GetComponent<GUITexture>().color.a <= 0.05f)
        {
            GetComponent<GUITexture>().color = Color.clear;
            GetComponent<GUITexture>().enabled = false;
            starting = false;
        }
    }

    void EndScene()
    {
        GetComponent<GUITexture>().enabled = true;
        fadeToBlack();
        if (GetComponent<GUITexture>().color.a >= 0.85f)
        {
            Application.LoadLevel(sceneToLoad);
        }
    }

    void fadeOut()
    {
        GetComponent<GUITexture>().enabled = true;
        fadeToBlack();
        if (GetComponent<GUITexture>().color.a >= 0.95f)
        {
            GetComponent<GUITexture>().color = Color.black;
            gotoIntroScene = false;
            starting = true;
        }
    }
}
