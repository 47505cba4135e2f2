/*
 * Builds small physics scenes and steps the engine to check contact and trigger helpers:
 * platformer ground and wall contacts, one-way platforms, bullets against tagged targets, path
 * platforms, tag triggers, fire sensing and masked area casts. Box is the shared builder: it makes
 * a positioned, layered, tagged box collider and adds the component under test beside it. Each
 * test calls Boot first, then places objects and advances time with Engine.Step before reading the
 * results.
 */
using System.Collections.Generic;
using GameBasic;
using Jalderio;
using SimplePlatformer;
using UnityEngine;
using Xunit;

public class ContactTests
{
    /// <summary>
    /// Creates an object on the named layer with the given tag, at (x, y) with a w by h
    /// BoxCollider2D. Asking for BoxCollider2D returns that collider, so it is not added twice; any
    /// other T is added next to it.
    /// </summary>
    static T Box<T>(string name, float x, float y, float w, float h, string layer = "Default", string tag = "Untagged") where T : Component
    {
        var go = new GameObject(name) { layer = LayerMask.NameToLayer(layer), tag = tag };
        go.transform.position = new Vector3(x, y, 0);
        go.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        return typeof(T) == typeof(BoxCollider2D) ? go.GetComponent<T>() : go.AddComponent<T>();
    }

    /// <summary>
    /// Reset comes before Boot, so each test boots from a reset engine. No start-up factory is
    /// passed.
    /// </summary>
    static void Boot()
    {
        Engine.Reset();
        Engine.Boot("Test", null);
    }

    [Fact]
    public void PlatformerLandsOnGroundAndSeesTheWallBesideIt()
    {
        // The hero's box has the default 1 by 1 size, so at x 0 its right edge is at 0.5. The
        // wall's left edge is at 1.02 - 0.5 = 0.52, a 0.02 gap. The wall spans y 0 to 4.
        Boot();
        var ground = Box<BoxCollider2D>("Ground", 0, 0, 10, 1, "Ground");
        Box<BoxCollider2D>("Wall", 1.02f, 2, 1, 4, "Ground");
        var body = new GameObject("Hero") { layer = LayerMask.NameToLayer("Player") };
        body.transform.position = new Vector3(0, 3, 0);
        body.AddComponent<Rigidbody2D>();
        body.AddComponent<BoxCollider2D>();
        var platformer = body.AddComponent<Platformer>();
        Engine.Step(5);
        // After 5 steps the hero is still falling but already reports the wall on its right, so
        // wall contact does not wait for landing.
        Assert.False(platformer.IsOnGround());
        Assert.True(platformer.ContactInfo.HitWallRight);
        Engine.Step(120);
        // The ground's top is 0.5 and the hero's half height is 0.5, so resting puts its centre
        // near y 1.
        Assert.InRange(body.transform.position.y, 1f, 1.05f);
        Assert.True(platformer.IsOnGround());
        Assert.Same(ground, platformer.GetTouchGround());
        Assert.True(platformer.ContactInfo.HitWallRight);
        Assert.False(platformer.ContactInfo.HitWallLeft);
        // With checkTouch off, one step clears both the ground and the wall flags.
        platformer.checkTouch = false;
        Engine.Step(1);
        Assert.False(platformer.IsOnGround());
        Assert.False(platformer.ContactInfo.HitWallRight);
    }

    [Fact]
    public void JumpOffARisingLiftLeavesTheSetJumpSpeed()
    {
        Boot();
        // The lift is kinematic, tagged Platform and on the Ground layer. The hero starts at y 1
        // and settles onto the lift during the first 30 steps.
        var lift = Box<Rigidbody2D>("Lift", 0, 0, 4, 0.5f, "Ground", "Platform");
        lift.bodyType = RigidbodyType2D.Kinematic;
        var body = new GameObject("Hero") { layer = LayerMask.NameToLayer("Player") };
        body.transform.position = new Vector3(0, 1, 0);
        body.AddComponent<Rigidbody2D>();
        body.AddComponent<BoxCollider2D>();
        var platformer = body.AddComponent<Platformer>();
        Engine.Step(30);
        lift.velocity = new Vector2(0, 2);
        Engine.Step(2);
        platformer.Jump();
        Engine.Step(1);
        // The jump leaves faster than the set speed of 13 because the lift's upward 2 is added for
        // this jump.
        Assert.True(body.GetComponent<Rigidbody2D>().velocity.y > 13f);
        Assert.Equal(13f, platformer.jump.speed);   // the lift's 2 was for that jump only
    }

