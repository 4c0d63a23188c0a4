using UnityEngine;
using System.Collections;

public class SpawnParticleBehaviour : MonoBehaviour
{
    //SETTING THE EXIT
    public bool movingObj; //whether the light is moving up
    public float movingSpeed; //the speed of the light
    public GameObject spawnAnim; //the animation of the green platform
    public GameObject spawnLight; //the animation of the particle
    public GameObject spawnPoint; //the spawn point of the player
    public Transform spawnTransform; // the transform of the savePoint
    public int spawnNumber;

    //UI...
    public GameObject textBox; //the one and only textbox
    public UIController uiControl; //the uiController
    public string[] signText; //array with sign texts

    private GeneralWindowControl winCont;
    private bool isTouched;
    public AudioClip audioTouch;
    public Animator signAnim;
    public GameObject sign;
    private bool finishedAnimation;
    private bool updateMovement;

    void Start()
    {
        // Turns the NLINE marker into a real line break before the texts go to the window.
        for (int a = 0; a <= signText.Length - 1; a++)
        {
            signText[a] = signText[a].Replace("NLINE", "\n");
        }
    }

    void OnTriggerEnter2D(Collider2D obj)
    {
        // A save point that has already finished its animation does not react to touch.
        if (obj.tag == "Player" && !spawnAnim.activeSelf) {
            isTouched = true;
            signAnim.SetBool("isTouched", isTouched);
            AudioSource.PlayClipAtPoint(audioTouch, Vector3.zero);
        }
    }
    void OnTriggerExit2D(Collider2D obj)
    {
        if(obj.tag == "Player")
        {
            isTouched = false;
            if (!finishedAnimation)
                sign.SetActive(true);
            signAnim.SetBool("isTouched", isTouched);
        }
    }
    void Update()
    {
        // isTouched is cleared at once so one press opens the window only once.
        if(Input.GetButtonDown("Submit") && isTouched && !textBox.activeSelf)
        {
            isTouched = false;

            //in this line we update the spawn point of the player
            GameController.gameVariables.spawnPoint = spawnTransform.position;

            //controls the textbox with a simple method
            winCont = textBox.GetComponent<GeneralWindowControl>();

            winCont.texts = signText;

            //here we add the savePointScript
            winCont.savePoint = this;

            winCont.windowType = GeneralWindowControl.WindowType.MENUSAVE;

            uiControl.SetActiveWindow(textBox);

            //now it is gone
            sign.SetActive(false);
        }
    }
    public void StartAnimation()
    {
        movingObj = true;
    }
    /// <summary>
    /// While moving, the light rises at movingSpeed; the flag makes sure only one finishing
    /// coroutine starts.
    /// </summary>
    void FixedUpdate()
    {
        if (movingObj)
        {
            if (!this.gameObject.GetComponent<AudioSource>().isPlaying)
            {
                this.gameObject.GetComponent<AudioSource>().Play();
            }
            spawnLight.GetComponent<Rigidbody2D>().velocity = Vector3.up * movingSpeed;
            if (!updateMovement)
            {
                updateMovement = true;
                StartCoroutine(spawnPointStart());
            }
        }
    }

    /// <summary>
    /// After 2.5s the player's spawn point is moved to the platform, which is then shown; 0.2s
    /// later the light is hidden and the save point counts as finished.
    /// </summary>
    IEnumerator spawnPointStart()
    {
        isTouched = false;
        sign.SetActive(false);
        yield return new WaitForSeconds(2.5f);
        spawnPoint.transform.position = spawnAnim.transform.position;
        spawnAnim.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        spawnLight.SetActive(false);
        movingObj = false;
        finishedAnimation = true;
        updateMovement = false;
    }
    /// <summary>
    /// Resets to the state before saving: light back at its start, platform hidden, sign shown.
    /// </summary>
    public void UpdateSavePoint()
    {
        finishedAnimation = false;
        //restart the animation
        spawnLight.transform.localPosition = new Vector3(0, 0, 2);
        spawnLight.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        spawnAnim.SetActive(false);
        spawnLight.SetActive(true);
        sign.SetActive(true);
    }
}
