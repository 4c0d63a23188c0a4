/*
 * Title menu driven by buttons wired to its public methods. New Game hands scene index 4 to the
 * fader, Continue calls the shared Load, and Exit calls EndApplication. The menu and controls
 * pages are separate areas of one scene, and switching between them moves the camera instead of
 * loading anything. Continue becomes interactable only when a save file exists in the persistent
 * data path.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    public Camera main_Camera;
    public AudioClip selectedSound;
    public AudioClip eventSound;
    public EventSystem eventSystem;
    public SplashBehaviour fader;
    public GameObject controls;
    public GameObject mainMenu;
    public GameObject mainMenuWindow;
    public GameObject controlsButton;
    public Button cont;
    // Start is called before the first frame update
    void Start()
    {
        // With the event system disabled, no button can be navigated or selected at start.
        eventSystem.enabled = false;
        if (File.Exists(Application.persistentDataPath + "/saveRed.dat"))
        {
            cont.interactable = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Escape from the controls page returns to the main window and reselects controlsButton.
        // The activeSelf check makes this fire once, even though GetKey stays true while the key
        // is held.
        if (Input.GetKey(KeyCode.Escape) && mainMenuWindow.activeSelf == false)
        {
           mainMenuWindow.SetActive(true);
            main_Camera.transform.position = new Vector3(mainMenu.transform.position.x,mainMenu.transform.position.y,main_Camera.transform.position.z);
            eventSystem.SetSelectedGameObject(controlsButton);
        }
    }

    public void OnSelected()
    {
        AudioSource.PlayClipAtPoint(selectedSound, Vector3.zero);
    }

    public void NewGame(Button button)
    {

        // Each action button disables itself and clears the selection first, so a second press
        // cannot start the action again.
        button.interactable = false;
        eventSystem.SetSelectedGameObject(null);
        AudioSource.PlayClipAtPoint(eventSound, Vector3.zero);
        fader.sceneToLoad = 4;
        fader.EndMenuScene();
    }

    public void Continue(Button button)
    {

        button.interactable = false;
        eventSystem.SetSelectedGameObject(null);
        AudioSource.PlayClipAtPoint(eventSound, Vector3.zero);
        GameController.gameVariables.Load();
    }

    public void Controls()
    {
        AudioSource.PlayClipAtPoint(eventSound, Vector3.zero);
        mainMenuWindow.SetActive(false);
        main_Camera.transform.position = new Vector3(controls.transform.position.x, controls.transform.position.y, main_Camera.transform.position.z);
        eventSystem.SetSelectedGameObject(null);
    }
    public void Exit(Button button)
    {
        button.interactable = false;
        eventSystem.SetSelectedGameObject(null);
        AudioSource.PlayClipAtPoint(eventSound, Vector3.zero);
        GameController.gameVariables.EndApplication();
    }
}