    [Fact]
    public void AddedMoveIsPartOfThePlatformersVelocity()
    {
        Boot();
        var body = new GameObject("Hero") { layer = LayerMask.NameToLayer("Player") };
        body.AddComponent<Rigidbody2D>();
        body.AddComponent<BoxCollider2D>();
        var platformer = body.AddComponent<Platformer>();
        // An added Move whose trigger always points right. After one step the body's x velocity is
        // 4 to three places, so the move is applied in that same step.
        var push = new PlatformerAction.Move { trigger = () => new Vector2(1f, 0f) };
        push.xSpeed.Set(4f, 4f, 0f, 0f);
        platformer.AddMove(push);
        Engine.Step(1);
        Assert.Equal(4f, body.GetComponent<Rigidbody2D>().velocity.x, 3);
    }

    [Fact]
    public void OneWayPlatformIsGroundOnlyFromAboveAndNeverAWall()
    {
        Boot();
        // The board is 0.2 high, so its top is at 0.1. The checker is used directly without
        // stepping; each CheckTouch reads the current transforms.
        var board = Box<PlatformEffector2D>("Board", 0, 0, 4, 0.2f, "Ground");
        board.useOneWay = true;
        var body = Box<BoxCollider2D>("Hero", 0, 0.3f, 1, 1, "Player");
        var checker = new ContactChecker { cld2d = body };
        checker.contactFilter.useLayerMask = true;
        checker.contactFilter.layerMask = LayerMask.GetMask("Ground");
        // At y 0.3 the hero's bottom is at -0.2, inside the board.
        checker.CheckTouch();                       // passing up through it
        Assert.False(checker.info.HitGround);
        // At y 0.62 the bottom is at 0.12, 0.02 above the board's top.
        body.transform.position = new Vector3(0, 0.62f, 0);
        checker.CheckTouch();                       // resting just above it
        Assert.Same(board.GetComponent<Collider2D>(), checker.info.cldGround);
        // At x 2.52 the hero's left edge is at 2.02, 0.02 right of the board's end at 2, yet no
        // wall is reported on the left.
        body.transform.position = new Vector3(2.52f, 0, 0);
        checker.CheckTouch();                       // beside its edge
        Assert.False(checker.info.HitWallLeft);
    }

    [Fact]
    public void BulletHitsOnlyTargetTagsThatAcceptIt()
    {
        Boot();
        // The bullet is a kinematic trigger owned by the shooter and aims only at the Monster tag.
        // Each hit it causes is collected through the shooter's onCauseDamage.
        var shooter = new GameObject("Shooter").AddComponent<BulletMaster>();
        var bullet = Box<Bullet>("Shot", 0, 0, 1, 1);
        bullet.GetComponent<Collider2D>().isTrigger = true;
        bullet.gameObject.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        bullet.master = shooter;
        bullet.SetEffectTarget("Monster");
        var caused = new List<BulletHitInfo>();
        shooter.onCauseDamage.Add(caused.Add);

        // All three targets' hit points sit at x 0.2 and overlap the bullet. Only mob should take
        // damage: friend has the wrong tag, and shielded's hit point accepts only a different
        // bullet name.
        var mob = Target("Mob", "Monster");
        var friend = Target("Friend", "Player");
        var shielded = Target("Shielded", "Monster");
        shielded.hitPoints[0].effectiveBullets = new List<string> { "SomeoneElse" };
        var got = new Dictionary<BulletMaster, int> { { mob, 0 }, { friend, 0 }, { shielded, 0 } };
        // Each target gets a receive-damage callback that counts into its own entry in got.
        foreach (var m in got.Keys) { var t = m; t.onReceiveDamage.Add(i => got[t]++); }

        Engine.Step(3);
        Assert.Equal(1, got[mob]);
        Assert.Equal(0, got[friend]);
        Assert.Equal(0, got[shielded]);
        // Exactly one hit is caused, and it names the mob, the mob's first hit point and this
        // bullet.
        var hit = Assert.Single(caused);
        Assert.Same(mob, hit.hitMaster);
        Assert.Same(mob.hitPoints[0], hit.hitpoint);
        Assert.Same(bullet, hit.bullet);
    }

    /// <summary>
    /// Makes a tagged BulletMaster with one 1 by 1 trigger hit point at (0.2, 0). The point is made
    /// a child before AttachChildrenBullets runs, and the tests then read it as hitPoints[0].
    /// </summary>
    static BulletMaster Target(string name, string tag)
    {
        var master = new GameObject(name) { tag = tag }.AddComponent<BulletMaster>();
        var point = Box<BulletHitPoint>(name + "_HitPoint", 0.2f, 0, 1, 1);
        point.GetComponent<Collider2D>().isTrigger = true;
        point.transform.parent = master.transform;
        master.AttachChildrenBullets();
        return master;
    }

