/*
 * Builds a new game's level with GameTest.NewLevel and checks the PlayerController on the hero
 * that GameController spawns: walking and facing, jumps and the gem-paid double jump, the float,
 * melee swings, three powers, diamonds and the fly. Gems reads and writes GameController's diamond
 * count directly, so each test sets the balance it needs. GC.UpdateProgress and the have flags
 * grant abilities before inputs are pressed. Enemy, Target, Crate and Red place simple colliders,
 * so the hero-relative ones must be made after Level places the hero. Foe turns the messages a hit
 * sends into log text for the assertions.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The hero GameController spawns in the level: walking, jumps, powers, melee, gems and the fly.</summary>
public class HeroTests : GameTest
{
    static PlayerController P => Hero.GetComponent<PlayerController>();
    static Rigidbody2D Body => Hero.GetComponent<Rigidbody2D>();
    static float X => Hero.transform.position.x;
    static int Gems { get => GC.numOfDiamonds; set => GC.numOfDiamonds = value; }
    /// <summary>
    /// Counts live objects by exact name; instantiated copies carry the "(Clone)" suffix.
    /// </summary>
    static int Count(string name) => Host.Objects.Count(g => g.name == name);

    /// <summary>Stands in for an enemy's own script: logs the messages the hero's attacks send it.</summary>
    class Foe : MonoBehaviour
    {
        /// <summary>
        /// Messages append in arrival order, so a hit and then a kill reads "hit die ".
        /// </summary>
        public string log = "";
        void GotHit() => log += "hit ";
        void GotHit(bool right) => log += (right ? "hitR " : "hitL ");
        void Die() => log += "die ";
    }

    /// <summary>An "Enemy"-tagged solid square beside the hero, at the height of its swing.</summary>
    static GameObject Enemy(string name, float dx, float y = 1f, bool body = false)
    {
        // dx is taken from the hero's x at the moment of the call.
        var go = Scenes.Obj(name, X + dx, y, null);
        go.tag = "Enemy";
        // A solid 0.5 square rather than a trigger; a Rigidbody2D is added only when the object
        // must be pushed, as a crate is.
        Scenes.Box(go, 0.5f, 0.5f, false);
        if (body) go.AddComponent<Rigidbody2D>();
        return go;
    }

    static Foe Target(string name, float dx, float y = 1f) => Enemy(name, dx, y).AddComponent<Foe>();

    static BoxBehaviour Crate(float dx)
    {
        // A crate is an Enemy with a body plus BoxBehaviour, with its death effect, hit effect and
        // gem filled in.
        var box = Enemy("Box", dx, 1f, true).AddComponent<BoxBehaviour>();
        box.death = Scenes.Effect("BoxDeath");
        box.hit = Scenes.Effect("BoxHit");
        box.diamond = Scenes.Gem();
        return box;
    }

    /// <summary>A new game's level, the hero landed at its spawn.</summary>
    static void Level() { NewLevel(); Run(0.5f); }

    static GameObject Shot => Find("Fireball(Clone)");

    static RedDiamond Red(float x)
    {
        // Placed at an absolute x as a trigger, so the hero picks it up by walking through it.
        var go = Scenes.Obj("RedDiamond", x, 0.5f, null);
        Scenes.Box(go, 0.5f, 0.5f, true);
        var red = go.AddComponent<RedDiamond>();
        red.diamondTaken = Scenes.Sound(go, "RedGem");
        red.diamondSprite = Scenes.Obj("RedSprite", 0, 0, go.transform);
        return red;
    }

    /// <summary>
    /// Presses Jump and by default runs 0.2 s after it.
    /// </summary>
    static void Jump(float then = 0.2f) => Press("Jump", then);

    [Fact]
    public void WalkingMovesAtPlayerSpeedAndTurnsTheHero()
    {
        Level();
        // Full right axis gives 3 units per second and turns on the walking animation and step
        // sound.
        Host.SetAxis("Horizontal", 1);
        Run(0.5f);
        Assert.Equal(3f, Body.velocity.x, 3);
        Assert.True(P.anim.GetBool("Walking"));
        Assert.True(P.audio1.isPlaying);
        // Turning left sets scale x to -1, while the indicator text keeps a positive world scale
        // of 0.01, so it is not mirrored.
        Host.SetAxis("Horizontal", -1);
        Run(0.1f);
        Assert.Equal(-3f, Body.velocity.x, 3);
        Assert.Equal(-1f, Hero.transform.localScale.x);
        Assert.Equal(0.01f, P.indText.transform.lossyScale.x, 4);
        // In the air the walk keeps the jump's speed, with no walking animation or steps.
        Jump(0.1f);
        // The step sound is stopped by hand, so the check shows it does not restart in the air.
        P.audio1.Stop();
        Run(0.1f);
        Assert.True(Body.velocity.y > 3f);
        Assert.Equal(-3f, Body.velocity.x, 3);
        Assert.False(P.anim.GetBool("Walking"));
        Assert.False(P.audio1.isPlaying);
        Host.SetAxis("Horizontal", 0);
        Run(1.5f);
        Assert.False(P.anim.GetBool("Walking"));
        Assert.Equal(0f, Body.velocity.x);
    }

    [Fact]
    public void JumpLiftsTheHeroAndTheDoubleJumpCostsAGemOncePerJump()
    {
        Level();
        // Progress 16 and two gems: each jump first lifts at 5 to 6, and 0.35 s later, in the air,
        // a second press costs a gem, 2 to 1 and then 1 to 0.
        GC.UpdateProgress(16);
        Gems = 2;
        for (int jump = 0; jump < 2; jump++)
        {
            Jump(0.05f);
            Assert.InRange(Body.velocity.y, 5f, 6f);
            Run(0.35f);
            Assert.False(P.isOnGround);
            Jump(0.05f);
            Assert.Equal(1 - jump, Gems);
            Assert.InRange(Body.velocity.y, 5f, 6f);
            float v = Body.velocity.y;
            // A third press in the same jump keeps the gems and lets the fall continue; the hero
            // lands within 2 s.
            Jump(0.05f);
            Assert.Equal(1 - jump, Gems);
            Assert.True(Body.velocity.y < v);
            Run(2);
            Assert.True(P.isOnGround);
        }
    }

    [Fact]
    public void NoJumpInTheAirWithoutLucasSoulOrAGemNorOffTheGroundLayer()
    {
        Level();
        // Three gems but no soul: the air press neither lifts nor spends.
        Gems = 3;
        Jump(0.4f);
        Jump(0.05f);
        Assert.True(Body.velocity.y < 3f);
        Assert.Equal(3, Gems);
        Run(2);
        // The soul with no gems fails the same way.
        GC.haveLucaSoul = true;
        Gems = 0;
        Jump(0.4f);
        Jump(0.05f);
        Assert.True(Body.velocity.y < 3f);
        Assert.Equal(0, Gems);
        Run(2);
        // The ledge is solid but not on the ground layer; the hero jumps and walks onto it,
        // resting at y 1, and cannot jump from it until its layer becomes GroundLayer.
        var ledge = Scenes.Obj("Ledge", X + 1.5f, 0.9f, null);
        Scenes.Box(ledge, 2f, 0.2f, false);
        Jump(0.3f);
        Host.SetAxis("Horizontal", 1);
        Run(0.3f);
        Host.SetAxis("Horizontal", 0);
        Run(1);
        Assert.Equal(1f, Hero.transform.position.y, 2);
        Jump(0.05f);
        Assert.True(Body.velocity.y < 1f);
        ledge.layer = Scenes.GroundLayer;
        Jump(0.05f);
        Assert.True(Body.velocity.y > 5f);
    }

    [Fact]
    public void FloatCostsAGemAndSlowsTheFallUntilReleased()
    {
        Level();
        // Progress 23 and two gems: each hold in the air spends one, sets drag 10 and holds the
        // fall near -1; release restores drag 0 within 0.05 s.
        GC.UpdateProgress(23);
        Gems = 2;
        Jump(0.7f);
        for (int i = 1; i <= 2; i++)
        {
            Host.Hold("Special2");
            Run(0.5f);
            Assert.Equal(2 - i, Gems);
            Assert.Equal(10f, Body.drag);
            Assert.InRange(Body.velocity.y, -1.1f, -0.9f);
            Host.Release("Special2");
            Run(0.05f);
            Assert.Equal(0f, Body.drag);
        }
    }

    [Fact]
    public void NoFloatOnTheGroundOrWithoutPipsSoulOrAGem()
    {
        Level();
        GC.havePipSoul = true;
        Gems = 1;
        // On the ground Special2 does nothing even with the soul and a gem; in the air it fails
        // without the soul, then without a gem.
        Press("Special2");
        Assert.Equal(0f, Body.drag);
        Assert.Equal(1, Gems);
        Jump(0.4f);
        GC.havePipSoul = false;
        Press("Special2");
        Assert.Equal(0f, Body.drag);
        Run(2);
        GC.havePipSoul = true;
        Gems = 0;
        Jump(0.4f);
        Press("Special2");
        Assert.Equal(0f, Body.drag);
    }

    [Fact]
    public void TheSwingHitsABoxAMetalBoxAndANightmareFromTheSideTheHeroFaces()
    {
        Level();
        GC.UpdateProgress(10);
        // The swing marks the box hit within 0.1 s, pushes it right and spawns one Hit effect; the
        // 0.4 s wait lets the swing end before the next.
        BoxBehaviour box = Crate(1.2f);
        Press("Attack", 0.1f);
        Assert.True(box.isHited);
        Assert.True(box.GetComponent<Rigidbody2D>().velocity.x > 0);
        Assert.Equal(1, Count("Hit(Clone)"));
        Run(0.4f);
        Foe right = Target("Nightmare", 1.2f);
        Press("Attack", 0.5f);
        // A 0.05 s left tap turns the hero, so the target placed on the left receives
        // GotHit(false).
        Host.SetAxis("Horizontal", -1);
        Run(0.05f);
        Host.SetAxis("Horizontal", 0);
        Foe left = Target("Nightmare", -1.2f);
        Press("Attack", 0.5f);
        Assert.Equal("hitR ", right.log);
        Assert.Equal("hitL ", left.log);
        // Destroying the left target leaves the new crate as the only object on that side.
        Object.Destroy(left.gameObject);
        BoxBehaviour box2 = Crate(-1.2f);
        Press("Attack", 0.1f);
        Assert.True(box2.GetComponent<Rigidbody2D>().velocity.x < 0);
        Run(0.4f);
        // One swing deactivates a metal box and spawns a HitMetal effect.
        var metal = Enemy("MetalBox", -1.2f, 1f, true).AddComponent<MetalBoxBehaviour>();
        metal.death = Scenes.Effect("MetalDeath");
        metal.diamond = Scenes.Gem();
        Press("Attack", 0.1f);
        Assert.False(metal.gameObject.activeSelf);
        Assert.Equal(1, Count("HitMetal(Clone)"));
    }

    [Fact]
    public void OneSwingHitsOneEnemyAndTheNextSwingHitsAgain()
    {
        Level();
        // Two overlapping targets: each swing adds only one hitR between them, whichever is
        // struck.
        Foe a = Target("Nightmare", 1.2f), b = Target("Nightmare", 1.3f);
        Press("Attack", 0.5f);
        Assert.Equal("hitR ", a.log + b.log);
        Press("Attack", 0.5f);
        Assert.Equal("hitR hitR ", a.log + b.log);
        Object.Destroy(a.gameObject);
        Object.Destroy(b.gameObject);
        // A Slime is not hit, and a Nightmare placed after the swing starts is not hit either,
        // even with 0.2 s more running.
        Foe slime = Target("Slime", 1.2f);
        Press("Attack", 0.1f);
        Foe late = Target("Nightmare", 1.2f);
        Run(0.2f);
        Assert.Equal("", slime.log + late.log);
    }

    [Fact]
    public void FireballCostsThreeGemsAndFliesTheWayTheHeroFaces()
    {
        Level();
        GC.UpdateProgress(10);
        Gems = 6;
        // Six gems: the press takes 3 at once, but the fireball appears only after a further 0.1
        // s, moving at 2.
        Press("Special", 0.1f);
        Assert.Equal(3, Gems);
        Assert.Null(Shot);
        Run(0.1f);
        Assert.Equal(2f, Shot.GetComponent<Rigidbody2D>().velocity.x);
        Host.SetAxis("Horizontal", -1);
        Run(0.05f);
        Host.SetAxis("Horizontal", 0);
        // After a left tap the second shot moves at -2 from left of the hero; 5 s later no
        // fireball remains.
        Press("Special", 0.3f);
        Assert.Equal(0, Gems);
        var shots = Host.Objects.Where(g => g.name == "Fireball(Clone)").ToList();
        Assert.Equal(new[] { 2f, -2f }, shots.Select(g => g.GetComponent<Rigidbody2D>().velocity.x));
        Assert.True(shots[1].transform.position.x < X);
        Run(5);
        Assert.Null(Shot);
    }

    [Fact]
    public void TheFireballKillsAnEnemyAndBurstsOnGroundOrAGem()
    {
        Level();
        GC.UpdateProgress(10);
        // Twelve gems fund four 3-gem shots at targets 2 units ahead.
        Gems = 12;
        string logs = "";
        // The tagged Enemy WoodBox logs "hit die " and the Nightmare "die ", while Ground and
        // Diamond tags log nothing; each shot leaves one Explosion and is gone within 1.2 s.
        foreach (string tag in new[] { "Enemy", "Enemy", "Ground", "Diamond" })
        {
            Foe target = Target(logs == "" ? "WoodBox" : "Nightmare", 2f);
            target.tag = tag;
            Press("Special", 1.2f);
            Assert.Null(Shot);
            Assert.Equal(1, Count("Explosion(Clone)"));
            logs += target.log + "|";
            Object.Destroy(target.gameObject);
        }
        Assert.Equal("hit die |die |||", logs);
    }

    [Fact]
    public void ThunderCostsTenGemsKillsEveryEnemyItMeetsAndEndsAfter30Seconds()
    {
        Level();
        GC.haveBalthazarPow = true;
        Gems = 20;
        // Slime at +3, bat at -8 and an untagged rock at +2, all at y 2.5; 20 gems pay for two
        // 10-gem uses.
        Foe near = Target("Slime", 3f, 2.5f), far = Target("Bat", -8f, 2.5f), rock = Target("Rock", 2f, 2.5f);
        rock.tag = "Untagged";
        for (int i = 1; i <= 2; i++)
        {
            Press("Special3", 0.1f);
            float on = Host.Time;
            Assert.Equal(20 - 10 * i, Gems);
            Assert.True(P.thunder.activeSelf);
            if (i == 1)
            {
                // The near slime dies at once; walking 5 left brings the bat in reach, and the
                // untagged rock is never hit.
                Assert.Equal("die ", near.log);
                WalkTo(X - 5);
                Assert.Equal("die ", far.log);
                Assert.Equal("", rock.log);
            }
            // Subtracts the walk time measured with Host.Time, so "still on at 29.9 s, off by 30.1
            // s" holds for both uses.
            Run(29.9f - (Host.Time - on));
            Assert.True(P.thunder.activeSelf);
            Run(0.2f);
            Assert.False(P.thunder.activeSelf);
        }
    }

    [Fact]
    public void NoPowerWithoutItsGiftOrEnoughGemsOrDuringASwing()
    {
        Level();
        Gems = 10;
        Press("Special", 0.3f);
        Press("Special3", 0.3f);
        // After the gifts are granted, Special and Special3 pressed during a swing are both
        // ignored, so 10 gems remain.
        GC.UpdateProgress(10);
        GC.haveBalthazarPow = true;
        Press("Attack", 0.1f);
        Press("Special", 0.1f);
        Press("Special3", 0.5f);
        Assert.Equal(10, Gems);
        // Nine gems is short of thunder and two short of a fireball.
        Gems = 9;
        Press("Special3", 0.3f);
        Gems = 2;
        Press("Special", 0.3f);
        Assert.Equal(2, Gems);
        Assert.Null(Shot);
        Assert.False(P.thunder.activeSelf);
    }

    [Fact]
    public void AGemPopsUpBouncesAndIsTakenByTheHero()
    {
        Level();
        // A copy of the hero's diamond prefab first moves up, and within a second its bounce sound
        // plays.
        var gem = Object.Instantiate(P.diamond, new Vector3(2, 1, 0), Quaternion.identity).GetComponent<DiamondMovingBehaviour>();
        Run(0.05f);
        Assert.True(gem.rgbod.velocity.y > 0);
        Run(1);
        Assert.True(gem.diamondSFX.isPlaying);
        // Walking to it adds one gem, plays the taken sound, hides the sprite, spawns one sparkle,
        // and the gem is destroyed within 2 s.
        WalkTo(2);
        Assert.Equal(1, Gems);
        Assert.True(gem.diamondTaken.isPlaying);
        Assert.False(gem.diamondSprite.activeSelf);
        Assert.Equal(1, Count("GemSparkle(Clone)"));
        Run(2);
        Assert.True(gem == null);
    }

    [Fact]
    public void GemsStopAtAHundredAndANightmareEatsOneUncounted()
    {
        Level();
        // At 100 a gem is still collected, with a sparkle, but the count stays 100.
        Gems = 100;
        Object.Instantiate(P.diamond, new Vector3(X, 2, 0), Quaternion.identity);
        Run(1);
        Assert.Equal(100, Gems);
        Assert.Equal(1, Count("GemSparkle(Clone)"));
        Gems = 5;
        // A Nightmare under a falling gem touches it without changing the count, and the gem is
        // removed later.
        Enemy("Nightmare", 3f, 0.5f);
        var gem = Object.Instantiate(P.diamond, new Vector3(X + 3, 2, 0), Quaternion.identity).GetComponent<DiamondMovingBehaviour>();
        Run(1);
        Assert.True(gem.isTouched);
        Assert.Equal(5, Gems);
        Run(2);
        Assert.True(gem == null);
    }

    [Fact]
    public void TheRedDiamondIsTakenOnceAndStaysTaken()
    {
        Level();
        RedDiamond red = Red(2);
        // Walking through sets RedDiamondObtained and hides the sprite; the object is gone within
        // 2 s.
        WalkTo(3);
        Assert.True(GC.RedDiamondObtained);
        Assert.False(red.diamondSprite.activeSelf);
        Assert.True(red.diamondTaken.isPlaying);
        Run(2);
        Assert.True(red == null);
        // After reloading the level a new red diamond is destroyed within 0.1 s, so it is taken
        // only once.
        Host.Load(1);
        red = Red(2);
        Run(0.1f);
        Assert.True(red == null);
    }

    [Fact]
    public void AnEnemysHitTakesGemsThatScatterAndBouncesTheHero()
    {
        Level();
        // After a 1 s jump the hero is falling; TakeDamage turns that into a 5-to-6 upward bounce
        // and spawns one PlayerDeath effect.
        Jump(1f);
        Assert.True(Body.velocity.y < -3f);
        Hero.SendMessage("TakeDamage");
        Run(0.05f);
        Assert.InRange(Body.velocity.y, 5f, 6f);
        Assert.Equal(1, Count("PlayerDeath(Clone)"));
        Gems = 5;
        // The first LoseCoins 2 drops 5 to 3 and scatters two Diamond clones; the second, sent
        // while tagged HitPlayer, takes nothing.
        Hero.SendMessage("LoseCoins", 2);
        Hero.SendMessage("LoseCoins", 2);
        Assert.Equal(3, Gems);
        Assert.Equal(2, Count("Diamond(Clone)"));
        Assert.Equal("HitPlayer", Hero.tag);
        // The tag returns to Player within 0.3 s, and LoseCoins 1 then takes one gem, 3 to 2.
        Run(0.3f);
        Assert.Equal("Player", Hero.tag);
        Hero.SendMessage("LoseCoins", 1);
        Assert.Equal(2, Gems);
    }

    [Fact]
    public void TheFlyFollowsAndFacesTheHeroOnceTheFinalBossIsBeaten()
    {
        Level();
        // Progress 21 and a reload spawn the fly at x 0.
        GC.UpdateProgress(21);
        Host.Load(1);
        Run(5.1f);
        Transform fly = Find("Fly(Clone)").transform;
        Assert.Equal(0f, fly.position.x, 0);
        // Walking to 5, the fly trails between 1 and the hero's flytran and faces -1; within 4 s
        // it reaches flytran to one decimal.
        WalkTo(5);
        Assert.InRange(fly.position.x, 1f, P.flytran.position.x);
        Assert.Equal(-1f, fly.localScale.x);
        Run(4);
        Assert.Equal(P.flytran.position.x, fly.position.x, 1);
        Assert.Equal(P.flytran.position.y, fly.position.y, 1);
        // Walking back to -2 turns the fly to face 1.
        WalkTo(-2);
        Assert.Equal(1f, fly.localScale.x);
    }
}
