/*
 * Builds the boss rooms and the ending out of hand-made objects and the game's own scripts, then
 * drives them frame by frame and asserts what the player would see. The helpers FirstBoss,
 * FinalBoss and LastTalk wire each room: prefabs for spawned enemies and shots, trigger boxes,
 * points and effects. Walk, Read and Fight feed the host axis values and button presses and run
 * frames until a condition holds. S packs the progress id, the playing clip and the window text
 * into one string, so each step of a story is checked with one equality.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Scenes;

/// <summary>The nightmare prefab's part (its script is not among the scripts): a swing flings it,
/// Die removes it, it is spent on the boss it hits.</summary>
class Nightmare : MonoBehaviour
{
	/// <summary>
	/// A swing sends the enemy off at 15 units per second, to the right when right is true; Fight
	/// counts on this to throw clones into the boss.
	/// </summary>
	void GotHit(bool right) => GetComponent<Rigidbody2D>().velocity = new Vector2(right ? 15 : -15, 0);
	void Die() => Destroy(gameObject);
	/// <summary>
	/// The enemy is spent on the first object tagged Boss that it touches, so each thrown enemy can
	/// land at most one hit.
	/// </summary>
	void OnCollisionEnter2D(Collision2D c) { if (c.gameObject.tag == "Boss") Destroy(gameObject); }
}

/// <summary>The rooms lie left of the level's spawn: the event at x -6, the barrier at -2.5, the
/// boss on the ground at -12, its enemies' point at -6.5.</summary>
public class BossTests : GameTest
{
	static GameObject Win => Find("Window");
	static GeneralWindowControl WC => Win.GetComponent<GeneralWindowControl>();
	static UIController UI => Find("Canvas").GetComponent<UIController>();
	/// <summary>
	/// Empty while nothing plays, so a step such as "12||" asserts silence.
	/// </summary>
	static string Music => GC.audioS.isPlaying ? GC.audioS.clip.name : "";
	/// <summary>Progress, music and the open window's text.</summary>
	static string S => $"{GC.progressID}|{Music}|{(Win.activeSelf ? WC.textToShow.text : "")}";
	/// <summary>
	/// Counts spawned copies only, by the "(Clone)" suffix that Instantiate appends to their names.
	/// </summary>
	static int Count(string name) => Host.Objects.Count(g => g.name == name + "(Clone)");

	static GameObject Enemy(float x, bool prefab = true)
	{
		var go = Obj("Nightmare", x, 0.01f, null, typeof(Rigidbody2D), typeof(Nightmare));
		go.tag = "Enemy";
		Box(go, 0.8f, 0.8f, false, 0.4f);
		// With prefab true, the object becomes a Host prefab used as the template for spawns; with
		// false it stays a live enemy in the room.
		return prefab ? Host.Prefab(go) : go;
	}

	static GameObject Shot<T>(bool left, bool first = false) where T : MonoBehaviour
	{
		var go = new GameObject("BossShot", typeof(Rigidbody2D), typeof(T));
		go.GetComponent<Rigidbody2D>().gravityScale = 0;
		// The fields are set through dynamic, so any T that has fields named leftAttack and
		// explodeAnim works; a T without them fails only when this runs.
		dynamic s = go.GetComponent<T>();
		s.leftAttack = left;
		s.explodeAnim = Effect("ShotBurst");
		go.AddComponent<CircleCollider2D>().radius = 0.2f;
		// The flag marks the shot as one of the first boss's; ShotsVanishOnceTheirBossIsBeaten
		// sorts shots by it.
		go.AddComponent<DestroyBossAttacks>().isfirstBoosAttack = first;
		return Host.Prefab(go);
	}

	static GameObject Fire(GameObject shot, float x, float y) => UnityEngine.Object.Instantiate(shot, new Vector3(x, y, 0), Quaternion.identity);

	static GameObject Trigger(string name, float x, Transform parent = null)
	{
		var go = Obj(name, x, 1, parent);
		Box(go, 1, 4, true);
		return go;
	}

	static GameObject Body(string name, params Type[] parts)
	{
		var go = Obj(name, -12, 1.5f, null, parts);
		go.tag = "Boss";
		Box(go, 2, 3, false);
		return go;
	}

	static BossEventBehaviour FirstBoss(int health)
	{
		var be = Trigger("BossEvent", -6).AddComponent<BossEventBehaviour>();
		be.startText = new[] { "Who?NLINEGrr", "Fight!" };
		be.endTexts = new[] { "Thanks!NLINEGo.", "Bye." };
		be.textBoxObj = Win; be.winControl = WC; be.uiControl = UI;
		be.bossBarrier = Off(Obj("BossBarrier", -2.5f, 1, null));
		be.bossGrowl = Sound(be.gameObject, "Growl");
		be.melchior = Obj("Melchior", -18, 1, null, typeof(Animator), typeof(BossMelchiorBehaviour));
		be.SFX = Effect("Vanish");
		var bh = be.bh = Obj("Boss", 0, 0, null).AddComponent<BossBehaviour>();
		var body = be.bossSprite = Body("BossBody", typeof(Animator), typeof(BossSubProccess));
		body.transform.SetParent(bh.transform);
		body.GetComponent<BossSubProccess>().bs = bh;
		body.GetComponent<BossSubProccess>().hit = Effect("BossHit");
		bh.bossAnim = body.GetComponent<Animator>();
		// The points the body is expected to visit, in order: -12, -10, -14, then back to -12, as
		// asserted after the first fight.
		bh.spawnAttack = new[] { -12f, -10, -14 }.Select(x => Obj("Point", x, 1.5f, null).transform).ToArray();
		bh.AttackSpawnPoint = Obj("AttackSpawn", -1.5f, 1.5f, body.transform).transform;
		bh.enemySpawnPoint = Obj("EnemySpawn", -6.5f, 0.01f, null).transform;
		bh.bossattack = Shot<BossAttack2>(true, true);
		bh.enemyNigh = Enemy(0);
		bh.teleportAnim = bh.boosDeath = Effect("Teleport");
		bh.health = health;
		bh.goldChest = Off(Obj("GoldChest", -16, 0.5f, null));
		Obj("ChestControl", 0, 0, null).AddComponent<ChestBossControl>().goldChest = bh.goldChest;
		return be;
	}

	/// <summary>Also the knight (its last talk a trigger beside it), the fly, Melchior's trigger at
	/// x 2 and a rock with DestroyForLastState; the enemies' other points are at -17 and -18.</summary>
	static FinalBossEventBehaviour FinalBoss(int health)
	{
		var fe = Trigger("FinalBossEvent", -6).AddComponent<FinalBossEventBehaviour>();
		fe.texts1 = new[] { "You!NLINEDie!", "Enough." };
		fe.textBoxObj = Win; fe.wc = WC; fe.uiControl = UI;
		fe.bossBarrier = Off(Obj("BossBarrier", -2.5f, 1, null));
		var fb = Body("FinalBoss", typeof(Animator), typeof(FinalBossBehaviour)).GetComponent<FinalBossBehaviour>();
		fe.anim = fb.bossAnim = fb.GetComponent<Animator>();
		fb.boosAudio = Sound(fb.gameObject, "Roar");
		fb.boosDeath = fb.deathanim = Effect("Poof");
		fb.bossattack = Shot<BossAttackBehaviour>(true);
		fb.enemyNigh = Enemy(0);
		fb.spawnAttack = Obj("AttackSpawn", -2.5f, 1.5f, fb.transform).transform;
		fb.enemySpawnPoint = Obj("EnemySpawn", -6.5f, 0.01f, null).transform;
		fb.enemySpawnPoint2 = Obj("EnemySpawn", -17, 0.01f, null).transform;
		fb.enemySpawnPoint3 = Obj("EnemySpawn", -18, 0.01f, null).transform;
		fb.health = health;
		var knight = fe.knight = Off(Obj("Knight", -10, 0.5f, null, typeof(Rigidbody2D), typeof(Animator)));
		Box(knight, 0.8f, 1.6f, false, 0.3f);
		var kt = knight.AddComponent<KnightTalkEndingBehaviour>();
		kt.textBoxObject = Win; kt.wc = WC; kt.uicontrol = UI;
		kt.knightAnim = knight.GetComponent<Animator>();
		kt.deadAnim = Effect("KnightFades");
		kt.text1 = new[] { "Goblin!NLINEWell done." };
		kt.text2 = new[] { "My time is over.", "I go with you." };
		Trigger("ArtuoLastTalk", 1.5f, knight.transform).AddComponent<ArtuoLastTalk>().kn = kt;
		var ft = (kt.knightNight = Off(Obj("FlyTalk", -10, 1, null))).AddComponent<Flytalk>();
		ft.textBoxObject = Win; ft.wc = WC; ft.uicontrol = UI;
		ft.text1 = new[] { "Bzz!NLINEHome." };
		ft.barrier = fe.bossBarrier;
		ft.flymov = Off(Obj("Fly", -10, 1, null, typeof(FlyFollowBeha)));
		var mel = Off(Obj("FinalMelchior", 4, 1, null, typeof(Animator), typeof(FinalMelchiorBehaviour)));
		mel.GetComponent<FinalMelchiorBehaviour>().anim = mel.GetComponent<Animator>();
		Trigger("MelchiorAppears", 2).AddComponent<FinalMelchiorApear>().melchior = mel;
		Obj("Rock", -3.5f, 1, null, typeof(DestroyForLastState));
		return fe;
	}

	/// <summary>The hero walks into the last talk, the story as these ids and Balthazar's power leave it.</summary>
	static void LastTalk(params int[] ids)
	{
		NewLevel();
		// The ids are applied in the given order before the room is built.
		foreach (int id in ids) GC.UpdateProgress(id);
		GC.haveBalthazarPow = true;
		var ft = Trigger("FinalTalk", -6).AddComponent<FinalTalkBehaviour>();
		ft.textBoxObject = Win; ft.wc = WC; ft.uicontrol = UI;
		ft.text1 = new[] { "Some sleep on..." };
		ft.text2 = new[] { "All awake!NLINEGo home.", "Bye." };
		ft.teleport = Effect("Teleport");
		// This lets the new objects wake and start before the hero moves; Walk(-8) then carries
		// the hero over the trigger at -6.
		Run(0.1f);
		Walk(-8);
	}

	/// <summary>Walks the hero toward x till it is there, dead, or stopped by a window.</summary>
	static void Walk(float x)
	{
		// d is the sign of the way to go. The loop ends once the sign of the remaining gap
		// changes, which means the hero reached or passed x, or when the hero is inactive, the
		// controller is disabled (a window is open), or 900 frames (15 seconds) have run. For
		// example, from 0 toward -8, d is -1 and the walk stops on the first frame at or left of
		// -8.
		float d = Math.Sign(x - Hero.transform.position.x);
		Host.SetAxis("Horizontal", d);
		for (int i = 0; i < 900 && Math.Sign(x - Hero.transform.position.x) == d && Hero.activeSelf && Hero.GetComponent<PlayerController>().enabled; i++) Run(1 / 60f);
		Host.SetAxis("Horizontal", 0);
		// The axis is released before settling, so the next step starts with the hero standing
		// still.
		Run(0.1f);
	}

	/// <summary>
	/// One Submit press per page, each followed by 0.3 seconds.
	/// </summary>
	static void Read(int pages) { for (int i = 0; i < pages; i++) Press("Submit", 0.3f); }

	/// <summary>Swings at each enemy near the hero till done; gives when each clone showed.</summary>
	static Dictionary<GameObject, float> Fight(Func<bool> done, Action eachFrame = null)
	{
		var seen = new Dictionary<GameObject, float>();
		// Capped at 2400 frames, 40 seconds at 1/60 each.
		for (int i = 0; i < 2400 && !done(); i++)
		{
			var pc = Hero.GetComponent<PlayerController>();
			// A swing starts only when the hero can act, no swing is running, and some enemy clone
			// is right of -7.2, which is the hero's side of the room.
			if (pc.enabled && !pc.anim.GetBool("Attacking") && Host.Objects.Any(g => g.name == "Nightmare(Clone)" && g.transform.position.x > -7.2f)) Host.Press("Attack");
			Run(1 / 60f);
			// Each clone is keyed by its object and stamped with the host time of the frame it
			// first appeared on; Seen later filters these stamps by name.
			foreach (var g in Host.Objects.Where(g => g.name.EndsWith("(Clone)") && !seen.ContainsKey(g))) seen[g] = Host.Time;
			eachFrame?.Invoke();
		}
		return seen;
	}

	static float[] Seen(Dictionary<GameObject, float> seen, string name) => seen.Where(p => p.Key.name == name + "(Clone)").Select(p => p.Value).ToArray();

	[Fact]
	public void FirstBossFightEndsWithMelchiorsFarewell()
	{
		NewLevel();
		GC.UpdateProgress(11);
		var be = FirstBoss(3);
		Run(0.1f);
		Walk(-8);
		Assert.Equal("12||Who?\nGrr", S);
		Assert.True(be.bossBarrier.activeSelf && be.bossGrowl.isPlaying);
		Run(0.5f);
		Read(2);
		Walk(-4.2f);
		Walk(-5.2f);
		Assert.Equal("12|Track3|", S);
		var xs = new List<float> { -12 };
		// A new x is recorded each time the body stands somewhere other than the last recorded
		// place, so the list gives the order of its teleports.
		var seen = Fight(() => GC.firstBossDefeated, () => { var b = Find("BossBody"); if (b && b.transform.position.x != xs.Last()) xs.Add(b.transform.position.x); });
		Assert.Equal(new[] { -12f, -10, -14, -12 }, xs);
		Assert.Equal(3, Seen(seen, "BossHit").Length);
		Assert.Equal(3, Seen(seen, "BossShot").Length);
		Assert.Equal("13||", S);
		Assert.True(Find("GoldChest").activeSelf);
		Assert.Null(Find("Boss"));
		Run(0.1f);
		Assert.Null(Find("BossBarrier"));
		Assert.True(be.melchior.GetComponent<Animator>().GetBool("BossDead"));
		// 1.4 seconds after the defeat the window is still empty, and by 1.6 seconds it shows the
		// farewell, which sets when the text is expected.
		Run(1.3f);
		Assert.Equal("13||", S);
		Run(0.2f);
		Assert.Equal("13||Thanks!\nGo.", S);
		Read(2);
		Assert.Null(Find("Melchior"));
		Run(0.5f);
		Assert.Equal("13|Track2|", S);
		Assert.Null(Find("BossEvent"));
	}

	[Fact]
	public void FinalBossFightEndsWithTheKnight()
	{
		NewLevel();
		GC.UpdateProgress(16);
		var fe = FinalBoss(2);
		Run(0.1f);
		Walk(-8);
		Assert.Equal("17||You!\nDie!", S);
		Read(1);
		Assert.False(fe.bossBarrier.activeSelf);
		Read(1);
		Assert.True(fe.bossBarrier.activeSelf);
		Walk(-4.2f);
		Walk(-5.2f);
		Assert.Equal("17|Track3|", S);
		var seen = Fight(() => !Find("FinalBoss"));
		Assert.Equal("18|Track3|", S);
		Assert.Equal(3, Seen(seen, "Poof").Length);
		Assert.Equal(6, Seen(seen, "Nightmare").Length);
		float[] shots = Seen(seen, "BossShot");
		// The shot count is only bounded. The Zip of shots.Skip(1) with shots gives the gap
		// between each pair of neighbouring stamps, and each gap must exceed 0.49 seconds.
		Assert.InRange(shots.Length, 4, 14);
		Assert.All(shots.Skip(1).Zip(shots, (a, b) => a - b), gap => Assert.True(gap > 0.49f));
		Run(0.1f);
		Assert.True(fe.knight.activeSelf);
		// After the boss is beaten, eight seconds must pass with no new enemy spawned.
		int enemies = Count("Nightmare");
		Run(8);
		Assert.Equal(enemies, Count("Nightmare"));
	}

	[Fact]
	public void KnightTurnsIntoTheFlyThatFollowsTheHero()
	{
		NewLevel();
		var fe = FinalBoss(2);
		Run(0.1f);
		// Progress 18 is set directly, skipping the fight, so the knight's part starts on its own.
		GC.UpdateProgress(18);
		Run(1.4f);
		Assert.True(fe.knight.activeSelf);
		Assert.Equal("18|Track2|", S);
		Run(0.2f);
		Assert.Equal("18||Goblin!\nWell done.", S);
		Read(1);
		Walk(-9);
		Assert.Equal("19|Track5|My time is over.", S);
		Read(2);
		Assert.Equal("20|Track5|", S);
		Assert.True(fe.knight.GetComponent<Animator>().GetBool("Die"));
		Assert.NotNull(Find("Rock"));
		Run(1.5f);
		Assert.False(fe.knight.activeSelf);
		Assert.Equal("21|Track7|Bzz!\nHome.", S);
		Assert.Null(Find("BossBarrier") ?? Find("FlyTalk") ?? Find("FinalBossEvent") ?? Find("Rock"));
		Read(1);
		Walk(3);
		Run(3);
		Assert.True((Find("Fly").transform.position - Hero.GetComponent<PlayerController>().flytran.position).magnitude < 0.1f);
		Assert.True(Find("FinalMelchior").GetComponent<Animator>().GetBool("BossDead"));
		Assert.Equal("21|Track7|", S);
	}

	[Fact]
	public void LastTalkWithEveryPowerTeleportsTheHeroToTheEnding()
	{
		LastTalk(10, 16, 23);
		Assert.Equal("23|Track8|All awake!\nGo home.", S);
		Read(1);
		Assert.True(Hero.activeSelf);
		Read(1);
		Assert.False(Hero.activeSelf);
		Assert.Equal(1, Count("Teleport"));
		Run(2);
		Assert.Equal(6, Host.Scene);
		Assert.False(GC.fader.activeSelf);
	}

	[Fact]
	public void EndingPlaysTrack8ThenLoops9AndScrollsTheCredits()
	{
		Host.Load(3);
		GC.ChangeMusic(8);
		Host.Load(6);
		var credits = Find("Credits");
		var sprites = Find<EndingSprites>();
		Run(4.9f);
		// The credits are expected to start at y -16 and rise 0.3 per second: after 4.9 seconds
		// that is -14.53, compared to one decimal place.
		Assert.Equal(-16 + 0.3f * 4.9f, credits.transform.position.y, 1);
		Assert.Equal(Color.clear, sprites.spChar.color);
		Run(25);
		Assert.Equal("Track8", Music);
		Assert.True(sprites.spChar.color.a > 0.99f && sprites.spText1.color.r > 0.99f);
		Run(1);
		Assert.Equal("Track9", Music);
		Assert.True(GC.audioS.loop);
		// The scroll has run 104.9 seconds here; 0.2 seconds later the credits must be hidden and
		// back at -16, with TheEnd showing.
		Run(74);
		Assert.True(credits.activeSelf);
		Run(0.2f);
		Assert.False(credits.activeSelf);
		Assert.Equal(-16, credits.transform.position.y);
		Assert.True(Find("TheEnd").activeSelf);
	}

	[Fact]
	public void LastTalkWithAPowerMissingShowsTheOtherText()
	{
		LastTalk(10, 16);
		Assert.Equal("16|Track8|Some sleep on...", S);
	}

	[Fact]
	public void CancelLeavesTheCreditsForSceneZeroInSilence()
	{
		Host.Load(3);
		GC.ChangeMusic(8);
		Host.Load(6);
		Run(1);
		Press("Cancel", 0.5f);
		Assert.Equal(0, Host.Scene);
		Assert.Equal("", Music);
	}

	[Fact]
	public void ShotsVanishOnceTheirBossIsBeaten()
	{
		NewLevel();
		// All three shots are fired at x -50, away from the room. a is a first-boss BossAttack2, b
		// is a BossAttackBehaviour flagged as first, and c is an unflagged BossAttackBehaviour.
		GameObject a = Fire(Shot<BossAttack2>(true, true), -50, 5), b = Fire(Shot<BossAttackBehaviour>(true, true), -50, 9), c = Fire(Shot<BossAttackBehaviour>(true), -50, 13);
		GC.UpdateProgress(18);
		Run(0.1f);
		// Casting to bool uses UnityEngine.Object's conversion, which is false once the object is
		// destroyed; at progress 18 only b is expected to remain.
		Assert.Equal((false, true, false), ((bool)a, (bool)b, (bool)c));
		GC.UpdateProgress(13);
		GC.UpdateProgress(20);
		c = Fire(Shot<BossAttackBehaviour>(true), -50, 13);
		Run(0.1f);
		Assert.Equal((false, true), ((bool)b, (bool)c));
		GC.UpdateProgress(21);
		Run(0.1f);
		Assert.False(c);
	}

	[Fact]
	public void LaterVisitsFindTheBeatenBossesGone()
	{
		NewLevel();
		GC.UpdateProgress(13);
		GC.UpdateProgress(21);
		// Both bosses are built after their defeats are recorded, so every part tied to either
		// fight is expected to be gone on the first frames.
		FirstBoss(3);
		FinalBoss(2);
		Run(0.1f);
		Assert.True(Find("GoldChest").activeSelf);
		Assert.Null(Find("BossEvent") ?? Find("Boss") ?? Find("Melchior") ?? Find("ChestControl") ?? Find("FinalBossEvent") ?? Find("FinalBoss") ?? Find("Rock"));
	}

	[Fact]
	public void FinalBossKillsTheHeroOnTouchAndTakesHitsOnlyWhileTheHeroIsUp()
	{
		NewLevel();
		FinalBoss(3);
		Run(0.1f);
		Walk(-8);
		Read(2);
		var fb = Find("FinalBoss").GetComponent<FinalBossBehaviour>();
		// Throw places a live enemy at x -8 moving left at 15 units per second under the given
		// tag, then runs half a second so it can reach the boss.
		void Throw(string tag) { var e = Enemy(-8, false); e.tag = tag; e.GetComponent<Rigidbody2D>().velocity = new Vector2(-15, 0); Run(0.5f); }
		Throw("FlyingEnemy");
		// The thrown FlyingEnemy is expected to take the boss from 3 health to 2.
		Assert.Equal(2, fb.health);
		Walk(-11);
		Assert.Equal("17|Track5|", S);
		Assert.False(Hero.activeSelf);
		Throw("Enemy");
		// This enemy is thrown after the hero is gone, and the boss's health must stay at 2.
		Assert.Equal(2, fb.health);
	}

	[Fact]
	public void ShotsFlyAtTheHeroOrDiveAndBurstOnWhatTheyHit()
	{
		NewLevel();
		var enemy = Enemy(-1.5f, false);
		var aimed = Fire(Shot<BossAttack2>(false), -4, 1.5f);
		var dive = Fire(Shot<BossAttack2>(true), -8, 2);
		var slow = Fire(Shot<BossAttackBehaviour>(false), 3, 2);
		Rigidbody2D Rb(GameObject g) => g.GetComponent<Rigidbody2D>();
		Run(0.45f);
		// The aimed shot is still at 0.45 seconds and moving at speed 2 by 0.55 seconds; the slow
		// shot waits longer and moves at 1.5 by 1.05 seconds, when the diving shot is expected at
		// (-1, -0.8).
		Assert.Equal(Vector2.zero, Rb(aimed).velocity);
		Run(0.1f);
		Assert.Equal(2, Rb(aimed).velocity.magnitude, 3);
		Assert.Equal(Vector2.zero, Rb(slow).velocity);
		Run(0.5f);
		Assert.Equal(new Vector2(-1, -0.8f), Rb(dive).velocity);
		Assert.Equal(1.5f, Rb(slow).velocity.magnitude, 3);
		Run(2.5f);
		// After 3.55 seconds the enemy and the two BossAttack2 shots are expected destroyed, while
		// the slow shot remains; the hero is expected inactive and the music Track5.
		Assert.False(enemy || aimed || dive);
		Assert.True(slow);
		Assert.False(Hero.activeSelf);
		Assert.Equal("Track5", Music);
	}
}