    [Fact]
    public void OneWayPathPlatformStopsOnItsLastPoint()
    {
        Boot();
        var go = new GameObject("Lift") { tag = "Platform" };
        go.AddComponent<BoxCollider2D>();
        go.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        var platform = go.AddComponent<MovePlatform>();
        platform.mover.speed = 3;
        // The path goes 1 up and then 2 across, 3 units in all.
        platform.mover.points = new List<Vector3> { new Vector3(0, 0, 0), new Vector3(0, 1, 0), new Vector3(2, 1, 0) };
        var ctrl = go.AddComponent<MovePlatformCtrl>();
        // While ctrl.running is false, 30 steps leave the platform at the first point.
        Engine.Step(30);
        Assert.Equal(new Vector3(0, 0, 0), go.transform.position);
        ctrl.running = true;
        Engine.Step(90);
        Assert.True(platform.mover.IsLast());
        Assert.Equal(2f, go.transform.position.x, 3);
        Assert.Equal(1f, go.transform.position.y, 3);
        // Zero velocity after 90 steps shows the platform stays on the last point instead of going
        // on.
        Assert.Equal(Vector2.zero, go.GetComponent<Rigidbody2D>().velocity);
    }

    [Fact]
    public void TriggerCheckerTellsEnterAndExitOfItsTagsOnly()
    {
        Boot();
        // The trigger watches only the Player tag. The Monster-tagged mob overlaps it too but must
        // add no event.
        var checker = Box<TriggerChecker>("Sign", 0, 0, 2, 2);
        checker.GetComponent<Collider2D>().isTrigger = true;
        var handler = checker.CheckTag("Player");
        var events = new List<TriggerEvent>();
        handler.callback = (c, e) => events.Add(e);
        var hero = Box<Rigidbody2D>("Hero", 0, 0.5f, 1, 1, "Player", "Player");
        Box<Rigidbody2D>("Mob", 0, 0, 1, 1, "Monster", "Monster");
        Engine.Step(3);
        Assert.True(handler.Touch && handler.IsTouch());
        // Destroying the touching hero counts as an exit within one step.
        Object.Destroy(hero.gameObject);
        Engine.Step(1);
        Assert.False(handler.IsTouch());
        Assert.Equal(new[] { TriggerEvent.Enter, TriggerEvent.Exit }, events);
    }

    [Fact]
    public void FireCheckerFeelsOnlyFireBulletsWhileChecking()
    {
        Boot();
        // Init runs before any step. The first shot is a kinematic bullet of default damage type
        // that overlaps the pillar.
        var fire = Box<FireChecker>("Pillar", 0, 0, 1, 2);
        fire.GetComponent<Collider2D>().isTrigger = true;
        fire.Init();
        var shot = Box<Bullet>("Shot", 0, 0, 0.5f, 0.5f);
        shot.gameObject.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        Engine.Step(2);
        Assert.False(fire.touchFire);
        // Fire bullets are ignored while check is false. Turning check back on senses the
        // overlapping fire within one step.
        shot.damageType = Bullet.DamageType.Fire;
        fire.check = false;
        Engine.Step(2);
        Assert.False(fire.touchFire);
        fire.check = true;
        Engine.Step(1);
        Assert.True(fire.touchFire);
    }

    [Fact]
    public void ColliderCheckerFindsTheMaskedBodyInTheSavedArea()
    {
        Boot();
        // The trigger is 4 by 2 at the origin and spans x -2 to 2. It covers the hero at x 1 and
        // the rock at x -1, but the mask keeps only the Player layer.
        var eye = Box<BoxCollider2D>("Eye", 0, 0, 4, 2);
        eye.isTrigger = true;
        var hero = Box<BoxCollider2D>("Hero", 1, 0, 1, 1, "Player");
        Box<BoxCollider2D>("Rock", -1, 0, 1, 1, "Ground");
        var checker = new ColliderChecker2D { trigger = eye, layerMask = LayerMask.GetMask("Player") };
        // SaveBound stores the trigger's area at this point.
        checker.SaveBound();
        Assert.Equal(1, checker.CastCheck());
        Assert.Same(hero, checker.hitsBuffer[0].collider);
        // After the eye moves to x 10, CastCheck uses the new area and finds nothing, while
        // CastCheckSavedBound still searches the stored area around the hero.
        eye.transform.position = new Vector3(10, 0, 0);
        Assert.Equal(0, checker.CastCheck());
        Assert.Equal(1, checker.CastCheckSavedBound());
    }
}
