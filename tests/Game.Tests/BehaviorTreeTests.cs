using System;
using System.Collections.Generic;
using BehaviorTree;
using UnityEngine;
using Xunit;

public class BehaviorTreeTests
{
    /// Ticks the tree from a component's Update, driven by the engine's frame loop.
    public class TreeTicker : MonoBehaviour
    {
        public static BhvBase tree;
        void Update() { tree.Update(); }
    }

    static readonly List<string> log = new List<string>();

    /// <summary>
    /// TreeTicker.Update reads the static tree every frame, so it is assigned before Engine.Step,
    /// and the root passed here replaces whichever tree a previous test left behind.
    /// </summary>
    static void Run(BhvBase root, int frames)
    {
        TreeTicker.tree = root;
        Engine.Step(frames);
    }

    /// <summary>
    /// The log is cleared before Engine.Reset so that no entry from a previous test remains. Boot
    /// then creates the single ticking object, and the caller must pass the returned root to Run
    /// before anything ticks.
    /// </summary>
    static BhvBase NewRoot()
    {
        log.Clear();
        Engine.Reset();
        Engine.Boot("Test", () => new GameObject("Tree").AddComponent<TreeTicker>());
        return BhvBase.Root();
    }

    /// <summary>
    /// With the default duration of 0, Duration is never called.
    /// </summary>
    static Bhv Logged(string name, float duration = 0)
    {
        var bhv = new Bhv(name);
        if (duration > 0) bhv.Duration(duration);
        bhv.OnStart(() => log.Add(name + "+"));
        bhv.OnStop(() => log.Add(name + "-"));
        return bhv;
    }

    [Fact]
    public void SequenceRunsChildrenInOrderAndWaitsOnStartCondition()
    {
        var root = NewRoot();
        bool go = false;
        var b = Logged("b", 0.5f);
        b.startCondition = () => go;
        root.Add(BhvBase.Sequence(Logged("a", 0.5f), b));
        // a lasts 0.5 s, which is 30 frames, so 60 frames let it start and stop. b stays blocked
        // because go is false.
        Run(root, 60);
        Assert.Equal(new[] { "a+", "a-" }, log);
        go = true;
        // 30 frames cover b's 0.5 s, and the expected log shows the sequence starting a again
        // within the one extra frame.
        Run(root, 31);
        Assert.Equal(new[] { "a+", "a-", "b+", "b-", "a+" }, log);
    }

    [Fact]
    public void PriorityPreemptsLowerChildAndFallsBack()
    {
        var root = NewRoot();
        bool danger = false;
        var high = Logged("high");
        high.startCondition = () => danger;
        high.stopCondition = () => !danger;
        root.Add(BhvBase.Preority(high, Logged("idle")));
        Run(root, 5);
        Assert.Equal(new[] { "idle+" }, log);
        danger = true;
        Run(root, 5);
        Assert.Equal(new[] { "idle+", "idle-", "high+" }, log);
        danger = false;
        Run(root, 2);
        Assert.Equal(new[] { "idle+", "idle-", "high+", "high-", "idle+" }, log);
    }

    [Fact]
    public void ParallelRunsChildrenTogetherUntilNoneRuns()
    {
        var root = NewRoot();
        int ticks = 0;
        // 0.25 s is 15 frames, which is where the expected count of 15 OnAct ticks comes from.
        var a = Logged("a", 0.25f);
        a.OnAct(() => ticks++);
        // A stopped child would be restarted while the parallel runs; this one runs once.
        a.OnStop(() => a.startCondition = BhvBase.False);
        var par = BhvBase.Parallel(a, Logged("b", 0.5f));
        par.OnStop(() => log.Add("par-"));
        bool once = true;
        // This returns true on the first check only, so the parallel starts once and is not
        // restarted after it stops.
        par.startCondition = () => { var r = once; once = false; return r; };
        root.Add(par);
        Run(root, 20);
        Assert.Equal(new[] { "a+", "b+", "a-" }, log);
        Assert.Equal(15, ticks);
        // b's 0.5 s is 30 frames from the start, so it ends within these further 20 frames, and
        // par- follows b-.
        Run(root, 20);
        Assert.Equal(new[] { "a+", "b+", "a-", "b-", "par-" }, log);
        Assert.False(par.IsActive());
    }

    [Fact]
    public void CooldownBlocksRestartUntilItPasses()
    {
        var root = NewRoot();
        var bhv = Logged("shot", 0.1f);
        // The shot lasts 0.1 s, or 6 frames, and the cooldown lasts 1 s, or 60 frames. With the
        // stop near frame 6, the next 55 frames stay inside the cooldown, and 10 more frames pass
        // its end.
        bhv.CD(1f);
        root.Add(bhv);
        Run(root, 6);
        Assert.Equal(new[] { "shot+", "shot-" }, log);
        // The cooldown counts from the stop, while the behaviour is not running.
        Run(root, 55);
        Assert.Equal(2, log.Count);
        Run(root, 10);
        Assert.Equal(new[] { "shot+", "shot-", "shot+" }, log);
    }

    [Fact]
    public void ThrowingActionStopsTheBehaviourAndRemoveFlagDropsIt()
    {
        var root = NewRoot();
        var bhv = Logged("bad");
        bhv.OnAct(() => throw new InvalidOperationException());
        bhv.OnStop(() => bhv.removeFlag = true);
        int built = 0;
        // built counts calls to the factory. It stays 1 over three frames, so a removed behaviour
        // is expected neither to be rebuilt nor to run again.
        root.Add(() => { built++; return bhv; });
        Run(root, 3);
        Assert.Equal(1, built);
        Assert.Equal(new[] { "bad+", "bad-" }, log);
    }
}
