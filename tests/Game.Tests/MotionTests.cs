/*
 * Tests the motion helpers one update at a time after Engine.Reset. It covers LinearAc's rise and
 * fall, the platformer move parts' velocity after their input is released, VMove's timed
 * knock-back, CamControl's target save, restore and lock, Tracer3's per-axis difference and
 * FTransform's fallback. Times assume 60 updates per second, so 15 updates are 0.25 s.
 */
using System.Reflection;
using GameBasic;
using UnityEngine;
using Xunit;

public class MotionTests
{
    [Fact]
    public void LinearAcRisesToMaxInAcTimeAndFallsToZeroInDcTime()
    {
        Engine.Reset();
        var speed = new LinearAc();
        // Max 10, 0.5 s to reach it and 1 s to fall back to zero.
        speed.Set(10f, 0.5f, 1f);
        speed.aclering = true;
        for (int i = 0; i < 15; i++) speed.Update();   // 0.25 s
        // 0.25 s of a 0.5 s rise: 10 * 0.25 / 0.5 = 5.
        Assert.Equal(5f, speed.value, 3);
        for (int i = 0; i < 30; i++) speed.Update();
        Assert.Equal(10f, speed.value, 3);               // capped at max
        speed.aclering = false;
        for (int i = 0; i < 30; i++) speed.Update();   // 0.5 s of a 1 s fall
        Assert.Equal(5f, speed.value, 3);
        for (int i = 0; i < 60; i++) speed.Update();
        // 90 falling updates (1.5 s) outlast the 1 s fall, so the value rests exactly at 0.
        Assert.Equal(0f, speed.value);
    }

    /// <summary>
    /// Reads the private velocity field by reflection; if the field is renamed, GetField returns
    /// null and the call throws.
    /// </summary>
    static Vector2 Velocity(PlatformerAction.PlatformerVelocity part) =>
        (Vector2)typeof(PlatformerAction.PlatformerVelocity)
            .GetField("velocity", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(part);

    [Fact]
    public void ReleasedMoveAxisDeceleratesTheWayItWasGoing()
    {
        Engine.Reset();
        float input = 1f;
        // The trigger reads the captured local on each update, so changing input changes what the
        // next update sees.
        var line = new PlatformerAction.PlatformerMove { trigger = () => input };
        line.speed.Set(4f, 0.1f, 1f);
        Vector2 stick = new Vector2(1f, 1f);
        var move = new PlatformerAction.Move { trigger = () => stick };
        move.SetSpeed(5f, 0.05f, 0.5f);
        for (int i = 0; i < 10; i++) { line.Update(); move.Update(); }
        input = 0f;                                      // right released
        stick = new Vector2(1f, 0f);                     // up-right to right
        line.Update(); move.Update();
        // The released axis keeps slowing in its old direction instead of stopping.
        Assert.True(Velocity(line).x > 0f);
        // The stick's dropped vertical part keeps decelerating upward.
        Assert.True(Velocity(move).y > 0f);
        stick = Vector2.up;                              // then to up
        move.Update();
        // Likewise the dropped horizontal part keeps moving right.
        Assert.True(Velocity(move).x > 0f);
    }

    [Fact]
    public void VMoveKnockBackLastsDistanceOverSpeed()
    {
        Engine.Reset();
        var push = new VMove();
        // Returns the duration: distance 6 at speed 10 lasts 0.6 s.
        Assert.Equal(0.6f, push.Impluse(new Vector2(-2f, 0f), 10f, 6f), 4);
        push.Update();
        // Direction (-2, 0) normalised, times speed 10.
        Assert.Equal(-10f, push.Velocity2.x, 4);
        for (int i = 0; i < 34; i++) push.Update();
        Assert.True(push.IsMoving());                    // 35 frames < 0.6 s
        // 37 updates are about 0.617 s, past 0.6.
        push.Update(); push.Update();
        Assert.False(push.IsMoving());
        push.Update();
        // One more update clears the velocity.
        Assert.Equal(Vector2.zero, push.Velocity2);
    }

    [Fact]
    public void CamControlRestoresSavedTargetAndHonoursLock()
    {
        Engine.Reset();
        CamControl cam = null;
        Transform player = null, book = null;
        Engine.Boot("Test", () =>
        {
            var camObj = new GameObject("Main Camera");
            camObj.transform.position = new Vector3(0f, 0f, -10f);
            cam = camObj.AddComponent<CamControl>();
            player = new GameObject("Player").transform;
            book = new GameObject("Book").transform;
            book.position = new Vector3(8f, 3f, 0f);
        });
        cam.trace.target = player;
        // The player is saved before the book becomes the target, so RestoreTraceTarget can bring
        // it back.
        cam.SaveTraceTarget();
        cam.SetTraceTarget(book);
        Engine.Step(60);
        // Depth is ignored, so the gate pan's stop rule (LevelCtrl) can be met.
        Assert.True(cam.trace.Difference().sqrMagnitude < 0.1f);
        Assert.Equal(-10f, cam.transform.position.z);

        cam.RestoreTraceTarget();
        Assert.Same(player, cam.trace.target);
        Engine.Step(60);
        // The player sits at the origin, so 60 frames pull the camera back near x 0.
        Assert.True(cam.transform.position.x < 0.3f);

        cam.LockTraceTarget(true);
        // While locked, SetTraceTarget leaves the target unchanged.
        cam.SetTraceTarget(book);
        Assert.Same(player, cam.trace.target);
    }

    [Fact]
    public void Tracer3GivesZeroForUnsetAxesAndWhenDisabled()
    {
        bool active = true;
        var trace = new Tracer3();
        trace.enabled = () => active;
        trace.x.from = () => 1f;
        trace.x.to = () => 4f;
        // Only x has from and to, giving 4 - 1 = 3; the unset y gives 0.
        Assert.Equal(new Vector2(3f, 0f), trace.Difference2());
        active = false;
        Assert.Equal(Vector2.zero, trace.Difference2());
    }

    [Fact]
    public void FTransformSetToNullKeepsReadingTheTransformBefore()
    {
        Engine.Reset();
        var t = new GameObject("T").transform;
        var f = new FTransform(t);
        // The cast picks the Transform overload.
        f.Set((Transform)null);
        t.position = new Vector3(3f, 4f, 0f);
        // f still follows t.
        Assert.Equal(new Vector3(3f, 4f, 0f), f.position);
        Assert.Equal(Vector3.one, f.size);
    }
}
