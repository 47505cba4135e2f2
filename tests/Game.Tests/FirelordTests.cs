/*
 * Plays the A2 levels through a console player: each test boots with Enter, feeds
 * semicolon-separated commands (axis, press, release, step) through Run, and finds objects by
 * scene name. The player's printed output goes to one StringWriter per test. Boss, Fist and
 * BodyAnim look the object up again on every read, so they follow the live scene. The boss tests
 * meet the fight through StartFight, and the lift tests pick kindling up and put it into a pillar
 * by walking right and then pressing up.
 */
using System;
using System.IO;
using System.Linq;
using Jalderio;
using UnityEngine;
using Xunit;

/// <summary>The fire lord's level A2-Boss and the A2 level objects (Data/Scenes), entered through LevelManager and played by the player's commands.</summary>
public class FirelordTests
{
    readonly StringWriter output = new StringWriter();
    ConsolePlayer player;

    void Enter(string level)
    {
        player = LevelStart.Boot(output);
        LevelStart.Enter(player, level);
    }

    /// <summary>
    /// The hero is read from GameMain on each access and is not cached, so reads follow whatever
    /// GameMain holds at that moment.
    /// </summary>
    Player Hero { get { return GameMain.instance.player; } }

    void Run(string commands)
    {
        LevelStart.Run(player, commands);
    }

    MobFirelord Boss { get { return GameObject.Find("Firelord").GetComponent<MobFirelord>(); } }
    MobFirelordFist Fist(string name) { return GameObject.Find(name).GetComponent<MobFirelordFist>(); }
    /// <summary>
    /// The name of the last animation state on the boss body's armature, used to tell the fight's
    /// phase.
    /// </summary>
    string BodyAnim { get { return Boss.body.armature.animation.lastAnimationState.name; } }

    // Past x 6 the fight starts; its first phase's intro takes 2 s.
    void StartFight()
    {
        Enter("A2-Boss");
        // Walks right for 70 steps, stops, and then checks that the body plays begin.
        Run("axis Horizontal 1;step 70;axis Horizontal 0;step 10");
        Assert.Equal("begin", BodyAnim);
        Run("step 130");
        Assert.Equal("status1AttackBody", BodyAnim);
    }

    [Fact]
    public void FistTracesThePlayerSlamsTheMagmaGroundAndDiesWhenStompedOn()
    {
        StartFight();
        Run("step 50");
        var fist = Fist("RightFist");
        // Precision 0 compares the fist's x with the hero's only after rounding.
        Assert.Equal(Hero.transform.position.x, fist.transform.position.x, 0);  // traced from x 16
        Run("axis Horizontal -1;step 20;axis Horizontal 0;step 50");
        // After the hero steps left, the fist is down near y 0.83 and the camera shake is running.
        Assert.Equal(0.83f, fist.transform.position.y, 1);                      // down on the ground
        Assert.True(GameMain.instance.camCtrl.shake.IsRunning());
        Run("step 10");
        // A jump with a short drift right lands on the fist. This kills it, keeps the hero alive
        // and bounces the hero above y 5 while the fist sinks.
        Run("press Jump;step 10;axis Horizontal 1;step 10;axis Horizontal 0;step 10;release Jump;step 100");
        Assert.True(fist.IsDead());
        Assert.False(Hero.IsDead());
        Assert.True(fist.transform.position.y < 0);                             // sinking
        Assert.True(Hero.transform.position.y > 5);                             // bounced off it
    }

    [Fact]
    public void PlayerKilledByTheFistPutsTheBossBackToWaiting()
    {
        StartFight();
        // Standing still for 120 steps lets the fist kill the hero while the body loops
        // prepare1Attackloop.
        Run("step 120");
        Assert.True(Hero.IsDead());
        Assert.Equal("prepare1Attackloop", BodyAnim);
        Run("step 80");
        Assert.False(Hero.IsDead());
        Assert.Equal("begin", BodyAnim);
        // 80 steps later the hero is alive again, the boss is back on begin and the right fist is
        // back at (16, 3, 0).
        Assert.Equal(new Vector3(16, 3, 0), Fist("RightFist").transform.position);
    }

