/*
 * Runs the final boss encounter from shared game progress. The first touch sets FINAL_BOOS_FOUND,
 * stops the music and opens the intro cutscene; once that window is closed, Update starts
 * StartBossFight a single time. StartBossFight raises the barrier and plays battle music, then
 * half a second later triggers the boss attack and starts the boss's own sequence. After progress
 * reaches FINAL_BOSS_DEFEATED the knight is switched on, and the object removes itself once
 * finalBossDefeated is set, including at Start.
 */
using UnityEngine;
using System.Collections;

public class FinalBossEventBehaviour : MonoBehaviour 
{
	
	public bool isTouched;
	public bool startEvent;
	public bool bossDeath;
	public bool endScene;
	public GameObject bossBarrier;
	public GameObject bossAttack;
	public AudioSource bossGrowl;
	public Transform spawnpoint1;
	public Transform spawnpoint2;
	public Transform spawnpoint3;
	public AudioSource appear;
	public AudioSource disappear;
	public int bossStoryNum;
	public GameObject playerSprite;
	public int trackToPlay;
	public GameObject knight;
	public GameObject textBoxObj;
	public GeneralWindowControl wc;
	public UIController uiControl;
	public string[] texts1;
	private bool playOnce;
	public Animator anim;
	public AudioClip growl;

	void Start()
	{
		// NLINE tokens become line breaks; this runs even when the object is destroyed right
		// after.
		for(int b = 0; b <= texts1.Length -1; b++)
		{
			texts1[b] = texts1[b].Replace("NLINE", "\n");
		}
		
		if(GameController.gameVariables.finalBossDefeated)
			Destroy(this.gameObject);
	}
	
	void Update()
	{
		if(GameController.gameVariables.gameProgress == GameController.GameProgress.FINAL_BOOS_FOUND)
		{
			if(isTouched)
			{
				if(!textBoxObj.activeSelf && !playOnce)
				{
					playOnce = true;
					StartCoroutine(StartBossFight());
				}
			}
			
		}
		if(GameController.gameVariables.gameProgress == GameController.GameProgress.FINAL_BOSS_DEFEATED)
		{
			if(!knight.activeSelf)
			{
				// Checked every frame, so the knight is re-enabled if anything turns it off while
				// progress stays defeated.
				knight.SetActive(true);
			}
		}
		if(GameController.gameVariables.finalBossDefeated)
		{
			Destroy(this.gameObject);
		}
	}
	
	void OnTriggerEnter2D(Collider2D obj)
	{
		if(obj.tag == "Player")
		{
			isTouched = true;
			
			switch(GameController.gameVariables.gameProgress)
			{
				// Touches during or after the fight only set isTouched.
				case GameController.GameProgress.FINAL_BOOS_FOUND:
					break;
				case GameController.GameProgress.FINAL_BOSS_DEFEATED:
					break;
				default:
					GameController.gameVariables.UpdateProgress((int)GameController.GameProgress.FINAL_BOOS_FOUND);
					GameController.gameVariables.audioS.Stop ();
					wc.texts = texts1;
					wc.windowType = GeneralWindowControl.WindowType.CUTSCENE;
					uiControl.SetActiveWindow(textBoxObj);
						
						
					break;
			}
		}
	}
	
	IEnumerator StartBossFight()
	{
		
		bossBarrier.SetActive(true);
		GameController.gameVariables.ChangeMusic ((int)GameController.GameMusics.BOSS_BATTLE);
		yield return new WaitForSeconds(0.5f);
		anim.SetTrigger ("Attack");
		// Looks up FinalBossBehaviour on the animator's parents; every call must find it. The loop
		// runs on the boss itself, so it ends when the boss is destroyed.
		anim.gameObject.GetComponentInParent <FinalBossBehaviour> ().activeBoos = true;
		anim.gameObject.GetComponentInParent <FinalBossBehaviour> ().StartCoroutine(anim.gameObject.GetComponentInParent <FinalBossBehaviour> ().BossSequence());
		// The growl plays at the world origin, not at the boss.
		AudioSource.PlayClipAtPoint(growl, Vector3.zero);
	}
}
