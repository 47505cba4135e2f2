/*
 * Checks the timing helpers frame by frame: count triggers, delayed and repeating actions, a
 * scaled-time counter, a cooldown and a staged action. Engine-driven tests pass the helper's
 * Update to Boot, which runs it as the per-frame tick of one ticker object. The expected counts
 * assume each Engine.Step advances 1/60 s.
 */
using System;
using System.Collections.Generic;
using GameBasic;
using UnityEngine;
using Xunit;

public class TimingTests
{
    public class TimingTicker : MonoBehaviour
    {
        public static Action tick;
        /// <summary>
        /// There is no null check, so tick must be set before Boot starts running frames.
        /// </summary>
        void Update() { tick(); }
    }

    static void Boot(Action tick)
    {
        Engine.Reset();
        TimingTicker.tick = tick;
        Engine.Boot("Test", () => new GameObject("Ticker").AddComponent<TimingTicker>());
    }

    [Fact]
    public void CountTriggerFiresOncePerPutOnAfterItsCountAndForItsLives()
    {
        // A one-time trigger fires once per PutOn and is off again after it fires.
        var t = CountTrigger.CreateOneTime();
        Assert.False(t.Perform());
        t.PutOn();
        Assert.True(t.IsTriigerOn());
        Assert.True(t.Perform());
        Assert.False(t.IsTriigerOn());
        Assert.False(t.Perform());
        t.PutOn();
        t.Cancel();
        Assert.False(t.Perform());

        var counted = new CountTrigger(2);
        counted.PutOn();
        // With count 2, the first Perform after PutOn only counts and the second fires; maxLife 2
        // below lets one PutOn fire twice.
        Assert.False(counted.Perform());
        Assert.True(counted.Perform());
        var lives = new CountTrigger { maxLife = 2 };
        lives.PutOn();
        Assert.True(lives.Perform());
        Assert.True(lives.Perform());
        Assert.False(lives.Perform());
    }

    [Fact]
    public void TimedActionRunsAfterDelayThenEveryInterval()
    {
        int runs = 0;
        var action = new TimedAction(() => runs++, time: 0.5f, interval: 0.25f);
        Boot(action.Update);
        // The 0.5 s delay is 30 frames, so the 30th frame runs the action; the next 30 frames hold
        // two 0.25 s intervals, at frames 45 and 60, giving 3.
        Engine.Step(29);
        Assert.Equal(0, runs);
        Engine.Step(1);
        Assert.Equal(1, runs);
        Engine.Step(30);
        Assert.Equal(3, runs);
    }

    [Fact]
    public void TimedActionCancelAndPause()
    {
        int runs = 0;
        bool cancel = false, pause = true;
        var action = new TimedAction(() => runs++) { cancelCondition = () => cancel, pauseCondition = () => pause };
        Boot(action.Update);
        // With no times given, the action runs on every unpaused frame.
        Engine.Step(10);
        Assert.Equal(0, runs);
        pause = false;
        Engine.Step(3);
        Assert.Equal(3, runs);
        cancel = true;
        // One cancelled frame ends the action; clearing cancel does not resume it, only Start
        // does.
        Engine.Step(1);
        cancel = false;
        Engine.Step(3);
        Assert.Equal(3, runs);
        action.Start();
        Engine.Step(2);
        Assert.Equal(5, runs);
    }

    [Fact]
    public void TimeCounterFollowsScaledTime()
    {
        var counter = new TimeCounter { target = 1f };
        Boot(counter.Update);
        Engine.Step(30);
        Assert.Equal(0.5f, counter.Completion, 3);
        // Scale 0 freezes the counter. The 30 plus 31 counted frames pass the target, and Time
        // stops at 1 rather than 61/60.
        Time.timeScale = 0;
        Engine.Step(30);
        Assert.False(counter.ReachTarget());
        Time.timeScale = 1;
        Engine.Step(31);
        Assert.True(counter.ReachTarget());
        Assert.Equal(1f, counter.Time);
    }

    [Fact]
    public void FreshCooldownIsReadyAndStartBlocksIt()
    {
        var cd = new CDTimer();
        cd.Set(0.5f);
        Assert.True(cd.ReachTarget());
        cd.Start();
        Assert.False(cd.ReachTarget());
        Assert.False(cd.IsZeroCD());
    }

    [Fact]
    public void ActionStageRaisesStageEventsInOrder()
    {
        var stage = new ActionStage();
        stage.animPosition = new[] { 0f, 0.1f, 0.2f, 0.3f, 0.4f };
        stage.SetAll(0.1f, 0.1f, 0.1f, 0.1f, 0.1f);
        var events = new List<string>();
        foreach (var (list, name) in new[] { (stage.onStart, "start"), (stage.onCharge, "charge"), (stage.onCast, "cast"),
                     (stage.onActive, "active"), (stage.onPost, "post"), (stage.onRecover, "recover"), (stage.onEnd, "end") })
            list.Add(() => events.Add(name));
        Boot(stage.Update);
        Engine.Step(5);
        Assert.Empty(events);
        stage.Start();
        // 60 frames outlast the five 0.1 s stages, so every event fires.
        Engine.Step(60);
        Assert.Equal(new[] { "start", "charge", "cast", "active", "post", "recover", "end" }, events);
    }

    [Fact]
    public void ActionStageSetStageFindsTheStageHoldingTheTime()
    {
        var stage = new ActionStage();
        stage.animPosition = new[] { 0f, 0.1f, 0.2f, 0.3f, 0.4f };
        stage.SetAll(0.1f, 0.1f, 0.1f, 0.1f, 0.1f);
        // Five 0.1 s stages in the event order charge, cast, active, post, recover put 0.25 s in
        // the third band, from 0.2 to 0.3 s.
        stage.SetStage(0.25f);
        Assert.Equal(ActionStage.StageName.Active, stage.stage);
        stage.Duration = 1f; // timeScale 2: Active runs from 0.4 s to 0.6 s
        stage.SetStage(0.5f);
        Assert.Equal(ActionStage.StageName.Active, stage.stage);
    }
}