    [Fact]
    public void WithBothFistsDeadTheFlygunsHintAndShootTheirLasers()
    {
        StartFight();
        // With both fists killed directly, the first flygun moves into x -10.1 to -6.9 and shows
        // its hint within 100 steps. 130 steps later its laser is on and the hero is dead.
        Fist("LeftFist").Kill();
        Fist("RightFist").Kill();
        Run("step 100");
        var gun = GameObject.Find("Flyguns").transform.GetChild(0).GetComponent<MobFirelordFlygun>();
        Assert.InRange(gun.transform.position.x, -10.1f, -6.9f);                     // moved to an attack group
        Assert.True(gun.attackHint.gameObject.activeSelf);
        Assert.False(Hero.IsDead());
        Run("step 130");
        Assert.True(gun.laserBean.gameObject.activeSelf);
        Assert.True(Hero.IsDead());
    }

    [Fact]
    public void LifeSetsThePhaseAndDeathSinksTheBossAndOpensTheGate()
    {
        StartFight();
        // Setting Life to 2 starts transition1 within 2 steps and reaches status2AttackBody after
        // 120 more.
        Boss.Life = 2;
        Run("step 2");
        Assert.Equal("transition1", BodyAnim);
        Run("step 120");
        Assert.Equal("status2AttackBody", BodyAnim);
        // After Kill, within 2 steps the flyguns are gone and the story text is shown, but the
        // gate stays shut until the sinking boss is removed.
        Boss.Kill();
        Run("step 2");
        Assert.Null(GameObject.Find("Flyguns"));
        Assert.True(TextContentManager.storyInstance.gameObject.activeSelf);
        Assert.False(LevelCtrl.instance.gate.IsOpened());
        Run("step 180");
        Assert.InRange(Boss.transform.position.y, 1.6f, 1.8f);          // half way down 6.5
        Run("step 185");
        Assert.Null(GameObject.Find("Firelord"));
        Assert.True(LevelCtrl.instance.gate.IsOpened());
    }

    [Fact]
    public void KindlingOnThePillarShakesAndRunsTheLiftWhichResetsWhenThePlayerDies()
    {
        Enter("A2-1");
        var lift = GameObject.Find("Platform").transform;
        var pillar = GameObject.Find("Pillar").GetComponent<FirePillarSwitch>();
        Run("axis Horizontal 1;step 40;axis Horizontal 0;step 20");
        // Walking right picks up exactly one kindling.
        Assert.Single(Hero.fireKindling);                                       // picked on the way
        // Two steps of up puts the kindling into the pillar. The pillar plays onFire and the
        // lift's View starts shaking.
        Run("axis Vertical 1;step 2;axis Vertical 0");
        Assert.Empty(Hero.fireKindling);
        Assert.NotNull(pillar.kindling);
        Assert.Equal("onFire", pillar.GetComponent<GameObjectView>().armature.animation.lastAnimationState.name);
        Assert.NotEqual(0f, lift.Find("View").localPosition.x);                 // shaking
        Run("step 60");
        // The lift is still at y 1 after 60 steps, and above 2.5 after 100 more.
        Assert.Equal(1f, lift.position.y);                                      // shake, then 1 s delay
        Run("step 100");
        Assert.True(lift.position.y > 2.5f);
        // Walking left into the beam kills the hero and puts the lift back at y 1.
        Run("axis Horizontal -1;step 60;axis Horizontal 0");                    // into the molten beam
        Assert.True(Hero.IsDead());
        Assert.Equal(1f, lift.position.y);
    }

