using UnityEngine;

/// <summary>
/// Full-screen GUITexture fader. Awake stretches it over the screen, and while starting is true
/// each frame darkens it toward black and loads sceneToLoad once alpha reaches 0.85. OnEnable sets
/// starting, so enabling the object begins the fade and the load. When the loaded level matches
/// sceneToLoad, OnLevelWasLoaded clears and hides the texture and disables the object.
/// </summary>
public class NewFaderBehaviour : MonoBehaviour
{
    public float fadeSpeed = 0.1f;          // Speed that the screen fades to and from black.
    public bool starting = true;                // Whether or not the scene is still fading in.
    public int sceneToLoad;
    public bool loadAfterFade;
    public bool endingMenu;
    private bool gotoIntroScene;
    public bool gameOver;

    void Awake()
    {
        GetComponent<GUITexture>().pixelInset = new Rect(0f, 0f, Screen.width, Screen.height);
    }
    void OnEnable()
    {
        starting = true;
    }
    void OnDisable()
    {
    }
    void Update()
    {
           // If the scene is starting...
        if (starting)
                // ... call the EndScene function.
                EndScene();

        
    }

    void OnLevelWasLoaded(int level)
    {
        if (level == sceneToLoad)
        {
            starting = false;
            GetComponent<GUITexture>().enabled = false;
            GetComponent<GUITexture>().color = Color.clear;
            gameObject.SetActive(false);
        }
    }

    void fadeToClear()
    {
        // Lerping by Time.deltaTime * fadeSpeed closes a fraction of the remaining gap each frame,
        // so the fade slows near its target and depends on frame time. For example, at 60 fps with
        // fadeSpeed 0.1, each step covers about 0.17% of the gap.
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
        // The threshold is 0.85 rather than 1 because this frame-by-frame approach only gets close
        // to full black and never reaches it.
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
