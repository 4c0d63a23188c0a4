using UnityEngine;
using System.Collections;

/// <summary>
/// Settings submenu for environment effects. The arrow picks the on or off entry, the choice is
/// saved in PlayerPrefs under FXstate (0 on, 1 off), and the small arrows and enviromentFX follow
/// it. OnEnable shows the stored setting and resets the arrow to the top. Leaving shows MainArrow
/// again and sets menuMove back to true before disabling this object.
/// </summary>
public class SecondaryMenu : MonoBehaviour {

    public Transform[] arrowPosition;
    public int moverInt;
    public int maxMovenumber;
    public AudioSource movingSound;
    public AudioSource selectionSound;
    public GameObject arrowSprite;
    public GameObject littleArrowON;
    public GameObject littleArrowOFF;
    public GameObject MainArrow;
    public GameObject enviromentFX;

    void OnEnable() {
        // PlayerPrefs.GetInt returns 0 for a missing key, so effects read as on until a choice is
        // saved. Any value other than 0 or 1 leaves both small arrows as they were.
        if (PlayerPrefs.GetInt("FXstate") == 0)
         {
            littleArrowON.SetActive(true);
            littleArrowOFF.SetActive(false);
        }
        if (PlayerPrefs.GetInt("FXstate") == 1)
         {
            littleArrowON.SetActive(false);
            littleArrowOFF.SetActive(true);
        }
        arrowSprite.transform.position = arrowPosition[0].position;
        moverInt = 0;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.DownArrow)) {
            MovingArrow(1);
        }
        if (Input.GetKeyDown(KeyCode.UpArrow)) {
            MovingArrow(0);
        }
        // Return also matches the exit check below, so pressing it saves the highlighted option
        // and leaves the submenu in the same frame, while Attack only saves.
        if (Input.GetButtonDown("Attack") || Input.GetKeyDown (KeyCode.Return)) {
            if (arrowSprite.transform.position == arrowPosition[0].position) {
                selectionSound.Play ();
                PlayerPrefs.SetInt("FXstate", 0);
                littleArrowON.SetActive(true);
                littleArrowOFF.SetActive(false);
                enviromentFX.SetActive(true);
            }
            if (arrowSprite.transform.position == arrowPosition[1].position) {
                selectionSound.Play ();
                PlayerPrefs.SetInt("FXstate", 1);
                littleArrowON.SetActive(false);
                littleArrowOFF.SetActive(true);
                enviromentFX.SetActive(false);
            }
            }
        // Jump or the left arrow leaves without changing the setting.
        if( Input.GetKeyDown (KeyCode.Return)|| Input.GetButtonDown ("Jump") || Input.GetKeyDown (KeyCode.LeftArrow)) {
            selectionSound.Play();
            arrowSprite.SetActive(false);
            StartCoroutine(BackToMain());
        }
    }
    /// <summary>
    /// Uses the same wrap rule as the main menu: the index cycles between 0 and maxMovenumber, with
    /// 1 moving down and 0 moving up.
    /// </summary>
    void MovingArrow(int direction)
    {
        if (direction == 1) {
            moverInt++;
            if (moverInt > maxMovenumber) {
                moverInt = 0;
            }
            arrowSprite.transform.position = arrowPosition [moverInt].position;
            movingSound.Play ();
        }

        if (direction == 0) {
            moverInt--;
            if (moverInt < 0) {
                moverInt = maxMovenumber;
            }
            arrowSprite.transform.position = arrowPosition [moverInt].position;
            movingSound.Play ();
        }
    }

    IEnumerator BackToMain()
    {
        
        yield return new WaitForSeconds(0.5f);
        MainArrow.SetActive(true);
        GameControl.variables.menuMove = true;
        gameObject.SetActive(false);
    }
}