    [Fact]
    public void LiftResetAfterReachingTheTopRunsThePathAgain()
    {
        Enter("A2-1");
        var lift = GameObject.Find("Platform").transform;
        // After 300 steps the lift is at the top, y 5.
        Run("axis Horizontal 1;step 40;axis Horizontal 0;step 20;axis Vertical 1;step 2;axis Vertical 0;step 300");
        Assert.Equal(5f, lift.position.y);
        // Killing the hero there resets the lift to y 1 after 170 steps, and it then climbs back
        // to 5 by itself.
        Hero.Kill();
        Run("step 170");
        Assert.Equal(1f, lift.position.y);
        Run("step 100");
        Assert.True(lift.position.y > 2.5f);
        Run("step 200");
        Assert.Equal(5f, lift.position.y);
        // The same walk and up press this time takes the kindling back out of the pillar, so the
        // hero holds one again.
        Run("axis Horizontal 1;step 40;axis Horizontal 0;step 20;axis Vertical 1;step 2;axis Vertical 0;step 2");  // kindling taken: off
        Assert.Single(Hero.fireKindling);
        Hero.reviveChance = 1;                                                  // a bought revive
        Hero.Kill();
        Run("step 170");
        // After a revive the lift is reset. Putting the kindling back runs it again above y 2.5.
        Assert.Equal(1f, lift.position.y);
        Run("step 30;axis Horizontal 1;step 40;axis Horizontal 0;step 20;axis Vertical 1;step 2;axis Vertical 0;step 160");  // put back: on
        Assert.True(lift.position.y > 2.5f);
    }

    [Fact]
    public void MoltenBeamLightsThePillarItReachesAndKillsThePlayer()
    {
        Enter("A2-1");
        var low = GameObject.Find("LowPillar").GetComponent<FirePillarSwitch>();
        // The low pillar starts lit with no kindling, and walking left for 40 steps kills the
        // hero.
        Assert.True(low.onFire);
        Assert.Null(low.kindling);
        Assert.False(Hero.IsDead());
        Run("axis Horizontal -1;step 40");
        Assert.True(Hero.IsDead());
    }

    [Fact]
    public void KindlingSkillPutsANewKindlingInTheLitPillarsEmptySocket()
    {
        Enter("A2-1");
        UserData.instance.unlockedSkill.AddRange(new[] { 2, 3 });             // the kindling skill
        var pillar = GameObject.Find("Pillar").GetComponent<FirePillarSwitch>();
        // Setting touchFire lights the pillar without a kindling within 2 steps. The walk and up
        // press then fill the empty socket.
        pillar.fireChecker.touchFire = true;                                    // as a fire on its Fire checker
        Run("step 2");
        Assert.True(pillar.onFire && pillar.kindling == null);
        Run("axis Horizontal 1;step 40;axis Horizontal 0;step 20;axis Vertical 1;step 2;axis Vertical 0;step 2");
        Assert.NotNull(pillar.kindling);
    }

    [Fact]
    public void FistSlamSinksTheGroundTileUnderItWhichSlidesBackAfterItsDelay()
    {
        Enter("A2-Boss");
        var tile = GameObject.Find("Tile_1").GetComponent<A2GroundMover>();
        // The tile's manager is the A2GroundMoverManager on Tiles.
        Assert.Same(GameObject.Find("Tiles").GetComponent<A2GroundMoverManager>(), tile.manager);
        Run("axis Horizontal 1;step 120;press Jump;step 6;release Jump;step 40;axis Horizontal 0;step 120");  // on the tiles as the fist traces
        Run("axis Horizontal -1;step 40;axis Horizontal 0;step 20");                                        // off them before it falls
        // The tile stays at -0.5 through the next 120 steps, then is back at (17, 0.5, 0) after 70
        // more.
        Assert.Equal(-0.5f, tile.transform.position.y, 2);                      // pushed down into the magma by the fist
        Run("step 120");
        Assert.Equal(-0.5f, tile.transform.position.y, 2);                      // 2 s under the fist, then its 0.5 s delay
        Run("step 70");
        Assert.Equal(new Vector3(17, 0.5f, 0), tile.transform.position);
    }
}
