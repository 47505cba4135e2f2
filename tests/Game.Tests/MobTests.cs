using System;
using System.Collections.Generic;
using System.IO;
using Jalderio;
using UnityEngine;
using Xunit;

// Enemies and traps in the scenes of Data/Scenes (A0-1 mobs, A1-1challenge molten tree, A1-2challenge generator, A2-1challenge lasers),
// loaded through LevelManager with the player in them; their armatures come from Data/Scenes/Mobs.
public class MobTests
{
    readonly ConsolePlayer player;

    public MobTests()
    {
        player = LevelStart.Boot(new StringWriter());
    }

    void Load(string scene) { LevelStart.Enter(player, scene, 2); }

    void Run(string commands)
    {
        LevelStart.Run(player, commands);
    }

    static T Find<T>(string name) where T : Component
    {
        var go = GameObject.Find(name);
        return go == null ? null : go.GetComponent<T>();
    }

    Player Hero { get { return GameMain.instance.player; } }

    [Fact]
    public void MobPatrolsTheShelfTurningAtTheWallAndTheLedge()
    {
        Load("A0-1");
        var mob = Find<Mob>("Mob_Patrol");
        float min = float.MaxValue, max = float.MinValue;
        var facings = new HashSet<int>();
        for (int i = 0; i < 300; i++)
        {
            Run("step 1");
            min = Math.Min(min, mob.transform.position.x);
            max = Math.Max(max, mob.transform.position.x);
            facings.Add(mob.GetFacing());
        }
        // Shelf 5..9 with a wall from x 9: the 1-wide mob turns at the wall and 0.1 before the ledge.
        Assert.InRange(max, 8.3f, 8.5f);
        Assert.InRange(min, 5.4f, 5.6f);
        Assert.Equal(2, facings.Count);
        Assert.Equal(3.51f, mob.transform.position.y, 2);
    }

    [Fact]
    public void PlayerRunningIntoAMobIsKilledByItsFootBulletAndTheMobHops()
    {
        Load("A0-1");
        var guard = Find<Mob>("Mob_Guard");
        Run("axis Horizontal 1");
        for (int i = 0; i < 60 && Hero.IsAlive(); i++)
            Run("step 1");
        Assert.True(Hero.IsDead());
        Assert.True(guard.IsAlive());
        Run("step 10");
        Assert.True(guard.transform.position.y > 1f);
    }

    [Fact]
    public void PlayerFallingOnAMobKillsItBouncesAndTheMobIsGoneAfterItsDieAnimation()
    {
        Load("A0-1");
        var mob = Find<Mob>("Mob_Stomp");
        Run("step 50;press Jump;step 20;release Jump");
        int frames = 0;
        while (mob.IsAlive() && frames++ < 120)
            Run("step 1");
        Assert.True(mob.IsDead());
        Run("step 2");
        Assert.True(Hero.IsAlive());
        Assert.True(Hero.platformer.GetVelocity().y > 10f);   // the attack jump off it
        Assert.False(mob.hitPoints[0].gameObject.activeSelf);
        // "die" lasts 18 frames at 24 fps: 0.75 s.
        Run("step 41");
        Assert.NotNull(GameObject.Find("Mob_Stomp"));
        Run("step 3");
        Assert.Null(GameObject.Find("Mob_Stomp"));
    }

    [Fact]
    public void GeneratorReleasesMobsUpToItsMaximumAndRefillsAsTheTrapKillsThem()
    {
        Load("A1-2challenge");
        var generator = Find<MobGenerator>("Generator");
        var seen = new HashSet<Mob>();
        int most = 0, firstFrame = -1;
        for (int i = 0; i < 720; i++)
        {
            Run("step 1");
            seen.UnionWith(generator.mobs);
            most = Math.Max(most, generator.mobs.Count);
            if (firstFrame < 0 && generator.mobs.Count > 0)
                firstFrame = i;
        }
        // The first release comes at 70% of the 1 s "start" animation, without the creating wait.
        Assert.InRange(firstFrame, 38, 44);
        Assert.Equal(2, most);
        Assert.True(seen.Count >= 4);
        Assert.Equal(new Vector3(2, 1.5f, 0), GameObject.Find("Generator/ReleasePoint").transform.position);
        Assert.True(Hero.IsAlive());
    }

    [Fact]
    public void MoltenTreeSeesThePlayerDashesBouncesOffTheWallLightsUpAndDropsItsKeyInTheTrap()
    {
        Load("A1-1challenge");
        var tree = Find<MobMoltenTree>("MoltenTree");
        var key = Find<PickableItem>("BossKey_0");
        Assert.Same(tree.transform, key.transform.parent);
        Assert.True(key.owned);
        Run("step 25");
        Assert.Equal(3f, tree.transform.position.x, 1);   // the half second of findTarget
        float min = float.MaxValue;
        for (int i = 0; i < 80; i++)
        {
            Run("step 1");
            min = Math.Min(min, tree.transform.position.x);
        }
        Assert.InRange(min, -7.75f, -6.5f);                // stopped by the wall at -8
        Assert.True(tree.transform.position.x > min + 1);   // knocked back off it
        Assert.True(tree.onFire);                          // it ran through the fire at -5
        Assert.Equal(Bullet.DamageType.Fire, tree.bullets[0].damageType);
        Assert.False(tree.playerHitPoint.gameObject.activeSelf);
        Assert.True(tree.transform.Find("Armature/Hook_FireFx").GetChild(0).gameObject.activeSelf);
        for (int i = 0; i < 300 && tree.IsAlive(); i++)
            Run("step 1");
        Assert.True(tree.IsDead());                        // the trap before the right wall
        Assert.False(key.owned);
        Assert.Null(key.transform.parent);
        Assert.InRange(key.transform.position.x, 5.5f, 7f);
        Assert.True(Hero.IsAlive());
        Run("step 120");
        Assert.Null(GameObject.Find("MoltenTree"));
        Assert.NotNull(GameObject.Find("BossKey_0"));
    }

    [Fact]
    public void LaserBeamEndsAtThePlayerRunsFullLengthWhenHeLeavesAndHidesWhenOff()
    {
        Load("A2-1challenge");
        var gun = Find<LaserBeanGun>("LaserGun");
        Transform line = gun.lineRender.transform, end = gun.endPoint.transform;
        Run("step 5");
        Assert.Equal(7.6f, line.localScale.x, 2);          // from x -8 to the player's left side
        Assert.True(end.gameObject.activeSelf);
        Assert.Equal(-0.4f, end.position.x, 2);
        Assert.Equal(1f, end.position.y, 2);
        Run("axis Horizontal 1;step 60;axis Horizontal 0;step 5");
        Assert.Equal(12f, line.localScale.x);
        Assert.False(end.gameObject.activeSelf);
        gun.shooting = false;
        Run("step 5");
        Assert.False(gun.startPoint.activeSelf || line.gameObject.activeSelf || end.gameObject.activeSelf);
        // XLine's 3D ray meets nothing in a 2D world: the long beam, no impact effect.
        var xline = Find<XLine>("XLine");
        Assert.Equal(new Vector3(0.5f, 500, 0.5f), xline.Line.transform.localScale);
        Assert.False(xline.FXef.activeSelf);
    }
}
