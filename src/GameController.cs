/*
 * Keeps one persistent instance that holds story progress, barrier and boss flags, diamond count,
 * spawn point and music track across scene loads. Scene loads drive it: loading scene index 4
 * resets every flag and marks a new game, and loading scene index 1 runs StartLevel, which waits
 * five seconds, spawns the player at the tagged new-game spawn or at the saved spawn point, and
 * switches to PLAYING. Save copies the fields into SaveData and writes them as binary under
 * persistentDataPath; Load and LoadAfterDead read them back and lead into scene 1. Load needs sp,
 * which is only found when scene index 3 loads.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class GameController : MonoBehaviour {

	/// <summary>
	/// Set by the first instance to wake; other scripts, such as the window control, reach the
	/// shared state through it.
	/// </summary>
	public static GameController gameVariables;

	public GameObject player;

	public GameObject flyMov;

	public GameObject playerObj;

	public GameObject playerDeathAnim;

	public AudioClip[] audioClip;

	public AudioSource audioS;

	/// <summary>
	/// Looked up by the NewGameSpawn tag in StartLevel and used only on the new-game path.
	/// </summary>
	Transform newGameSpawn;

	/// <summary>
	/// Activated two and a half seconds into PlayerDeath; the window control sets its
	/// NewFaderBehaviour.sceneToLoad to 6 before activating it.
	/// </summary>
	public GameObject fader;
	/// <summary>
	/// Assigned when scene index 3 loads; Load calls EndMenuScene on it, so a Load before that
	/// scene has loaded has no splash to use.
	/// </summary>
	public SplashBehaviour sp;

	public enum GameState{
		PLAYING,
		PAUSED,
		MENUPAUSE
	}
	//is the game playing or are we in the menu?
	public GameState currentState;

	/// <summary>
	/// Only gameProgress is set from these; it is not saved, and after a load it is rebuilt from
	/// progressID through UpdateProgress.
	/// </summary>
	public enum GameProgress{
		NEWGAME,
		IGORFIRSTTALK,
		IGORFORSTCONV,
		FIRSTMETALFOUND,
		METALFOUNDAFTERTALK,
		IGORSECONDTALK,
		IGORTHIRDTALK,
		HAVEIGORSOUL,
		FOUND_LUCA,
		LUCA_FIRST_TALK,
		IGOR_AWAKE,
		IGOR_WAKEREADY,
		FIRST_BOSS_FOUND,
		FIRST_BOSS_DEFEATED,
		GO_TALK_TO_LUCA,
		HAVE_LUCA_SOUL,
		GOT_LUCA_SOUL,
		FINAL_BOOS_FOUND,
		FINAL_BOSS_DEFEATED,
		ARTUO_FOUND,
		ARTUO_FLY,
		HAVE_FLY_WITH_YOU,
		LAST_SCENE_READY,
		LAST_SCENE_READY2
	}
	//how far the story has progressed
	public GameProgress gameProgress;

	//indexes into audioClip for the tracks that are played by name
	public enum GameMusics{
		/// <summary>
		/// StartLevel casts OPEN_AIR to int, giving 2, and passes it to ChangeMusic; other tracks
		/// are passed as bare numbers.
		/// </summary>
		OPEN_AIR = 2,
		BOSS_BATTLE = 3
	}


	public int numOfDiamonds;
	/// <summary>
	/// The story step that is saved; UpdateProgress understands the values 0 to 23.
	/// </summary>
	public int progressID;
	/// <summary>
	/// Kept in step with the playing clip by ChangeMusic and saved, so a loaded game resumes the
	/// same track in StartLevel.
	/// </summary>
	public int currentTrack;
	/// <summary>
	/// Saved as three floats; the restore path of StartLevel spawns the player here, and the
	/// new-game path sets it to the tagged spawn position.
	/// </summary>
	public Vector3 spawnPoint;
	public bool firstBarrierInactive;
	public bool barrierFrozen1Inactive;
	public bool barrierforLastSceneOff;
	public bool haveIgorAwake;
	public bool haveLucaSoul;
	public bool firstBossDefeated;
	public bool RedDiamondObtained;
	public bool canGetToBalthazar;
	public bool finalBossDefeated;
	public bool havePipSoul;
	public bool haveBalthazarPow;
	public bool balthazarDontact;
	public bool foundCaspar;

	/// <summary>
	/// Raised when scene index 4 loads and read when scene index 1 loads, so a new game reaches
	/// StartLevel through scene 4 first; StartLevel clears it once the player is placed. It starts
	/// false, so scene 1 reached after Load spawns from saved data.
	/// </summary>
	bool newGame;

	/// <summary>
	/// A second GameController arriving with a later scene destroys itself, so the first one, kept
	/// alive by DontDestroyOnLoad, stays the single holder of the state and of audioS.
	/// </summary>
	void Awake(){
		if(gameVariables == null){
			gameVariables = this;
			DontDestroyOnLoad(this.gameObject);
		}else{
			Destroy(this.gameObject);
		}
	}

	//Load scenes when time start
	void OnLevelWasLoaded(int level)
	{
		// New-game reset; UpdateProgress(0) sets gameProgress to NEWGAME. StartLevel repeats the
		// same resets when scene 1 loads.
		if(level == 4){
			newGame = true;
			numOfDiamonds = 0;
			progressID = 0;
			firstBarrierInactive = false;
			barrierFrozen1Inactive = false;
			barrierforLastSceneOff = false;
			haveIgorAwake = false;
			haveLucaSoul = false;
			firstBossDefeated = false;
			RedDiamondObtained = false;
			canGetToBalthazar = false;
			finalBossDefeated = false;
			havePipSoul = false;
			haveBalthazarPow = false;
			balthazarDontact = false;
			UpdateProgress(progressID);
			foundCaspar = false;
			ChangeMusic(1);
		}
		if(level == 1){
			// Music stops here and resumes only after StartLevel's five-second wait.
			audioS.Stop();
			StartCoroutine(StartLevel(newGame));
		}
		if(level == 3){
			audioS.loop = true;
			ChangeMusic(0);
			// Scene 3 must contain an object tagged Splash; FindGameObjectWithTag returns null
			// otherwise and the GetComponent call throws.
			sp = GameObject.FindGameObjectWithTag("Splash").GetComponent<SplashBehaviour>();
		}
		if(level == 6){
			// With loop off, Update switches to track 9 on loop once track 8 finishes playing.
			audioS.loop = false;
		}
    }

	/// <summary>
	/// newG chooses between a fresh start at the tagged spawn and a restore from the fields Load
	/// filled in. Both branches instantiate the player before UpdateState, which reads the
	/// PlayerController from player and would fail on a null player.
	/// </summary>
	IEnumerator StartLevel(bool newG){
		if(newG == true){
			newGameSpawn = GameObject.FindGameObjectWithTag("NewGameSpawn").transform;
			yield return new WaitForSeconds(5f);
			ChangeMusic((int)GameMusics.OPEN_AIR);
			player = Instantiate(playerObj, newGameSpawn.transform.position, newGameSpawn.transform.rotation) as GameObject;
			UpdateState(GameState.PLAYING);
			numOfDiamonds = 0;
			progressID = 0;
			// A save made from here on stores the new-game spawn position.
			spawnPoint = newGameSpawn.position;
			firstBarrierInactive = false;
			barrierFrozen1Inactive = false;
			barrierforLastSceneOff = false;
			haveIgorAwake = false;
			haveLucaSoul = false;
			firstBossDefeated = false;
			RedDiamondObtained = false;
			canGetToBalthazar = false;
			finalBossDefeated = false;
			havePipSoul = false;
			haveBalthazarPow = false;
			balthazarDontact = false;
			newGame = false;
			foundCaspar = false;
			UpdateProgress(progressID);
		}else{
			//load from save....
			yield return new WaitForSeconds(5f);
			ChangeMusic(currentTrack);
			player = Instantiate(playerObj, spawnPoint, Quaternion.identity) as GameObject;
			// finalBossDefeated is set true by UpdateProgress(21), so from that step on a loaded
			// game also spawns flyMov at the player.
			if(finalBossDefeated){
				Instantiate(flyMov, player.transform.position, Quaternion.identity);
			}
			UpdateState(GameState.PLAYING);
			// Rebuilds gameProgress from the loaded progressID, since gameProgress itself is not
			// saved.
			UpdateProgress(progressID);
		}
	}

	/// <summary>
	/// Each id from 0 to 23 sets progressID and one GameProgress member; any other id changes
	/// nothing. Ids 10, 13, 16, 21 and 23 also set a flag to true, and no id sets one back to
	/// false. For example, UpdateProgress(13) leaves progressID 13, firstBossDefeated true and
	/// FIRST_BOSS_DEFEATED.
	/// </summary>
	public void UpdateProgress(int id){
		if(id == 0){
			progressID = id;
			gameProgress = GameProgress.NEWGAME;
        }
		if(id == 1){
			progressID = id;
			gameProgress = GameProgress.IGORFORSTCONV;
		}
		if(id == 2){
			progressID = id;
			gameProgress = GameProgress.IGORFIRSTTALK;
		}
		if(id == 3){
			progressID = id;
			gameProgress = GameProgress.FIRSTMETALFOUND;
		}
		if(id == 4){
			progressID = id;
			gameProgress = GameProgress.METALFOUNDAFTERTALK;
		}
		if(id == 5){
			progressID = id;
			gameProgress = GameProgress.IGORSECONDTALK;
		}
		if(id == 6){
			progressID = id;
			gameProgress = GameProgress.IGORTHIRDTALK;
		}
		if(id == 7){
			progressID = id;
			gameProgress = GameProgress.HAVEIGORSOUL;
		}
		if(id == 8){
			progressID = id;
			gameProgress = GameProgress.FOUND_LUCA;
		}
		if(id == 9){
			progressID = id;
			gameProgress = GameProgress.LUCA_FIRST_TALK;
		}
		if(id == 10){
			progressID = id;
			gameProgress = GameProgress.IGOR_AWAKE;
			haveIgorAwake = true;
		}
		if(id == 11){
			progressID = id;
			gameProgress = GameProgress.IGOR_WAKEREADY;
		}
		if(id == 12){
			progressID = id;
			gameProgress = GameProgress.FIRST_BOSS_FOUND;
		}
		if(id == 13){
			progressID = id;
			firstBossDefeated = true;
			gameProgress = GameProgress.FIRST_BOSS_DEFEATED;
		}
		if(id == 14){
			progressID = id;
			gameProgress = GameProgress.GO_TALK_TO_LUCA;
		}
		if(id == 15){
			progressID = id;
			gameProgress = GameProgress.HAVE_LUCA_SOUL;
		}
		if(id == 16){
			progressID = id;
			haveLucaSoul = true;
			gameProgress = GameProgress.GOT_LUCA_SOUL;
		}
		if(id == 17){
			progressID = id;
			gameProgress = GameProgress.FINAL_BOOS_FOUND;
		}
		if(id == 18){
			progressID = id;
			gameProgress = GameProgress.FINAL_BOSS_DEFEATED;
		}
		if(id == 19){
			progressID = id;
			gameProgress = GameProgress.ARTUO_FOUND;
		}
		if(id == 20){
			progressID = id;
			gameProgress = GameProgress.ARTUO_FLY;
		}
		if(id == 21){
			progressID = id;
			finalBossDefeated = true;
			gameProgress = GameProgress.HAVE_FLY_WITH_YOU;
		}
		if(id == 22){
			progressID = id;
			gameProgress = GameProgress.LAST_SCENE_READY;
		}
		if(id == 23){
			progressID = id;
			havePipSoul = true;
			gameProgress = GameProgress.LAST_SCENE_READY2;
		}
	}

	//Change game status to the current state
	public void UpdateState(GameState state){

		// Needs a spawned player with a PlayerController, since every case reads it.
		currentState = state;

		switch(currentState){
			case GameState.PLAYING:
				player.GetComponent<PlayerController>().enabled = true;
				Time.timeScale = 1;
				break;
			// MENUPAUSE resets the player's animations and turns input off but keeps
			// Time.timeScale at 1, so scaled time keeps running.
			case GameState.MENUPAUSE:
				PlayerController pc = player.GetComponent<PlayerController>();
				pc.ResetAnims();
				pc.enabled = false;
				Time.timeScale = 1;
				break;
			// Time.timeScale 0 also stalls any coroutine waiting on WaitForSeconds, since that
			// counts scaled time.
			case GameState.PAUSED:
				PlayerController pc2 = player.GetComponent<PlayerController>();
				pc2.enabled = false;
				Time.timeScale = 0;
				break;
		}
	}

	public void EndApplication(){
		Application.Quit();
	}

	/// <summary>
	/// track must be a valid index into audioClip, or the indexer throws after the clip has already
	/// been stopped and currentTrack already changed.
	/// </summary>
	public void ChangeMusic(int track){
		audioS.Stop();
		currentTrack = track;
		audioS.clip = audioClip[track];
		audioS.Play();
	}

	/// <summary>
	/// File.Create replaces any existing save. Only the fields copied below are stored;
	/// gameProgress and currentState are not, and are rebuilt after loading.
	/// </summary>
	public void Save(){
		
		//create file 
		FileStream file = File.Create(Application.persistentDataPath + "/saveRed.dat");

		//create new SaveData obj
		SaveData data = new SaveData();
		//players diamonds
		data.numOfDiamonds = numOfDiamonds;
		//save player progress
		data.progressID = progressID;
		//save music track
		data.currentTrack = currentTrack;
		//save player position
		data.spawnpointX = spawnPoint.x;
		data.spawnpointY = spawnPoint.y;
		data.spawnpointZ = spawnPoint.z;
		data.firstBarrierInactive = firstBarrierInactive;
		data.barrierFrozen1Inactive = barrierFrozen1Inactive;
		data.barrierforLastSceneOff = barrierforLastSceneOff;
		data.haveIgorAwake = haveIgorAwake;
		data.haveLucaSoul = haveLucaSoul;
		data.firstBossDefeated = firstBossDefeated;
		data.RedDiamondObtained = RedDiamondObtained;
		data.canGetToBalthazar = canGetToBalthazar;
		data.finalBossDefeated = finalBossDefeated;
		data.havePipSoul = havePipSoul;
		data.haveBalthazarPow = haveBalthazarPow;
		data.balthazarDontact = balthazarDontact;
		data.foundCaspar = foundCaspar;

		//save these all 
		try{
			// WriteTo only flushes its writer, so the Close below is what releases the file.
			data.WriteTo(file);
		}finally{
			//close file, even when writing fails
			file.Close();
		}
	}

	public void PlayerDie(){
		StartCoroutine(PlayerDeath());
	}
	
	/// <summary>
	/// The player is hidden and its controls disabled but not destroyed, so its position can still
	/// be read for the death animation. The fader is activated after 2.5 seconds of scaled time.
	/// </summary>
	IEnumerator PlayerDeath(){
		player.SetActive(false);
		player.GetComponent<PlayerController>().enabled = false;
		Instantiate(playerDeathAnim, player.transform.position, Quaternion.identity);
		ChangeMusic(5);
		yield return new WaitForSeconds(2.5f);
		fader.SetActive(true);
	}

	/// <summary>
	/// Does nothing when no save file exists. Otherwise it copies every saved field back, then has
	/// the splash load scene 1; when scene 1 loads, StartLevel takes the restore path as long as
	/// newGame is still false.
	/// </summary>
	public void Load(){
		if(File.Exists(Application.persistentDataPath + "/saveRed.dat")){
			//bring file open system to read file
			FileStream file = File.Open(Application.persistentDataPath + "/saveRed.dat", FileMode.Open);
			//give savedata class all data from file
			SaveData data;
			try{
				data = SaveData.ReadFrom(file);
			}finally{
				//close file, even when reading fails
				file.Close();
			}
		
			//save diamond count to script var
			numOfDiamonds = data.numOfDiamonds;
			//save lvl progression to script var
			progressID = data.progressID;
			//save music track to script Var;
			currentTrack = data.currentTrack;
			//save player position to script var
			spawnPoint = new Vector3(data.spawnpointX, data.spawnpointY, data.spawnpointZ);
			//save barrier status to var
			firstBarrierInactive = data.firstBarrierInactive;
			barrierFrozen1Inactive = data.barrierFrozen1Inactive;
			barrierforLastSceneOff = data.barrierforLastSceneOff;
			haveIgorAwake = data.haveIgorAwake;
			haveLucaSoul = data.haveLucaSoul;
			firstBossDefeated = data.firstBossDefeated;
			RedDiamondObtained = data.RedDiamondObtained;
			canGetToBalthazar = data.canGetToBalthazar;
			finalBossDefeated = data.finalBossDefeated;
			havePipSoul = data.havePipSoul;
			haveBalthazarPow = data.haveBalthazarPow;
			balthazarDontact = data.balthazarDontact;
			foundCaspar = data.foundCaspar;
			sp.sceneToLoad = 1;
			sp.EndMenuScene();
		}
	}

	/// <summary>
	/// Same restore as Load, but goes straight to scene 1 through Application.LoadLevel instead of
	/// the splash, and falls back to the scene named MainMenu when no save exists.
	/// </summary>
	public void LoadAfterDead(){
		if(File.Exists(Application.persistentDataPath + "/saveRed.dat")){
			//bring file open system to read file
			FileStream file = File.Open(Application.persistentDataPath + "/saveRed.dat", FileMode.Open);
			//give savedata class all data from file
			SaveData data;
			try{
				data = SaveData.ReadFrom(file);
			}finally{
				//close file, even when reading fails
				file.Close();
			}
			
			//save diamond count to script var
			numOfDiamonds = data.numOfDiamonds;
			//save lvl progression to script var
			progressID = data.progressID;
			//save music track to script Var;
			currentTrack = data.currentTrack;
			//save player position to script var
			spawnPoint = new Vector3(data.spawnpointX, data.spawnpointY, data.spawnpointZ);
			//save barrier status to var
			firstBarrierInactive = data.firstBarrierInactive;
			barrierFrozen1Inactive = data.barrierFrozen1Inactive;
			barrierforLastSceneOff = data.barrierforLastSceneOff;
			haveIgorAwake = data.haveIgorAwake;
			haveLucaSoul = data.haveLucaSoul;
			firstBossDefeated = data.firstBossDefeated;
			RedDiamondObtained = data.RedDiamondObtained;
			canGetToBalthazar = data.canGetToBalthazar;
			finalBossDefeated = data.finalBossDefeated;
			havePipSoul = data.havePipSoul;
			haveBalthazarPow = data.haveBalthazarPow;
			balthazarDontact = data.balthazarDontact;
			foundCaspar = data.foundCaspar;
			
			Application.LoadLevel(1);
		}else{
			//if there is no save go rear to main menu
			Application.LoadLevel("MainMenu");
		}
	}

	/// <summary>
	/// Only when looping is off and track 8 has stopped does it turn looping on and start track 9,
	/// which then repeats.
	/// </summary>
	void Update(){
		//if the clip has finished start looping
		if(!audioS.loop && currentTrack == 8 && audioS.isPlaying == false){
			audioS.loop = true;
			ChangeMusic(9);
		}
	}
}

/// <summary>
/// Plain field holder for one save; its byte layout is fixed by WriteTo and ReadFrom.
/// </summary>
[System.Serializable]
class SaveData{

	public int numOfDiamonds;
	public int progressID;
	public int currentTrack;
	
	public float spawnpointX;
	public float spawnpointY;
	public float spawnpointZ;

	public bool firstBarrierInactive;
	public bool barrierFrozen1Inactive;
	public bool barrierforLastSceneOff;
	public bool haveIgorAwake;
	public bool haveLucaSoul;
	public bool firstBossDefeated;
	public bool RedDiamondObtained;
	public bool canGetToBalthazar;
	public bool finalBossDefeated;
	public bool havePipSoul;
	public bool haveBalthazarPow;
	public bool balthazarDontact;
	public bool foundCaspar;

	//write all fields to the stream in a fixed order
	public void WriteTo(Stream stream){
		// BinaryWriter stores each int and float in 4 bytes and each bool in 1, so one save is 3x4
		// + 3x4 + 13x1 = 37 bytes. The writer is not disposed, which leaves the stream open for
		// the caller to close.
		BinaryWriter writer = new BinaryWriter(stream);
		writer.Write(numOfDiamonds);
		writer.Write(progressID);
		writer.Write(currentTrack);
		writer.Write(spawnpointX);
		writer.Write(spawnpointY);
		writer.Write(spawnpointZ);
		writer.Write(firstBarrierInactive);
		writer.Write(barrierFrozen1Inactive);
		writer.Write(barrierforLastSceneOff);
		writer.Write(haveIgorAwake);
		writer.Write(haveLucaSoul);
		writer.Write(firstBossDefeated);
		writer.Write(RedDiamondObtained);
		writer.Write(canGetToBalthazar);
		writer.Write(finalBossDefeated);
		writer.Write(havePipSoul);
		writer.Write(haveBalthazarPow);
		writer.Write(balthazarDontact);
		writer.Write(foundCaspar);
		writer.Flush();
	}

	//read all fields from the stream in the same order they were written
	public static SaveData ReadFrom(Stream stream){
		// Adding, removing or reordering a field needs the same change in WriteTo; a file shorter
		// than 37 bytes makes the reader throw EndOfStreamException.
		BinaryReader reader = new BinaryReader(stream);
		SaveData data = new SaveData();
		data.numOfDiamonds = reader.ReadInt32();
		data.progressID = reader.ReadInt32();
		data.currentTrack = reader.ReadInt32();
		data.spawnpointX = reader.ReadSingle();
		data.spawnpointY = reader.ReadSingle();
		data.spawnpointZ = reader.ReadSingle();
		data.firstBarrierInactive = reader.ReadBoolean();
		data.barrierFrozen1Inactive = reader.ReadBoolean();
		data.barrierforLastSceneOff = reader.ReadBoolean();
		data.haveIgorAwake = reader.ReadBoolean();
		data.haveLucaSoul = reader.ReadBoolean();
		data.firstBossDefeated = reader.ReadBoolean();
		data.RedDiamondObtained = reader.ReadBoolean();
		data.canGetToBalthazar = reader.ReadBoolean();
		data.finalBossDefeated = reader.ReadBoolean();
		data.havePipSoul = reader.ReadBoolean();
		data.haveBalthazarPow = reader.ReadBoolean();
		data.balthazarDontact = reader.ReadBoolean();
		data.foundCaspar = reader.ReadBoolean();
		return data;
	}
}
