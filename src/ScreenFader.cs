using UnityEngine;

/// <summary>
/// Awake stretches the attached GUITexture to cover the whole screen.
/// </summary>
public class ScreenFader : MonoBehaviour 
{
    public float fadeSpeed;
    public int levelToLoad;
    void Awake()
    {
        GetComponent<GUITexture>().pixelInset = new Rect(0f, 0f, Screen.width, Screen.height);
    }

}
