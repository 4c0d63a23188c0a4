/*
 * Central controller for the menu, intro, run state and ending, reached through the static
 * variables field. Other scripts raise its public flags, and Update turns them into work each
 * frame: fade speeds, fading the full-screen fader, the ending sequence and the credits music
 * hand-off. The timed sequences are coroutines that move the camera, toggle scene objects and pace
 * themselves by setting fadeIn or fadeOut and waiting. It also keeps the saved progress fields,
 * extra lives and diamond count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameControl : MonoBehaviour {

	// COMPONENTS

	public static GameControl variables;

	// PLAYER's GAMEOBJECT
	public GameObject goblin;

	// CREDITS
	public bool endingCredits;
	public bool endingGame;
	public bool endingMusic;
	public bool musicCreditsLoop;
	public bool menuMove;
	public GameObject igorEnd;
	public GameObject lucaEnd;
	public GameObject balthasarEnd;
	public GameObject creditsText;
	
	// INTRO CUTSCENE
	public GameObject loadingStuff;
	public GameObject arrowMenu;
	public GameObject introTextObj;
	public GameObject stratingText1;
	public GameObject stratingText2;
	public GameObject introScene;
	public GameObject introEvent;

	// CONTROL SCENE
	public GameObject enviromentalFX;
	public GameObject controlSceneEvent;

	// GAME'S FEEL
	public GameObject extraLife;
	public GameObject gameOverEvent;


	// CAMERA POSITIONS
	public Camera mainCamraeObj;	
	public Transform spawnPointGoblin;		
	public Transform mainMenu;
	public Transform controlScene;
	public Transform gameOverScreen;
	/// <summary>
	/// Respawn points: a continued game uses index spawnNumer and a new game uses index 0, so
	/// spawnNumer must be a valid index.
	/// </summary>
	public Transform[] spawnForLoad;

	public bool slowFade;
	public bool fastFade;
	public bool fadeOut;
	public bool fadeIn;
	public float fadeSpeedClear;
	public float fadeSpeedDark;
	public GUITexture fader;
	public AudioSource backgroundMusic;
	public AudioSource ambience;
	public AudioClip[] audioTracks;

	// LIFE CONTROL

	public bool playerDied;
	public GUIText lifes;
	public GUIText diamonds;

	/// <summary>
	/// Raised by other scripts; Update keeps it true for 0.5 seconds and then clears it, so scripts
	/// that poll it get several frames to react.
	/// </summary>
	public bool CheckPointUpdate;
	public bool canMove;
	public bool canInteract;
	public bool resetAnimations;
	public bool resetingAnimations;
	public bool faceRight;
	
	// SAVED SCORE
	
	public int spawnNumer;
	public int diamondNumber;
	public int currentlifes;
	public int maxLifes;

	public int lucaStoryNum;
	public int igorStoryNum;
	public int balthasarStoryNum;
	public int musicSelected;
	public bool barrierforCrossRoadOff;
	public bool barrierforFrozenOff;
	public bool barrierforLastSceneOff;
	public bool firstBossDefeated;
	public bool melchiorBossOff;
	public bool firstBossActive;
	public bool finalBossDefeated;
	public bool finalBossActive;
	public bool igorEssence;
	public bool lucaEssence;
	public bool balthasarEssence;
	public bool RedDiamondObtained;
	public bool FlyJoin;
	public bool EndingStory;



	/// <summary>
	/// FXstate 1 hides the environmental effects; a missing key is stored as 0, so the effects stay
	/// on by default. The fader inset is sized to the screen only here.
	/// </summary>
	void Awake()
	{
		variables = this;		
		fader.pixelInset = new Rect (0, 0, Screen.width, Screen.height);
		
		if(PlayerPrefs.HasKey("FXstate") && PlayerPrefs.GetInt("FXstate") == 1)
		{
			enviromentalFX.SetActive(false);
		}
		if(!PlayerPrefs.HasKey("FXstate"))
		{
			PlayerPrefs.SetInt("FXstate", 0);
		}
	}


	void Start()
	{
		StartCoroutine(StartingGame());
	}
	
	void Update()
	{
		if(CheckPointUpdate && !resetingAnimations)
		{
			resetingAnimations = true;
			StartCoroutine(ResetBool());
		}

		if(slowFade)
		{
			fadeSpeedClear = 3f;
			fadeSpeedDark = 1f;
			slowFade = false;
		}

		if(fastFade)
		{
			fadeSpeedClear = 5f;
			fadeSpeedDark = 5f;
			fastFade = false;
		}

		if(fadeIn)
		{
			// The fader is enabled before fading in because FaderOff disables it when a fade out
			// ends.
			fader.enabled = true;
			FaderOn();
		}

		if(fadeOut)
		{
			FaderOff();
		}

		if(endingGame)
		{
			endingGame = false;
			StartCoroutine (Ending ());	
		}

		// Looping is turned off so the current track ends by itself; only then does track 8 start,
		// and musicCreditsLoop waits for that track to end before looping track 9, so audioTracks
		// needs at least ten clips.
		if(endingMusic)
		{
			if(backgroundMusic.loop)
			{
				backgroundMusic.loop = false;
			}

			if(!backgroundMusic.isPlaying)
			{
				
				backgroundMusic.clip = audioTracks[8];
				backgroundMusic.Play();
				endingMusic = false;
				musicCreditsLoop = true;
			}
		}

		if(musicCreditsLoop)
		{
			if(backgroundMusic.clip == audioTracks[8] && !backgroundMusic.isPlaying)
			{
				backgroundMusic.clip = audioTracks[9];
				backgroundMusic.Play();
				backgroundMusic.loop = true;
				musicCreditsLoop = false;
			}
		}
		
	}
	
	IEnumerator ResetBool()
	{
		yield return new WaitForSeconds(0.5f);
		CheckPointUpdate = false;
		resetingAnimations = false;
	}
	
	/// <summary>
	/// Boot timeline: 6 seconds of loading, a slow fade to black as the music starts, then 3
	/// seconds later the camera moves to the main menu and fades clear; 2 seconds after that the
	/// menu arrow appears.
	/// </summary>
	public IEnumerator StartingGame()
	{
		yield return new WaitForSeconds(6f);
		slowFade = true;
		loadingStuff.SetActive(false);
		fadeIn = true;
		backgroundMusic.Play();
		yield return new WaitForSeconds(3f);
		mainCamraeObj.transform.position = new Vector3(mainMenu.position.x , mainMenu.position.y , mainCamraeObj.transform.position.z);
		fadeOut = true;
		yield return new WaitForSeconds(2f);
		menuMove = true;
		arrowMenu.SetActive(true);
		fastFade = true;
	}
	
	
	public void NewgameOne()
	{
		StartCoroutine (NewGameStart ());
	}
	
	public void LoadingLol()
	{
		StartCoroutine (ContinuGameStart ());
	}
	
	public void CallArrowAfterPlay()
	{	
		StartCoroutine (ArroWOnAfterPlay ());
	}
	
	IEnumerator ArroWOnAfterPlay()
	{
		yield return new WaitForSeconds(1.5f);
		arrowMenu.SetActive(true);	
		variables.menuMove = true;
	}
	
	/// <summary>
	/// Continues a saved game behind a 3 second fade to black, playing whatever track musicSelected
	/// holds.
	/// </summary>
	IEnumerator ContinuGameStart()
	{
		fadeIn = true;
		yield return new WaitForSeconds(3f);	
		goblin.transform.position = spawnForLoad [spawnNumer].position;
		goblin.SetActive (true);
		MusicChange ();
		fastFade = true;
		canMove = true;
		fadeOut = true;
		lifes.gameObject.SetActive (true);
		lifes.text = "Extra Lifes: " + currentlifes;
		diamonds.gameObject.SetActive (true);
		diamonds.text = "Diamonds: " + diamondNumber;
	}
	
	/// <summary>
	/// Intro timeline: track 11 over the first text for 8 seconds, a 3 second fade, the second text
	/// for 25 seconds, another fade, then the intro scene; audioTracks needs at least twelve clips.
	/// </summary>
	IEnumerator NewGameStart()
	{
		mainCamraeObj.transform.position = new Vector3(introTextObj.transform.position.x , introTextObj.transform.position.y , mainCamraeObj.transform.position.z);
		stratingText1.SetActive (true);
		musicSelected =11;
		MusicChange ();
		fadeOut = true;
		yield return new WaitForSeconds(8f);	
		fadeIn = true;
		yield return new WaitForSeconds(3f);		
		stratingText1.SetActive (false);
		stratingText2.SetActive (true);
		fadeOut = true;
		yield return new WaitForSeconds(25f);
		fadeIn = true;
		yield return new WaitForSeconds(3f);
		stratingText2.SetActive (false);
		mainCamraeObj.transform.position = new Vector3(introScene.transform.position.x , introScene.transform.position.y , mainCamraeObj.transform.position.z);
		introEvent.SetActive (true);
		fadeOut = true;
		fastFade = true;	
	}
	
	public void IntroOver()
	{
		StartCoroutine (FirstPlayStart ());
	}
	
	/// <summary>
	/// Puts every saved progress field back to its new-game value, with 2 extra lives and spawn 0,
	/// and the player appears at spawnForLoad[0] one second after the fade starts clearing.
	/// </summary>
	IEnumerator FirstPlayStart()
	{
		yield return new WaitForSeconds(3f);

		musicSelected = 0;
		igorStoryNum = 0;
		igorEssence = false;
		lucaStoryNum = 0;
		lucaEssence = false;
		balthasarStoryNum = 0;
		balthasarEssence = false;
		barrierforCrossRoadOff = false;
		barrierforFrozenOff = false;
		barrierforLastSceneOff = false;
		firstBossDefeated = false;
		melchiorBossOff = false;
		firstBossActive = false;
		finalBossDefeated = false;
		finalBossActive = false;
		RedDiamondObtained = false;
		FlyJoin = false;
		EndingStory = false;
		spawnNumer = 0;
		diamondNumber = 0;
		currentlifes = 2;
		maxLifes = 10;

		fadeOut = true;
		musicSelected = 0;
		MusicChange ();
		yield return new WaitForSeconds(1f);
		goblin.transform.position = spawnForLoad [0].position;
		goblin.SetActive (true);
		lifes.gameObject.SetActive (true);
		lifes.text = "Extra Lifes: " + currentlifes;
		diamonds.gameObject.SetActive (true);
		diamonds.text = "Diamonds: " + diamondNumber;

	}
	
	
	public void ControlsShow()
	{
		mainCamraeObj.transform.position = new Vector3(controlScene.position.x , controlScene.position.y , mainCamraeObj.transform.position.z);
		fadeOut = true;
		controlSceneEvent.SetActive (true);
	
	}
	
	/// <summary>
	/// Color.Lerp with speed times deltaTime closes a fixed share of the remaining gap each frame,
	/// so alpha only approaches 1, and the 0.95 threshold snaps it to black and ends the fade. At
	/// speed 5 and 60 fps each frame covers about 8 percent of the gap, reaching 0.95 in about 35
	/// frames.
	/// </summary>
	void FaderOn()
	{
		FadeToBlack ();
		
		if(fader.color.a >= 0.95f)
		{
			fader.color = Color.black;
			fadeIn = false;
		}
	}
	
	/// <summary>
	/// Mirrors FaderOn: at alpha 0.05 the fader snaps clear and is disabled so it stops drawing.
	/// </summary>
	void FaderOff()
	{
		FadeToClear ();	
		
		if(fader.color.a <= 0.05f)
		{
			fader.color = Color.clear;
			fader.enabled = false;
			fadeOut = false;
		}
	}
	
	void FadeToClear()
	{
		
		fader.color = Color.Lerp(fader.color, Color.clear, fadeSpeedClear * Time.deltaTime);
	}
	
	void FadeToBlack()
	{
		fader.color= Color.Lerp(fader.color, Color.black, fadeSpeedDark * Time.deltaTime);
	}
	
	
	/// <summary>
	/// Each of the three epilogue objects is shown for 10 seconds between 3 second fades to black,
	/// starting 5 seconds after the request; the credits follow the last one.
	/// </summary>
	IEnumerator Ending ()
	{
		yield return new WaitForSeconds(5f);
		fadeOut = true;
		igorEnd.SetActive (true);
		
		yield return new WaitForSeconds(10f);
		
		fadeIn = true;
		yield return new WaitForSeconds(3f);
		igorEnd.SetActive (false);
		fadeOut = true;
		lucaEnd.SetActive (true);
		
		
		yield return new WaitForSeconds(10f);
		
		fadeIn = true;
		yield return new WaitForSeconds(3f);
		lucaEnd.SetActive (false);
		fadeOut = true;
		balthasarEnd.SetActive (true);
		
		
		yield return new WaitForSeconds(10f);
		fadeIn = true;
		yield return new WaitForSeconds(3f);
		balthasarEnd.SetActive (false);
		fadeOut = true;
		creditsText.SetActive(true);
	}
	
	
	
	/// <summary>
	/// Only track 0 restarts the ambience, and musicSelected must index audioTracks.
	/// </summary>
	public void MusicChange()
	{
		backgroundMusic.Stop ();
		ambience.Stop ();
		GetComponent <AudioSource> ().volume = 1;


		if(musicSelected == 0)
		{
			backgroundMusic.clip = audioTracks[musicSelected];
			ambience.Play();
			backgroundMusic.Play();
		}
		else
		{
			
			backgroundMusic.clip = audioTracks[musicSelected];
			backgroundMusic.Play();
		}
	}	
	
	/// <summary>
	/// currentlifes counts extra lives: at 2, a death leaves 1 and respawns the player at
	/// spawnPointGoblin; at 0 it drops to -1 and starts the game over.
	/// </summary>
	public void ResetPlayer()
	{
		currentlifes--;
		if(currentlifes < 0)
		{
			fadeIn = true;
			StopMusic();
			lifes.gameObject.SetActive (false);
			diamonds.gameObject.SetActive (false);		
			StartCoroutine (GameOver ());
			
		}
		else
		{
			goblin.transform.position = spawnPointGoblin.transform.position;
			goblin.SetActive (true);
			canMove = true;
			playerDied = false;
			lifes.text = "Extra Lifes: " + currentlifes;
		}
	}
	
	/// <summary>
	/// Runs after ResetPlayer's fade to black: the camera moves to the game over screen under track
	/// 6, the fade clears after 1 second, and gameOverEvent starts 3 seconds later.
	/// </summary>
	IEnumerator GameOver()
	{
		yield return new WaitForSeconds(3f);
		mainCamraeObj.transform.position = new Vector3(gameOverScreen.position.x , gameOverScreen.position.y , mainCamraeObj.transform.position.z);
		musicSelected = 6;
		MusicChange ();
		yield return new WaitForSeconds(1f);
		fadeOut = true;
		yield return new WaitForSeconds(3f);
		gameOverEvent.SetActive (true);
	}
	
	public void TurnOffUI()
	{
		lifes.gameObject.SetActive (false);
		diamonds.gameObject.SetActive (false);		
	}

	/// <summary>
	/// Reaching 20 resets the count to 0 rather than keeping the excess, so 19 plus 3 gives 0 and
	/// one extra life, which is spawned as an object at the player and added to the count.
	/// </summary>
	public void adjDiamondNumbers(int adj)
	{
		diamondNumber += adj;
		if(diamondNumber >= 20)
		{
			diamondNumber = 0;
			Instantiate (extraLife,goblin.transform.position,Quaternion.identity);
			UpdateLifes(1);
		}

		diamonds.text = "Diamonds: "+diamondNumber;
	}

	public void UpdateLifes(int life)
	{
		currentlifes += life;
		if(currentlifes > 10)
			currentlifes = 10;
		lifes.text = "Extra Lifes: "+currentlifes;
	}

	public void StopMusic()
	{
		backgroundMusic.Stop ();
		ambience.Stop ();
	}

}
