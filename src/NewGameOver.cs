/*
 * On Awake, locks and hides the cursor, then calls the shared LoadAfterDead.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NewGameOver : MonoBehaviour
{
    void Awake()
    {
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        GameController.gameVariables.LoadAfterDead();
    }

}
