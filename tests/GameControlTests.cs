/*
 * Drives scene 0 through GameTest's helpers and checks what the GameControl singleton exposes:
 * camera x, the playing clip, the lives and diamonds texts, and which objects are active.
 * GameTest's helpers advance the world sixty frames per simulated second and press keys. Menu
 * loads the scene and waits until the arrow takes input. Save writes the save file into the test's
 * own folder, and Play combines the two to continue into play. Npc builds a character by
 * reflection, and Talk steps a conversation one Attack at a time, so scenarios are timing traces
 * of the scene. Each test starts from a reset world because xUnit builds a new instance per test.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Scenes;

/// <summary>GameControl's one-scene game (scene 0): its menu, play, talks and ending.</summary>
public class GameControlTests : GameTest
{
    /// <summary>
    /// Every property here reads the live singleton, so a value is fetched when it is asserted
    /// rather than when the test starts.
    /// </summary>
    static GameControl V => GameControl.variables;
    static MainMenuBehaviour Arrow => V.arrowMenu.GetComponent<MainMenuBehaviour>();
    static float CamX => V.mainCamraeObj.transform.position.x;
    /// <summary>
    /// An empty string stands for silence, so one tuple can compare music against no music, as
    /// after the last life is spent.
    /// </summary>
    static string Music => V.backgroundMusic.isPlaying ? V.backgroundMusic.clip.name : "";
    /// <summary>
    /// Joins both HUD texts so one string check covers them, for example "Extra Lifes: 2, Diamonds:
    /// 0".
    /// </summary>
    static string Texts => V.lifes.text + ", " + V.diamonds.text;
    static (bool, bool) Ui => (V.lifes.isActiveAndEnabled, V.diamonds.isActiveAndEnabled);
    /// <summary>
    /// Uses activeInHierarchy, so an object under an inactive parent counts as off even if its own
    /// flag is set.
    /// </summary>
    static bool On(string name) => Find(name).activeInHierarchy;
    /// <summary>
    /// Returns the index of the first page whose own flag is on, or -1 when none is; with fourteen
    /// pages and only page 5 on, the result is 5.
    /// </summary>
    static int Page(GameObject[] text) => Array.FindIndex(text, p => p.activeSelf);

    /// <summary>Scene 0 until the arrow menu takes input.</summary>
    static void Menu() { Host.Load(0); Run(11.1f); }
    /// <summary>
    /// Each DownArrow moves the arrow one entry before Attack picks it; from the top, 1 reaches
    /// Continue, 2 Settings and 3 Controls in these tests.
    /// </summary>
    static void Choose(int downs) { for (int i = 0; i < downs; i++) Press("DownArrow"); Press("Attack"); }
    /// <summary>
    /// The tests only need the file to exist in the per-test folder that the base class points
    /// PERSISTENT_DATA_PATH at; without it, Continue buzzes.
    /// </summary>
    void Save() => File.WriteAllText(Path.Combine(saveFolder, "saveRed.dat"), "");
    /// <summary>Continue from a save: the goblin in play at spawn 0.</summary>
    void Play() { Menu(); Save(); Choose(1); Run(8); }
    /// <summary>
    /// Teleports the goblin and runs six frames, so trigger enter and exit callbacks have run
    /// before the next assertion.
    /// </summary>
    static void Enter(float x) { V.goblin.transform.position = new Vector3(x, 0.05f, 0); Run(0.1f); }

    /// <summary>A character as the inspector wires it: a 2x2 trigger, its parts off under it, its pages.</summary>
    static T Npc<T>(float x, int pages = 0) where T : MonoBehaviour
    {
        // The Animator is created with the object, so every Animator field below receives this
        // same component.
        var go = Obj(typeof(T).Name, x, 0.5f, null, typeof(Animator));
        Box(go, 2, 2, true);
        var npc = go.AddComponent<T>();
        // GetFields without flags returns only public fields, so only public wiring is filled:
        // GameObjects become inactive children named after the field, and a GameObject array gets
        // Page0 to Page(pages-1).
        foreach (var f in typeof(T).GetFields())
            if (f.FieldType == typeof(GameObject)) f.SetValue(npc, Off(Obj(f.Name, 0, 1, go.transform)));
            else if (f.FieldType == typeof(Animator)) f.SetValue(npc, go.GetComponent<Animator>());
            else if (f.FieldType == typeof(AudioSource)) f.SetValue(npc, Sound(go, f.Name));
            else if (f.FieldType == typeof(GameObject[]))
                f.SetValue(npc, Enumerable.Range(0, pages).Select(i => Off(Obj("Page" + i, 0, 1, go.transform))).ToArray());
        return npc;
    }

    /// <summary>Presses Attack once a second; after each, the page on screen (-1: none) and the talk's state.</summary>
    static void Talk(GameObject[] text, Func<int> state, params int[] pageThenState)
    {
        // Reads the params two at a time, so the list must have an even length; with (0,1,1,2) the
        // first press must show page 0 and state 1, and the second page 1 and state 2.
        for (int i = 0; i < pageThenState.Length; i += 2)
        {
            Press("Attack", 1);
            Assert.Equal((pageThenState[i], pageThenState[i + 1]), (Page(text), state()));
        }
    }

    [Fact]
    public void LoadingScreenFadesIntoTheArrowMenu()
    {
        // At 5.9 s the loading view is still up with no music, but FXstate has already been stored
        // as 0 with the effects on.
        Host.Load(0);
        Run(5.9f);
        Assert.True(On("LoadingView") && V.enviromentalFX.activeSelf && PlayerPrefs.HasKey("FXstate"));
        Assert.Equal((0, ""), (PlayerPrefs.GetInt("FXstate"), Music));
        Run(1);
        Assert.False(On("LoadingView"));
        Assert.Equal(("Track10", 0f), (Music, CamX));
        Assert.True(V.fader.enabled && V.fader.color.a > 0.5f);
        // At 9.2 s the camera has reached x 20, and by 10.7 s the fader is off.
        Run(2.3f);
        Assert.Equal(20, CamX);
        Run(1.5f);
        Assert.False(V.fader.enabled);
        // The first DownArrow comes before the arrow takes input and finds the menu inactive; 0.3
        // s later, at 11.1 s, the wait Menu uses, a second press lands on Continue.
        Press("DownArrow");
        Assert.False(V.arrowMenu.activeSelf);
        Run(0.3f);
        Press("DownArrow");
        Assert.Equal(Find("Continue").transform.position, V.arrowMenu.transform.position);
    }

    [Fact]
    public void ArrowWrapsAndNewGamePlaysTheIntroIntoTheFirstPlay()
    {
        Menu();
        // Progress is dirtied before New Game so the last assertions show the new game resets it,
        // including diamondNumber 5 back to 0 in the texts.
        V.lucaStoryNum = 29; V.FlyJoin = true; V.spawnNumer = 1; V.diamondNumber = 5; V.balthasarEssence = true;
        Press("UpArrow");
        Assert.Equal(Find("Exit").transform.position, V.arrowMenu.transform.position);
        // DownArrow wraps back to the top and Return picks New Game; a later DownArrow leaves
        // moverInt at 0, so the arrow stops moving once a choice is made.
        Press("DownArrow");
        Press("Return");
        Press("DownArrow");
        Assert.Equal(0, Arrow.moverInt);
        Run(4.5f);
        Assert.Equal((60f, "Track11"), (CamX, Music));
        Assert.True(On("StartText1"));
        Run(11);
        Assert.True(On("StartText2") && !On("StartText1"));
        Run(28);
        Assert.Equal(80, CamX);
        GameObject[] pages = V.introEvent.GetComponent<IntroTalk>().text;
        // The first Attack waits 4 s and shows page 0; presses half a second apart step to page 3,
        // and the next one opens both portals and removes the intro pair.
        Press("Attack", 4);
        Assert.Equal(0, Page(pages));
        for (int i = 1; i < 4; i++)
        {
            Press("Attack", 0.5f);
            Assert.Equal(i, Page(pages));
        }
        Press("Attack", 1);
        Assert.True(On("Portal1") && On("Portal2") && !On("IntroBox") && !On("IntroGoblin"));
        // Six seconds later the camera is at 100 with the story shown, and after 17 s more the
        // goblin is at spawn 0, x 120, under Track0.
        Run(6);
        Assert.True(CamX == 100 && On("IntroStory"));
        Run(17);
        Assert.True(V.goblin.activeSelf && !V.introEvent.activeSelf && V.ambience.isPlaying);
        Assert.Equal((120f, "Track0"), (V.goblin.transform.position.x, Music));
        Assert.Equal("Extra Lifes: 2, Diamonds: 0", Texts);
        Assert.Equal((true, true), Ui);
        Assert.Equal((0, false, 0, false), (V.lucaStoryNum, V.FlyJoin, V.spawnNumer, V.balthasarEssence));
    }

    [Fact]
    public void ContinueWithoutASaveBuzzesAndWithOneSpawnsAtTheSavedPoint()
    {
        Menu();
        Choose(1);
        Assert.True(Arrow.errorSound.isPlaying && Arrow.arrowSprite.enabled);
        Save();
        // spawnNumer 1 puts the goblin at x 140 instead of spawn 0's 120, and the saved lives and
        // diamonds appear in the HUD.
        V.spawnNumer = 1; V.currentlifes = 3; V.diamondNumber = 7;
        // 4.7 s after the choice, neither the menu nor the goblin is active; the goblin appears
        // and can move within 3.1 s more.
        Press("Attack", 4.7f);
        Assert.False(V.arrowMenu.activeSelf || V.goblin.activeSelf);
        Run(3.1f);
        Assert.True(V.goblin.activeSelf && V.canMove);
        Assert.Equal(140, V.goblin.transform.position.x);
        Assert.Equal("Extra Lifes: 3, Diamonds: 7", Texts);
        Assert.Equal((true, true), Ui);
    }

    [Fact]
    public void ControlsGoBackToTheMenuAndExitQuits()
    {
        Menu();
        Choose(3);
        Run(1.5f);
        Assert.True(CamX == 40 && V.controlSceneEvent.activeSelf && !V.arrowMenu.activeSelf);
        // Escape from Controls returns the camera from 40 to 20 and gives input back to the arrow
        // menu.
        Press("Escape", 1.6f);
        Assert.True(CamX == 20 && !V.controlSceneEvent.activeSelf && V.arrowMenu.activeSelf && V.menuMove);
        Press("UpArrow");
        Press("Attack");
        // The quit is requested only after a delay: not within the press's 0.1 s, but within the
        // next 0.5 s.
        Assert.False(Host.QuitRequested);
        Run(0.5f);
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void SettingsStoreTheEffectsChoiceWhichHoldsAfterARestart()
    {
        Menu();
        Choose(2);
        Run(0.5f);
        Assert.True(Arrow.secondaryMenu.activeSelf && On("SettingsArrow") && On("MarkerOn"));
        Assert.False(On("MarkerOff") || V.arrowMenu.activeSelf);
        // Choosing the second setting stores FXstate 1 and turns the environmental effects off at
        // once; Jump then closes the settings.
        Press("DownArrow");
        Press("Attack");
        Assert.Equal(1, PlayerPrefs.GetInt("FXstate"));
        Assert.True(On("MarkerOff") && !V.enviromentalFX.activeSelf);
        Press("Jump", 0.6f);
        Assert.True(!Arrow.secondaryMenu.activeSelf && V.arrowMenu.activeSelf && V.menuMove);
        Assert.Empty(Host.Errors);

        // Resetting the host and registering scenes again acts as a restart; PlayerPrefs survive
        // it, so the effects start off.
        Host.Reset(); Register(); Menu();
        Assert.False(V.enviromentalFX.activeSelf);
        Choose(2);
        Run(0.5f);
        Assert.True(On("MarkerOff"));
        // Return both flips FXstate back to 0 and closes the settings, turning the effects on
        // again.
        Press("Return", 0.6f);
        Assert.Equal(0, PlayerPrefs.GetInt("FXstate"));
        Assert.True(V.enviromentalFX.activeSelf && !Arrow.secondaryMenu.activeSelf && V.arrowMenu.activeSelf);
    }

    [Fact]
    public void ExitMenuPausesNoResumesAndYesReturnsToTheMenu()
    {
        Play();
        Press("Escape");
        Assert.True(On("ExitBox") && Time.timeScale == 0 && !V.canMove);
        // The goblin is lifted to y 3 and stays there for 0.5 s, which shows nothing falls while
        // timeScale is 0; RightArrow moves the choice to No.
        V.goblin.transform.position = new Vector3(125, 3, 0);
        Press("RightArrow", 0.5f);
        Assert.True(V.goblin.transform.position.y == 3 && On("ArrowNo"));
        Press("Attack");
        Assert.True(!On("ExitBox") && Time.timeScale == 1 && V.canMove);
        // Escape opens the box on Yes, and a second Escape closes it without leaving.
        Press("Escape");
        Assert.True(On("ArrowYes"));
        Press("Escape");
        Assert.True(!On("ExitBox") && Time.timeScale == 1);
        // Yes hides the HUD and goblin and starts a fade; after 2 s the menu camera and Track10
        // are back, and 1.5 s later the arrow takes input.
        Press("Escape");
        Press("Attack");
        Assert.Equal((false, false), Ui);
        Assert.True(!V.goblin.activeSelf && V.fader.color.a > 0.2f);
        Run(2);
        Assert.Equal((20f, "Track10"), (CamX, Music));
        Assert.False(V.arrowMenu.activeSelf);
        Run(1.5f);
        Assert.True(V.arrowMenu.activeSelf && V.menuMove);
        Choose(1);
        Run(8);
        Assert.Equal((true, true), Ui);
    }

    [Fact]
    public void TwentyDiamondsBuyALifeAndLivesStopAtTen()
    {
        Host.Load(0);
        // Only six frames of scene start, so the loading screen is still up while the counters are
        // driven directly.
        Run(0.1f);
        // Adding 3 to 18 makes 21, which buys one life and leaves 0 diamonds, not 1, and spawns an
        // ExtraLife clone a frame later.
        V.adjDiamondNumbers(18);
        Assert.Equal("Diamonds: 18", V.diamonds.text);
        V.adjDiamondNumbers(3);
        Assert.Equal("Extra Lifes: 1, Diamonds: 0", Texts);
        Run(0.1f);
        Assert.Contains(Host.Objects, g => g.name == "ExtraLife(Clone)");
        // Asking for 20 lives shows 10.
        V.UpdateLifes(20);
        Assert.Equal("Extra Lifes: 10", V.lifes.text);
    }

    [Fact]
    public void EachDeathSpendsALifeAndTheThirdEndsTheGame()
    {
        Play();
        // Two extra lives: each ResetPlayer on the hidden goblin respawns it at x 120 and counts
        // down, 2 to 1, then 1 to 0.
        V.UpdateLifes(2);
        for (int left = 1; left >= 0; left--)
        {
            V.goblin.transform.position = new Vector3(150, 5, 0);
            V.goblin.SetActive(false);
            V.ResetPlayer();
            Assert.True(V.goblin.activeSelf && V.goblin.transform.position.x == 120);
            Assert.Equal("Extra Lifes: " + left, V.lifes.text);
        }
        // With no extra lives left, the reset silences music and hides the HUD; 3.1 s later the
        // camera is at 160 under Track6, and the game-over event appears within 4 s more.
        V.ResetPlayer();
        Assert.Equal(("", (false, false)), (Music, Ui));
        Run(3.1f);
        Assert.Equal((160f, "Track6"), (CamX, Music));
        Assert.False(V.gameOverEvent.activeSelf);
        Run(4);
        Assert.True(V.gameOverEvent.activeSelf);
        Press("Attack", 1.1f);
        Assert.True(V.fadeIn);
        // Scene 1 of this build is the other generation's level: stop as it loads.
        for (int i = 0; i < 200 && Host.Scene == 0; i++) Host.Frame();
        Assert.Equal(1, Host.Scene);
    }

    [Fact]
    public void BalthasarTalksThroughHisStatesAndGivesHisPowerOnLucasChoice()
    {
        Play();
        // Fourteen pages, and the left-side flag is set before the goblin enters.
        var b = Npc<BalthasarTalkBehaviour>(125, 14);
        b.isLeftColl = true;
        Func<int> st = () => V.balthasarStoryNum;
        // Before the goblin enters, Attack shows nothing and leaves the state at 0.
        Talk(b.text, st, -1, 0);
        Enter(125);
        Assert.True(b.signAnim.GetBool("isTouched") && V.canInteract);
        // Pages 0 and 1 raise the state to 2, closing sets 3, page 2 sets 4, and closing again
        // returns to 3.
        Talk(b.text, st, 0, 1, 1, 2, -1, 3, 2, 4, -1, 3);
        // From 7, pages 4 and 5 give 8 and 9, and closing returns to 7 while lucaStoryNum is below
        // 29.
        V.balthasarStoryNum = 7;
        Talk(b.text, st, 4, 8, 5, 9, -1, 7);
        V.lucaStoryNum = 29;
        // With Luca at 29 the talk reaches pages 6 and 7; the next press starts the power
        // particle, and the essence arrives within 6.5 s with page 8 and state 12.
        Talk(b.text, st, 6, 10, 7, 11);
        Press("Attack", 1);
        Assert.True(b.objPowerParticle.activeSelf && !V.balthasarEssence);
        Press("Attack", 6.5f);
        Assert.True(V.balthasarEssence);
        Assert.Equal((8, 12), (Page(b.text), st()));
        // Pages 9 to 13 take states 13 to 17, closing sets 18, and page 2 shows again at 19;
        // EndingStory is set only when that talk closes back at 18.
        Talk(b.text, st, 9, 13, 10, 14, 11, 15, 12, 16, 13, 17, -1, 18, 2, 19);
        Assert.False(V.EndingStory);
        Talk(b.text, st, -1, 18);
        Assert.True(V.EndingStory);
    }

    [Fact]
    public void FlyTalksThreePagesThenJoins()
    {
        Play();
        var f = Npc<FlyTalkBahviour>(125, 3);
        Enter(125);
        // Three pages raise flyTalk to 3 and hold the goblin still.
        Talk(f.text, () => f.flyTalk, 0, 1, 1, 2, 2, 3);
        Assert.False(V.canMove);
        // The fourth press closes the box and starts a fade; a second later Track5 plays, the fly
        // has joined, and the story counters are set.
        Press("Attack", 0.3f);
        Assert.True(!f.textBoxObject.activeSelf && V.fader.color.a > 0);
        Run(1);
        Assert.True(Music == "Track5" && V.FlyJoin && f.flyMov.activeSelf && f.flyToDest == null);
        Assert.Equal((23, 23, 7, false, true), (V.igorStoryNum, V.lucaStoryNum, V.balthasarStoryNum, V.canInteract, V.canMove));
        // A further Attack shows no page and moves flyTalk to 4.
        Talk(f.text, () => f.flyTalk, -1, 4);
    }

    [Fact]
    public void LucaSignsTheBossWallGoesAtFourteenAndPikesToggle()
    {
        Play();
        var l = Npc<LucaTalkBehaviour>(125);
        var p = Npc<PikesBehaviour>(135);
        p.barrier.SetActive(true);
        var wall = Obj("BossWall", 130, 0, null, typeof(ColliderBoss));
        Enter(125);
        Assert.True(l.signAnim.GetBool("isTouched") && V.canInteract);
        // At x 125 the goblin is only in Luca's 2-wide trigger, so Attack leaves the pikes'
        // barrier on.
        Press("Attack");
        Assert.True(p.barrier.activeSelf);
        Enter(145);
        Assert.False(l.signAnim.GetBool("isTouched") || V.canInteract);
        Enter(135);
        // Inside the pikes' trigger each Attack toggles the barrier and flips x scale between -1
        // and 1.
        Press("Attack");
        Assert.True(!p.barrier.activeSelf && p.transform.localScale.x == -1);
        Press("Attack");
        Assert.True(p.barrier.activeSelf && p.transform.localScale.x == 1);
        // Unity's overloaded == treats a destroyed object as null, so the wall survives at 13 and
        // is gone once lucaStoryNum reaches 14.
        V.lucaStoryNum = 13;
        Run(0.1f);
        Assert.True(wall != null);
        V.lucaStoryNum = 14;
        Run(0.1f);
        Assert.True(wall == null);
    }

    [Fact]
    public void MelchiorFreezesTheGoblinAndHisLastPageLeadsToTheEnding()
    {
        Play();
        var m = Npc<MelchiorFinal>(125, 3);
        // Melchior's player, camera and ending target are assigned by hand here.
        m.player = V.goblin;
        m.gameCamare = V.mainCamraeObj;
        m.endingScene = Find("IgorEnd").transform;
        // Entering at speed 2 shows the freeze: x velocity drops to 0, movement is off and the
        // music stops.
        V.goblin.GetComponent<Rigidbody2D>().velocity = new Vector2(2, 0);
        Enter(125);
        Assert.True(V.goblin.GetComponent<Rigidbody2D>().velocity.x == 0 && !V.canMove && Music == "");
        Press("Attack", 1);
        Assert.Equal(0, Page(m.text));
        Press("Attack", 0.5f);
        Assert.Equal(1, Page(m.text));
        // Two seconds after the third press, page 2 shows and the goblin is hidden where the
        // portal opened.
        Press("Attack", 2);
        Assert.True(Page(m.text) == 2 && m.portal.activeSelf && !V.goblin.activeSelf);
        Assert.Equal(V.goblin.transform.position, m.portal.transform.position);
        // 4.5 s later the camera is at 200 with the HUD off; the endings then follow 13 s apart,
        // ending in the credits.
        Run(4.5f);
        Assert.True(CamX == 200 && !m.portal.activeSelf && !V.lifes.isActiveAndEnabled);
        Run(5);
        Assert.True(On("IgorEnd"));
        Run(13);
        Assert.True(On("LucaEnd") && !On("IgorEnd"));
        Run(13);
        Assert.True(On("BalthasarEnd") && !On("LucaEnd"));
        Run(13);
        Assert.True(On("CreditsText") && !On("BalthasarEnd"));
    }

    [Fact]
    public void EndingMusicPlaysTrackEightAfterTheCurrentTrackThenLoopsNine()
    {
        Host.Load(0);
        // Track10 plays by 6.1 s; with endingMusic set it keeps playing unlooped for 119.8 s,
        // Track8 follows within 0.3 s, and Track9 loops 30 s later.
        Run(6.1f);
        V.endingMusic = true;
        Run(119.8f);
        Assert.True(Music == "Track10" && !V.backgroundMusic.loop);
        Run(0.3f);
        Assert.Equal("Track8", Music);
        Run(30);
        Assert.True(Music == "Track9" && V.backgroundMusic.loop);
    }

    [Fact]
    public void SmallPartsLeaveFullScreenFlashTheTextAndSizeTheOverlay()
    {
        Screen.fullScreen = true;
        // The components sit on a bare object; NewTextFlash gets its CanvasGroup before any frame
        // runs.
        var go = new GameObject("Overlay", typeof(GUITexture), typeof(CanvasGroup), typeof(ScreenFader), typeof(NoFullScreen), typeof(NewTextFlash));
        var cv = go.GetComponent<NewTextFlash>().cv = go.GetComponent<CanvasGroup>();
        // Samples alpha after each of 300 frames, five seconds.
        float[] a = Enumerable.Range(0, 300).Select(_ => { Host.Frame(); return cv.alpha; }).ToArray();
        Rect inset = go.GetComponent<GUITexture>().pixelInset;
        // One pass leaves full screen and sizes the overlay inset to 1280 by 720.
        Assert.Equal((false, 1280f, 720f), (Screen.fullScreen, inset.width, inset.height));
        // After 30 frames, half a second, alpha is 0.5 to two decimals, and it is exactly 0 in
        // only two samples and exactly 1 in only two.
        Assert.Equal(0.5f, a[29], 2);
        Assert.Equal((2, 2), (a.Count(x => x == 0), a.Count(x => x == 1)));
    }
}
