// The host's part of the game: the scenes of the build, built in code and wired as the inspector
// would wire them. Art is left out; every sound is a blank clip with a name and a length.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds each registered scene in code: every builder creates its objects and fills the scripts'
/// fields directly, and the small helpers below keep that wiring short.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Ground objects are put on this layer, and the hero's whatIsGround mask is 1 &lt;&lt; 8, so
    /// its ground check only sees objects placed on it.
    /// </summary>
    public const int GroundLayer = 8;

    /// <summary>
    /// Each index is paired with a name and a builder. These indices are the numbers Program loads
    /// and the numbers the fader's sceneToLoad uses, so renumbering them changes what those values
    /// load.
    /// </summary>
    public static void Register()
    {
        Host.AddScene(0, "GameControl", GameControlScene);
        Host.AddScene(1, "Level", LevelScene);
        Host.AddScene(2, "GameOver", GameOverScene);
        Host.AddScene(3, "MainMenu", MainMenuScene);
        Host.AddScene(4, "Intro", IntroScene);
        Host.AddScene(6, "Ending", EndingScene);
    }

    /// <summary>What the menu scene's own animation does: switch the menu's EventSystem on, with New
    /// Game selected, once the splash has faded in.</summary>
    public static void Tick()
    {
        // Program calls this every frame, after the host frame. It acts only while a MainMenu is
        // active, its EventSystem is still off, and the splash has neither a fade-in nor an ending
        // pending.
        MainMenu menu = Find<MainMenu>();
        if (menu != null && !menu.eventSystem.enabled && !menu.fader.starting && !menu.fader.endingMenu)
        {
            // Enabling the EventSystem makes the check above fail from then on, so the selection
            // below is set once. Child 0 is New Game because MainMenuScene adds that button first.
            menu.eventSystem.enabled = true;
            menu.eventSystem.SetSelectedGameObject(menu.mainMenuWindow.transform.GetChild(0).gameObject);
        }
    }

    /// <summary>
    /// Searches only active objects, in Host.Objects order, and the first match wins; it returns
    /// null when no active object has a T.
    /// </summary>
    public static T Find<T>() where T : Component =>
        Host.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);

    /// <summary>
    /// Unlike Find&lt;T&gt;, this also matches inactive objects, and it returns the first object
    /// with exactly that name.
    /// </summary>
    public static GameObject Find(string name) => Host.Objects.FirstOrDefault(g => g.name == name);

    // ---- building blocks ----

    public static AudioClip Clip(string name, float seconds = 1f) => AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);

    /// <summary>
    /// The position is set after parenting and as a local position, so x and y are relative to the
    /// parent, or world coordinates when parent is null; z is always 0.
    /// </summary>
    public static GameObject Obj(string name, float x, float y, Transform parent, params Type[] types)
    {
        var go = new GameObject(name, types);
        go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// Returns its argument, so an object can be built and deactivated in one expression.
    /// </summary>
    public static GameObject Off(GameObject go) { go.SetActive(false); return go; }

    public static Text Label(string name, string text, float x, float y, Transform parent)
    {
        Text t = Obj(name, x, y, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>
    /// Only a vertical offset is supported. The hero's 0.8 by 1.6 box with offset 0.8 spans y 0 to
    /// 1.6 from its origin, so the body stands on its pivot.
    /// </summary>
    public static BoxCollider2D Box(GameObject go, float w, float h, bool trigger, float offsetY = 0)
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        box.isTrigger = trigger;
        box.offset = new Vector2(0, offsetY);
        return box;
    }

    public static AudioSource Sound(GameObject go, string clip, float seconds = 1f)
    {
        // The clip is only assigned here, not played.
        var s = go.AddComponent<AudioSource>();
        s.clip = Clip(clip, seconds);
        return s;
    }

    /// <summary>An effect prefab that removes itself after a second.</summary>
    public static GameObject Effect(string name)
    {
        var go = new GameObject(name);
        // Each call makes a separate prefab object, and every instance carries AutoDestroy with
        // waitTime 1.
        go.AddComponent<AutoDestroy>().waitTime = 1f;
        return Host.Prefab(go);
    }

    public static Camera MainCamera()
    {
        Camera cam = Obj("Main Camera", 0, 0, null, typeof(Camera)).GetComponent<Camera>();
        // Set after Obj has placed the camera at the origin; z -10 puts it off the z 0 plane that
        // most objects here are built on.
        cam.transform.position = new Vector3(0, 0, -10);
        return cam;
    }

    static Button MakeButton(string label, float y, Transform parent, Action<Button> click)
    {
        // The button has its own Text showing the label, and its object is named after the label,
        // which is the name Describe prints as the selected object.
        Button b = Obj(label, 0, y, parent, typeof(Text), typeof(Button)).GetComponent<Button>();
        b.GetComponent<Text>().text = label;
        // The listener passes the button itself, so handlers that take a Button, such as
        // menu.NewGame, can be wired directly.
        b.onClick.AddListener(() => click(b));
        return b;
    }

    static SplashBehaviour Splash()
    {
        var go = Obj("Splash", 0, 0, null, typeof(GUITexture));
        // Starts fully black, so the scene opens dark. SplashBehaviour begins with starting set
        // and fades the texture toward clear, and Describe reports a dark screen until alpha falls
        // to 0.5.
        go.tag = "Splash";
        go.GetComponent<GUITexture>().color = Color.black;
        return go.AddComponent<SplashBehaviour>();
    }

    /// <summary>A gem: a solid body that pops up and a larger trigger that the hero takes it with.</summary>
    public static GameObject Gem()
    {
        var go = new GameObject("Diamond", typeof(Rigidbody2D));
        go.tag = "Diamond";
        var gem = go.AddComponent<DiamondMovingBehaviour>();
        gem.rgbod = go.GetComponent<Rigidbody2D>();
        gem.diamondCollider = go.AddComponent<PolygonCollider2D>();
        // The solid collider is a triangle 0.3 wide and 0.3 tall resting on the origin. The
        // trigger collider keeps the shape PolygonCollider2D is created with.
        gem.diamondCollider.points = new[] { new Vector2(-0.15f, 0), new Vector2(0.15f, 0), new Vector2(0, 0.3f) };
        gem.deamondTrigger = go.AddComponent<PolygonCollider2D>();
        gem.deamondTrigger.isTrigger = true;
        gem.diamondSFX = Sound(go, "GemBounce");
        gem.diamondTaken = Sound(go, "GemTaken");
        gem.diamondSprite = Obj("Sprite", 0, 0, go.transform, typeof(SpriteRenderer));
        gem.cuteFX = Effect("GemSparkle");
        return Host.Prefab(go);
    }

    /// <summary>The hero as GameController instantiates it: body and feet, the reach of its swing (on
    /// while the "Attacking" animation plays), its spawn points, thunder and message box.</summary>
    public static GameObject PlayerPrefab()
    {
        var go = new GameObject("Player", typeof(Rigidbody2D), typeof(Animator));
        go.tag = "Player";
        Box(go, 0.8f, 1.6f, false, 0.8f);
        var pc = go.AddComponent<PlayerController>();
        pc.playerSpeed = 3f;
        pc.jumpForce = 300f;
        pc.anim = go.GetComponent<Animator>();
        pc.audio1 = Sound(go, "Steps");
        pc.audio2 = Sound(go, "Jump");
        pc.audio3 = Sound(go, "Swing");
        pc.grwol = Clip("Growl");
        pc.groundCheck = Obj("GroundCheck", 0, 0, go.transform).transform;
        pc.groundCheckRadius = 0.1f;
        // Only objects on GroundLayer count as ground for the feet check, a circle of radius 0.1
        // at the GroundCheck point.
        pc.whatIsGround = 1 << GroundLayer;
        pc.cc = Obj("Reach", 0.7f, 0.8f, go.transform, typeof(CircleCollider2D)).GetComponent<CircleCollider2D>();
        pc.cc.radius = 0.6f;
        pc.cc.isTrigger = true;
        // The swing's reach starts off; AnimatorDrives ties its enabled state to the Attacking
        // animation.
        pc.cc.enabled = false;
        Host.AnimatorDrives(pc.anim, "Attacking", pc.cc);
        pc.attackSpawn = Obj("AttackSpawn", 0.8f, 0.8f, go.transform).transform;
        pc.fireSpawn = Obj("FireSpawn", 0.8f, 0.8f, go.transform).transform;
        pc.diamonSpawn = Obj("DiamondSpawn", 0, 2.5f, go.transform).transform;
        pc.flytran = Obj("FlyTarget", -1, 2, go.transform).transform;
        pc.hitAnim = Effect("Hit");
        pc.hitAnimMetal = Effect("HitMetal");
        // Per Fireball's note, leftattack true sends the shot along +x, so fireball2 travels along
        // +x and fireBall does not.
        pc.fireBall = Fireball(false);
        pc.fireball2 = Fireball(true);
        pc.diamond = Gem();
        // The thunder area is an inactive 8 by 4 trigger centred one unit above the hero's origin.
        pc.thunder = Off(Obj("Thunder", 0, 1, go.transform, typeof(Attack3)));
        Box(pc.thunder, 8f, 4f, true);
        // The message box starts inactive. PlayerTextControl below gets the same messageBox and
        // grwol clip as the PlayerController, so both scripts drive one box.
        pc.messageBox = Off(Obj("MessageBox", 0, 2, go.transform, typeof(Animator)));
        Label("Message", "Grrr!", 0, 0, pc.messageBox.transform);
        pc.indText = Obj("IndText", 0, 2, go.transform, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        // Shrinks the text object to a hundredth of its size; it sits two units above the hero's
        // origin.
        pc.indText.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
        var ptc = go.AddComponent<PlayerTextControl>();
        ptc.messageBox = pc.messageBox;
        ptc.grwol = pc.grwol;
        return Host.Prefab(go);
    }

    /// <summary>The fireball; the script's leftattack sends it along +x, so the right-facing prefab has it set.</summary>
    static GameObject Fireball(bool leftattack)
    {
        var go = new GameObject("Fireball", typeof(Rigidbody2D));
        var shot = go.AddComponent<Attack2>();
        shot.rg = go.GetComponent<Rigidbody2D>();
        // Gravity scale 0 keeps the shot from falling.
        shot.rg.gravityScale = 0;
        shot.leftattack = leftattack;
        shot.explodeAnim = Effect("Explosion");
        go.AddComponent<CircleCollider2D>().radius = 0.2f;
        return Host.Prefab(go);
    }

    static GameObject FlyPrefab()
    {
        var go = new GameObject("Fly", typeof(SpriteRenderer), typeof(FlyFollowBeha));
        return Host.Prefab(go);
    }

    /// <summary>The persistent GameController, which the menu and the level scenes hold: the first
    /// one to wake stays, a later one removes itself.</summary>
    static void Persistent()
    {
        // Both the menu builder and the level builder call this, so each of those loads creates
        // another GameController object, each with its own prefabs.
        var gcObj = new GameObject("GameController", typeof(AudioSource));
        var gc = gcObj.AddComponent<GameController>();
        gc.audioS = gcObj.GetComponent<AudioSource>();
        // Ten blank tracks indexed 0 to 9, each 120 seconds long except Track8, which lasts 30.
        gc.audioClip = Enumerable.Range(0, 10).Select(i => Clip("Track" + i, i == 8 ? 30f : 120f)).ToArray();
        gc.playerObj = PlayerPrefab();
        gc.flyMov = FlyPrefab();
        gc.playerDeathAnim = Effect("PlayerDeath");
        gc.fader = Obj("Fader", 0, 0, gcObj.transform, typeof(GUITexture));
        gc.fader.GetComponent<GUITexture>().color = Color.clear;
        gc.fader.GetComponent<GUITexture>().enabled = false;
        var fader = gc.fader.AddComponent<NewFaderBehaviour>();
        fader.fadeSpeed = 2f;
        // The fader starts inactive, clear and disabled; sceneToLoad 2 is the GameOver scene in
        // Register.
        fader.sceneToLoad = 2;
        gc.fader.SetActive(false);
    }

    // ---- scene 3: the main menu ----

    static void MainMenuScene()
    {
        // Tick waits on the splash made here before it switches on the menu's EventSystem.
        Camera cam = MainCamera();
        Persistent();
        SplashBehaviour splash = Splash();
        var canvas = new GameObject("Canvas");
        var menu = Obj("MainMenu", 0, 0, null).AddComponent<MainMenu>();
        menu.main_Camera = cam;
        menu.selectedSound = Clip("Select");
        menu.eventSound = Clip("Choose");
        menu.eventSystem = new GameObject("EventSystem", typeof(EventSystem)).GetComponent<EventSystem>();
        menu.fader = splash;
        menu.mainMenu = Obj("MenuView", 0, 0, null);
        // The controls view sits at x 30, beyond Describe's 9-unit range of the camera at x 0, so
        // it reads as off screen until the camera moves there.
        menu.controls = Obj("ControlsView", 30, 0, null);
        Label("ControlsText", "Move: left/right  Jump: Jump  Attack: Attack  Powers: Special, Special2, Special3  Pause: Cancel  Back: Escape", 0, 0, menu.controls.transform);
        // The window hangs under Canvas, so Describe always counts its button labels as on screen.
        menu.mainMenuWindow = Obj("MenuWindow", 0, 0, canvas.transform);
        Transform w = menu.mainMenuWindow.transform;
        // The buttons are stacked at y 1, 0.5, 0 and -0.5 in this order, which makes New Game
        // child 0; Continue starts out not interactable.
        MakeButton("New Game", 1f, w, menu.NewGame);
        menu.cont = MakeButton("Continue", 0.5f, w, menu.Continue);
        menu.cont.interactable = false;
        menu.controlsButton = MakeButton("Controls", 0f, w, b => menu.Controls()).gameObject;
        MakeButton("Exit", -0.5f, w, menu.Exit);
        // Every child of the window is one of the four buttons made above, so GetComponent<Button>
        // finds one on each. Selecting any of them calls OnSelected.
        for (int i = 0; i < w.childCount; i++) w.GetChild(i).GetComponent<Button>().onSelect.AddListener(menu.OnSelected);
    }

    // ---- scene 4: the intro ----

    static void IntroScene()
    {
        Camera cam = MainCamera();
        SplashBehaviour splash = Splash();
        var canvas = new GameObject("Canvas");
        var intro = Obj("IntroController", 0, 0, null, typeof(AudioSource)).AddComponent<IntroController>();
        intro.audioS = intro.GetComponent<AudioSource>();
        intro.main_camera = cam;
        intro.fader = splash;
        // The intro stage sits at x 40. The goblin, the knight and the two hidden portals are
        // placed around it from 38 to 42, out of range of the camera at x 0.
        intro.scene = Obj("IntroScene", 40, 0, null);
        var story = Obj("IntroText", 0, 0, canvas.transform, typeof(Text), typeof(CanvasGroup));
        intro.introText = story.GetComponent<Text>();
        intro.introTextCanvas = story.GetComponent<CanvasGroup>();
        intro.goblin = Obj("Goblin", 39, 0, null, typeof(SpriteRenderer));
        intro.knight = Obj("Knight", 41, 0, null, typeof(SpriteRenderer));
        intro.portal1 = Off(Obj("Portal1", 38, 0, null, typeof(SpriteRenderer)));
        intro.portal2 = Off(Obj("Portal2", 42, 0, null, typeof(SpriteRenderer)));
        // The dialogue box starts inactive under Canvas and holds the Image, Text and AudioSource
        // that the IntroTextbox below is given.
        intro.textBox = Off(Obj("TextBox", 0, -3, canvas.transform, typeof(Image), typeof(Text), typeof(AudioSource)));
        intro.textBoxText = intro.textBox.GetComponent<Text>();
        // IntroTextbox gets the same controller, splash, camera, characters and portals as the
        // IntroController, so both scripts act on one set of objects.
        var box = intro.textBox.AddComponent<IntroTextbox>();
        box.audio_ = intro.textBox.GetComponent<AudioSource>();
        box.audio_.clip = Clip("Next");
        box.intControl = intro;
        box.fader = splash;
        box.box = intro.textBox.GetComponent<Image>();
        box.textBox = intro.textBoxText;
        box.textboxObj = intro.textBox;
        box.gob = intro.goblin;
        box.knight = intro.knight;
        box.portal1 = intro.portal1;
        box.portal2 = intro.portal2;
        box.main_camera = cam;
        box.scene = Obj("StoryView", 0, 0, null).transform;
    }

    // ---- scene 1: the level ----

    static void LevelScene()
    {
        MainCamera();
        Persistent();
        // Tagged NewGameSpawn; at y 0.5 it sits half a unit above the ground's top surface.
        Obj("NewGameSpawn", 0, 0.5f, null).tag = "NewGameSpawn";
        var ground = Obj("Ground", 0, -0.5f, null);
        ground.tag = "Ground";
        ground.layer = GroundLayer;
        // A solid box 400 wide and 1 high, centred at y -0.5, so its top is at y 0 and it spans x
        // -200 to 200, under the sign, the chest, the save point and the water.
        Box(ground, 400f, 1f, false);

        var canvas = new GameObject("Canvas");
        var ui = canvas.AddComponent<UIController>();
        var events = new GameObject("EventSystem", typeof(EventSystem)).GetComponent<EventSystem>();
        // The gem counter starts inactive, and DiamonInd is given the Text on its own object.
        ui.diamondInd = Off(Obj("GemCounter", 0, 0, canvas.transform, typeof(Text), typeof(DiamonInd)));
        ui.diamondInd.GetComponent<DiamonInd>().diamonds = ui.diamondInd.GetComponent<Text>();

        var win = Off(Obj("Window", 0, 0, canvas.transform, typeof(Text), typeof(Animator)));
        var wc = win.AddComponent<GeneralWindowControl>();
        wc.textToShow = win.GetComponent<Text>();
        wc.anim = win.GetComponent<Animator>();
        wc.uiControl = ui;
        wc.clips = new[] { Clip("WindowNext"), Clip("WindowClose") };
        wc.eventSys = events;
        wc.nextArrow = Obj("NextArrow", 0, -1, win.transform);
        wc.buttonsMenu = Off(Obj("SaveButtons", 0, -1, win.transform));
        Button yes = MakeButton("Yes", 0f, wc.buttonsMenu.transform, b => { });
        // No closes the window through Close(true). Both buttons play the window's selection sound
        // when selected, and Yes is the default selection.
        Button no = MakeButton("No", -0.5f, wc.buttonsMenu.transform, b => wc.Close(true));
        yes.onSelect.AddListener(wc.SoundSelection);
        no.onSelect.AddListener(wc.SoundSelection);
        wc.defaultSelected = yes.gameObject;

        // The pause menu starts inactive under Canvas and is shared with the UI controller as
        // ui.menu; its five status labels start empty.
        var pause = Off(Obj("PauseMenu", 0, 0, canvas.transform));
        var mb = pause.AddComponent<MenuBehaviour>();
        ui.menu = pause;
        mb.uiControl = ui;
        mb.pos = Clip("MenuOpen");
        mb.neg = Clip("MenuClose");
        mb.diamonds = Label("Diamonds", "", 0, 2, pause.transform);
        mb.fireballLocked = Label("Fireball", "", 0, 1.5f, pause.transform);
        mb.doubleJLocked = Label("DoubleJump", "", 0, 1f, pause.transform);
        mb.floatLocked = Label("Float", "", 0, 0.5f, pause.transform);
        mb.thunderLocked = Label("Thunder", "", 0, 0f, pause.transform);
        mb.gobackTogame = MakeButton("Close", -0.5f, pause.transform, b => mb.Close()).gameObject;
        mb.exitTowindows = MakeButton("Exit Game", -1f, pause.transform, b => mb.ExitToWind()).gameObject;

        // The sign at x 5 has a 2 by 2 trigger and gets the same window as the save point, so both
        // show their pages in one text box.
        var signObj = Obj("Sign", 5, 0.5f, null, typeof(Animator));
        Box(signObj, 2f, 2f, true);
        var sign = signObj.AddComponent<SignBehaviuor>();
        sign.anim = signObj.GetComponent<Animator>();
        sign.text = Off(Obj("SignText", 0, 1, signObj.transform));
        sign.appear = Sound(signObj, "SignAppear");
        sign.disappear = Sound(signObj, "SignDisappear");
        sign.uiControl = ui;
        sign.textbox = win;
        sign.signText = new[] { "Welcome to the dream forest.NLINEPress Submit to read on.", "Chests hold gems; the light saves your way." };

        // Along x the level reads: sign at 5, chest at 14, save point at 20 and water at 30.
        Chest(14f, ui);
        SavePoint(20f, ui, win);

        var water = Obj("Water", 30, 0.5f, null);
        // The water is a 3 by 2 trigger with separate effect prefabs for deathanim and enemyDeath.
        Box(water, 3f, 2f, true);
        var wb = water.AddComponent<WaterBehaviour>();
        wb.deathanim = Effect("Splash");
        wb.enemyDeath = Effect("EnemyDeath");
    }

    public static ChestBehaviour Chest(float x, UIController ui)
    {
        var go = Obj("Chest", x, 0.5f, null);
        Box(go, 2f, 2f, true);
        var chest = go.AddComponent<ChestBehaviour>();
        // Caps the chest at 5 gems. The chest starts with the closed sprite active and the open
        // one hidden, and it gets its own Gem prefab.
        chest.maxNumberOfDiamonds = 5;
        chest.signObject = Obj("ChestSign", 0, 1.5f, go.transform, typeof(Animator));
        chest.signAnim = chest.signObject.GetComponent<Animator>();
        chest.chestClosed = Obj("Closed", 0, 0, go.transform, typeof(SpriteRenderer));
        chest.chestOpen = Off(Obj("Open", 0, 0, go.transform, typeof(SpriteRenderer)));
        chest.chestOpenSound = Sound(go, "ChestOpen");
        chest.diamond = Gem();
        return chest;
    }

    public static SpawnParticleBehaviour SavePoint(float x, UIController ui, GameObject window)
    {
        var go = Obj("SavePoint", x, 0.5f, null, typeof(AudioSource));
        go.GetComponent<AudioSource>().clip = Clip("SaveLight", 2f);
        Box(go, 2f, 2f, true);
        var sp = go.AddComponent<SpawnParticleBehaviour>();
        sp.movingSpeed = 1f;
        sp.spawnTransform = go.transform;
        sp.spawnPoint = Obj("SpawnPoint", 0, 0, go.transform);
        sp.spawnAnim = Off(Obj("Platform", 0, 2.5f, go.transform, typeof(SpriteRenderer)));
        sp.spawnLight = Obj("Light", 0, 0, go.transform, typeof(Rigidbody2D));
        // The light sits at local z 2, off the z 0 plane, and its body is kinematic, so forces do
        // not move it.
        sp.spawnLight.transform.localPosition = new Vector3(0, 0, 2);
        sp.spawnLight.GetComponent<Rigidbody2D>().isKinematic = true;
        sp.sign = Obj("SaveSign", 0, 1.5f, go.transform, typeof(Animator));
        sp.signAnim = sp.sign.GetComponent<Animator>();
        sp.audioTouch = Clip("SaveTouch");
        sp.textBox = window;
        sp.uiControl = ui;
        sp.signText = new[] { "Rest here and keep your way?NLINEYes or No", "The light is taking your way...", "Your way is kept." };
        // The zone is a separate top-level object at the same x, with an 8 by 4 trigger around the
        // save point's own 2 by 2; SceneUpdater reaches the save point through its field.
        var zone = Obj("SaveZone", x, 0.5f, null);
        Box(zone, 8f, 4f, true);
        zone.AddComponent<SceneUpdater>().savePoint = go;
        return sp;
    }

    // ---- scene 2: game over, which reloads from the save ----

    static void GameOverScene()
    {
        MainCamera();
        // With a null parent the label is top-level at the origin, within the camera's range.
        Label("GameOverText", "Game Over", 0, 0, null);
        new GameObject("GameOver", typeof(NewGameOver));
    }

    // ---- scene 6: the ending ----

    static void EndingScene()
    {
        MainCamera();
        // The credits start 16 units below the camera, with a kinematic body.
        var credits = Obj("Credits", 0, -16, null, typeof(Rigidbody2D), typeof(Text));
        credits.GetComponent<Rigidbody2D>().isKinematic = true;
        credits.GetComponent<Text>().text = "A goblin and a knight in the dream world - thank you for playing";
        var cb = credits.AddComponent<CreditsBehaviour>();
        cb.lastText = Off(Label("TheEnd", "The End", 0, 0, null).gameObject);
        var sprites = Obj("EndingSprites", 0, 2, null).AddComponent<EndingSprites>();
        sprites.spChar = Obj("Character", 0, 0, sprites.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        sprites.spText1 = Obj("Text1", 0, 1, sprites.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        sprites.spText2 = Obj("Text2", 0, -1, sprites.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        // All three sprites start fully transparent.
        foreach (SpriteRenderer r in new[] { sprites.spChar, sprites.spText1, sprites.spText2 }) r.color = Color.clear;
        sprites.waitTime = 5f;
        sprites.fadeSpeed = 1f;
    }

    // ---- scene 0: GameControl's one-scene game; the camera moves between its views ----

    static void GameControlScene()
    {
        // Builds the whole game in one scene. Each view sits at its own x: loading at 0, menu 20,
        // settings 24, controls 40, intro text 60, intro 80, story 100, play 120 to 140, game over
        // 160 and endings 200. Apart from menu and settings, they lie more than Describe's 9 units
        // apart, so only the view near the camera reads as on screen.
        Camera cam = MainCamera();
        var gcObj = new GameObject("GameControl", typeof(AudioSource));
        var gc = gcObj.AddComponent<GameControl>();
        gc.mainCamraeObj = cam;
        gc.backgroundMusic = gcObj.GetComponent<AudioSource>();
        gc.backgroundMusic.loop = true;
        gc.ambience = Sound(Obj("Ambience", 0, 0, gcObj.transform), "Ambience", 60f);
        gc.ambience.loop = true;
        // Twelve tracks, again 120 seconds each except Track8 at 30; the looping music starts on
        // Track10.
        gc.audioTracks = Enumerable.Range(0, 12).Select(i => Clip("Track" + i, i == 8 ? 30f : 120f)).ToArray();
        gc.backgroundMusic.clip = gc.audioTracks[10];
        gc.fader = Obj("Fader", 0, 0, null, typeof(GUITexture)).GetComponent<GUITexture>();
        gc.fader.color = Color.clear;
        gc.fader.enabled = false;
        gc.enviromentalFX = Obj("EnvironmentFX", 0, 0, null);
        gc.extraLife = Effect("ExtraLife");

        gc.loadingStuff = Obj("LoadingView", 0, 0, null);
        Label("LoadingText", "Loading...", 0, 0, gc.loadingStuff.transform);

        gc.mainMenu = Obj("MenuView", 20, 0, null).transform;
        string[] slots = { "New Game", "Continue", "Settings", "Controls", "Exit" };
        // Five labels at x 19, from y 2 down to -2, one per slot; maxMovenumber 4 is the last
        // index of this array.
        Transform[] positions = slots.Select((s, i) => Label(s, s, 19, 2 - i, null).transform).ToArray();
        gc.arrowMenu = Off(Obj("Arrow", 18, 2, null, typeof(SpriteRenderer)));
        var arrow = gc.arrowMenu.AddComponent<MainMenuBehaviour>();
        arrow.arrowPosition = positions;
        arrow.maxMovenumber = 4;
        arrow.arrowSprite = gc.arrowMenu.GetComponent<SpriteRenderer>();
        arrow.movingSound = Sound(gc.arrowMenu, "ArrowMove");
        arrow.selectionSound = Sound(gc.arrowMenu, "ArrowChoose");
        arrow.errorSound = Sound(gc.arrowMenu, "ArrowError");
        arrow.enviromentFX = gc.enviromentalFX;

        var settings = Off(Obj("Settings", 24, 0, null));
        var sm = settings.AddComponent<SecondaryMenu>();
        // Two positions, so maxMovenumber is 1; the arrow and both markers sit beside them inside
        // the hidden Settings object.
        sm.arrowPosition = new[] { Label("Effects On", "Effects On", 1, 1, settings.transform).transform, Label("Effects Off", "Effects Off", 1, 0, settings.transform).transform };
        sm.maxMovenumber = 1;
        sm.arrowSprite = Off(Obj("SettingsArrow", 0, 1, settings.transform, typeof(SpriteRenderer)));
        sm.littleArrowON = Obj("MarkerOn", 3, 1, settings.transform);
        sm.littleArrowOFF = Obj("MarkerOff", 3, 0, settings.transform);
        sm.movingSound = Sound(settings, "ArrowMove");
        sm.selectionSound = Sound(settings, "ArrowChoose");
        sm.MainArrow = gc.arrowMenu;
        sm.enviromentFX = gc.enviromentalFX;
        // These two lines and sm.MainArrow link the main menu and the settings menu in both
        // directions.
        arrow.secondaryMenu = settings;
        arrow.secondaryArrow = sm.arrowSprite;

        gc.controlScene = Obj("ControlsView", 40, 0, null).transform;
        Label("ControlsText", "Arrows and Attack choose; Jump or Escape go back", 0, 0, gc.controlScene);
        gc.controlSceneEvent = Off(Obj("ControlsEvent", 40, 0, null));
        var cs = gc.controlSceneEvent.AddComponent<ControlsScreen>();
        cs.mainMenu = gc.mainMenu;
        cs.arrowMenu = gc.arrowMenu;
        cs.mainCamerae = cam;

        gc.introTextObj = Obj("IntroTextView", 60, 0, null);
        gc.stratingText1 = Off(Label("StartText1", "Chapter 1: The Knight wants to be a wizard.", 60, 0, null).gameObject);
        gc.stratingText2 = Off(Label("StartText2", "Artuo the White Knight cannot sleep anymore...", 60, 0, null).gameObject);
        gc.introScene = Obj("IntroScene", 80, 0, null);
        gc.introEvent = Off(Obj("IntroEvent", 80, 0, null));
        var talk = gc.introEvent.AddComponent<IntroTalk>();
        talk.textBoxObject = Off(Obj("IntroBox", 0, -3, gc.introEvent.transform, typeof(Animator)));
        talk.textBox = talk.textBoxObject.GetComponent<Animator>();
        // Four dialogue pages, each an inactive label under the inactive box, kept in array order.
        talk.text = new[] { "Artuo: Ready for the dream world?", "Artuo: Don't give me that look!", "Artuo: Stay close to me.", "Artuo: Abraca-Pocuz!" }
            .Select((s, i) => Off(Label("IntroPage" + i, s, 0, 0, talk.textBoxObject.transform).gameObject)).ToArray();
        talk.portaL1 = Off(Obj("Portal1", -2, 0, gc.introEvent.transform));
        talk.portaL2 = Off(Obj("Portal2", 2, 0, gc.introEvent.transform));
        talk.goblin = Obj("IntroGoblin", -1, 0, gc.introEvent.transform);
        talk.knight = Obj("IntroKnight", 1, 0, gc.introEvent.transform);
        talk.appear = Sound(gc.introEvent, "PageAppear");
        talk.disappear = Sound(gc.introEvent, "PageDisappear");
        talk.introText = Obj("IntroStoryView", 100, 0, null).transform;
        talk.introTextText = Off(Label("IntroStory", "Artuo and his familiar ended up in different times and places...", 100, 0, null).gameObject);
        talk.camaraeMain = cam;
        talk.introObj = gc.introEvent;

        var ground = Obj("Ground", 130, -0.5f, null);
        ground.tag = "Ground";
        ground.layer = GroundLayer;
        // 60 wide and centred at x 130, so it spans 100 to 160 under both spawn points at 120 and
        // 140; its top at y 0 is one unit below them.
        Box(ground, 60f, 1f, false);
        gc.spawnPointGoblin = Obj("Spawn", 120, 1, null).transform;
        gc.spawnForLoad = new[] { gc.spawnPointGoblin, Obj("Spawn1", 140, 1, null).transform };
        // The goblin starts inactive at the first spawn point and is tagged Player; its 0.8 by 1.2
        // box with offset 0.6 spans y 0 to 1.2 from its origin.
        gc.goblin = Off(Obj("Goblin", 120, 1, null, typeof(Rigidbody2D)));
        gc.goblin.tag = "Player";
        Box(gc.goblin, 0.8f, 1.2f, false, 0.6f);
        var exit = gc.goblin.AddComponent<ExitMenu>();
        // Lives and gems are shown as GUITexts, which Describe prints whenever their objects are
        // active, whatever the camera's position.
        gc.lifes = Off(Obj("Lifes", 0, 0, null, typeof(GUIText))).GetComponent<GUIText>();
        gc.diamonds = Off(Obj("Diamonds", 0, 0, null, typeof(GUIText))).GetComponent<GUIText>();

        // The exit question starts inactive. ExitMenuActive gets the Yes arrow shown, the No arrow
        // hidden, and the same menu view and arrow references as the controls screen.
        exit.textBox = Off(Obj("ExitBox", 0, 0, null));
        Label("ExitQuestion", "Back to the menu?  Yes  No", 0, 0, exit.textBox.transform);
        exit.appear = Sound(exit.textBox, "BoxAppear");
        exit.dissapear = Sound(exit.textBox, "BoxDisappear");
        var ema = exit.textBox.AddComponent<ExitMenuActive>();
        ema.arrowYes = Obj("ArrowYes", -1, 0, exit.textBox.transform);
        ema.arrowNo = Off(Obj("ArrowNo", 1, 0, exit.textBox.transform));
        ema.player = gc.goblin;
        ema.textBox = exit.textBox;
        ema.moveArrow = Sound(exit.textBox, "ArrowMove");
        ema.exitSound = Sound(exit.textBox, "BoxChoose");
        ema.mainCamarea = cam.gameObject;
        ema.mainMenu = gc.mainMenu;
        ema.arrowMenu = gc.arrowMenu;

        gc.gameOverScreen = Obj("GameOverView", 160, 0, null).transform;
        Label("GameOverText", "Game Over - press a key", 0, 0, gc.gameOverScreen);
        gc.gameOverEvent = Off(Obj("GameOverEvent", 160, 0, null));
        // The game over event shares the camera, the menu view and the menu arrow with the other
        // events.
        var goe = gc.gameOverEvent.AddComponent<GameOverEvent>();
        goe.dissapear = Sound(gc.gameOverEvent, "Disappear");
        goe.maincamarea = cam;
        goe.mainMenu = gc.mainMenu;
        goe.arrow = gc.arrowMenu;

        // The three endings and the credits share x 200 and start hidden.
        gc.igorEnd = Off(Label("IgorEnd", "Igor found his way home.", 200, 0, null).gameObject);
        gc.lucaEnd = Off(Label("LucaEnd", "Luca sleeps without fear.", 200, 0, null).gameObject);
        gc.balthasarEnd = Off(Label("BalthasarEnd", "Balthasar keeps the forest.", 200, 0, null).gameObject);
        gc.creditsText = Off(Label("CreditsText", "Thank you for playing", 200, 0, null).gameObject);
    }
}
