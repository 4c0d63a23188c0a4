/*
 * Runs the first boss encounter from shared game progress. Touching the trigger moves progress to
 * FIRST_BOSS_FOUND; Update then opens the intro cutscene window, and BossStart raises the barrier,
 * wakes the boss and switches to battle music. Once progress reads FIRST_BOSS_DEFEATED, Update
 * waits for any open window to close and plays the ending cutscene, whose window receives this
 * object as btlk. FinishBoss then removes Melchior and, half a second later, restores open-air
 * music and destroys this object. playOnce and playOnce2 make each stage fire once per scene load.
 */
using UnityEngine;
using System.Collections;

public class BossEventBehaviour : MonoBehaviour {
	
	public GameObject bossAttack;	
	public GameObject bossDeadAnim;
	public GameObject melchior;
	public GameObject diamondsDefeat;
	public GameObject iceMusic;
	public GameObject bossBarrier;	
	public GameObject textBox;	
	public GameObject SFX;
	public int trackToPlay;
	public Transform spawnAttack1;
	public Transform spawnAttack2;
	public Transform spawnAttack3;
	public bool isTouched;
	public bool isReading;
	public bool endingBoss;
	public AudioSource bossGrowl;
	public AudioSource appear;
	public AudioSource disappear;
	public int bossStoryNum;
	public GameObject playerSprite;
	public UIController uiControl;
	public GameObject textBoxObj;
	public GeneralWindowControl winControl;
	public string[] startText;
	public string[] endTexts;
	public GameObject bossSprite;
	
	private bool playOnce;
	private GameObject player;
	public BossBehaviour bh;
	public bool BossDefeated;
	private bool playOnce2;

	/// <summary>
	/// Turns each NLINE token in both text arrays into a line break before the window shows them.
	/// </summary>
	void Awake () 
	{
		for(int b = 0; b <= startText.Length -1; b++)
		{
			startText[b] = startText[b].Replace("NLINE", "\n");
		}
		for(int b = 0; b <= endTexts.Length -1; b++)
		{
			endTexts[b] = endTexts[b].Replace("NLINE", "\n");
		}
	}

	void Start () 
	{
		// A defeated boss never reappears: the whole encounter object is removed.
		if(GameController.gameVariables.firstBossDefeated)
			Destroy(gameObject);
	}

	void OnTriggerEnter2D(Collider2D obj)
	{
		if (obj.tag == "Player")
		{
			isTouched = true;

			switch(GameController.gameVariables.gameProgress)
			{
				// Any stage other than the two boss stages is moved forward to FIRST_BOSS_FOUND;
				// in those two stages the touch only sets isTouched.
				default:
					GameController.gameVariables.UpdateProgress ((int)GameController.GameProgress.FIRST_BOSS_FOUND);
					break;
				case GameController.GameProgress.FIRST_BOSS_FOUND:
					break;
				case GameController.GameProgress.FIRST_BOSS_DEFEATED:
					break;
			}
		}
	}


	void Update () 
	{
		switch(GameController.gameVariables.gameProgress)
		{
			// BOSS STARTS
			case GameController.GameProgress.FIRST_BOSS_FOUND:
			
			
				// Waiting for the text box to close keeps the intro from replacing a window the
				// player is still reading.
				if (isTouched && !textBoxObj.activeSelf && !playOnce) 
				{
					playOnce = true;
					GameController.gameVariables.audioS.Stop ();
					winControl.texts = startText;
					winControl.windowType = GeneralWindowControl.WindowType.CUTSCENE;
					uiControl.SetActiveWindow(textBoxObj);
					StartCoroutine (BossStart ());
				}
			
			
				break;
				
			// BOSS IS DEFEATED	
			case GameController.GameProgress.FIRST_BOSS_DEFEATED:
								
				if ( !textBoxObj.activeSelf && !playOnce2) 
				{
					playOnce2 = true;
					BossCutScene();
				}
				
				break;
		}
	}
	
	void BossCutScene()
	{
		GameController.gameVariables.audioS.Stop ();
		melchior.GetComponent<Animator>().SetBool("BossDead", true);
		winControl.windowType = GeneralWindowControl.WindowType.MECHIORCUTSCENE;
		winControl.btlk = this;
		winControl.texts = endTexts;
		Destroy(bossBarrier);
		
		uiControl.SetActiveWindowInDelay(1.5f,textBoxObj);
	}
	
	public void FinishBoss()
	{
		Instantiate (SFX, melchior.transform.position, Quaternion.identity);
		Destroy(melchior);
		StartCoroutine(changeMusicAfterBoss());
	}
	
	IEnumerator changeMusicAfterBoss()
	{
		yield return new WaitForSeconds(0.5f);
		GameController.gameVariables.ChangeMusic ((int)GameController.GameMusics.OPEN_AIR);
		Destroy(gameObject);
	}
	
	IEnumerator BossStart()
	{
		bossBarrier.SetActive(true);			
		bossSprite.GetComponent <Animator> ().SetTrigger ("Active");
		bossGrowl.Play ();
		yield return new WaitForSeconds(0.5f);
		GameController.gameVariables.ChangeMusic ((int)GameController.GameMusics.BOSS_BATTLE);
		bh.isActive = true;
	}
	
}
