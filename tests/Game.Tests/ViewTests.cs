/*
 * Checks GameObjectView against the PF_ViewKey prefab under Data/ViewRes: hooks and animation
 * times, replaying clips, swapping armatures, and alpha flicker. Boot points the resources folder
 * at that data and creates the view inside Engine.Boot. A ticker on the same object runs an
 * optional per-frame action. Dispose restores the folder and clears the static tick after each
 * test.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ViewTests : IDisposable
{
    public class ViewTicker : MonoBehaviour
    {
        public static Action tick;
        void Update() { if (tick != null) tick(); }
    }

    /// <summary>
    /// This is captured when the test class is built, so Dispose can put the shared folder back.
    /// </summary>
    readonly string resources = Engine.ResourcesFolder;

    // The view's prefab and skeleton come from the test's Data/ViewRes folder.
    static GameObjectView Boot(Action tick = null)
    {
        Engine.Reset();
        Engine.ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Data", "ViewRes");
        ViewTicker.tick = tick;
        GameObjectView view = null;
        Engine.Boot("Test", () =>
        {
            view = new GameObject("Viewed").AddComponent<GameObjectView>();
            view.gameObject.AddComponent<ViewTicker>();
        });
        return view;
    }

    public void Dispose()
    {
        Engine.ResourcesFolder = resources;
        ViewTicker.tick = null;
        Engine.Reset();
    }

    [Fact]
    public void LoadedPrefabGivesHooksAndAnimationTimes()
    {
        var view = Boot();
        view.LoadPrefab("PF_ViewKey");
        Assert.True(view.HasArmature());
        view.FindHooks(view.root);
        Assert.Equal("Body", view.GetHook("Hook_Fx").parent.name);
        // Body is only the hook's parent, not a hook itself.
        Assert.Null(view.GetHook("Body"));
        Assert.Equal(1f, view.GetAnimTime("attack"), 3);
        Assert.Equal(0f, view.GetAnimTime("missing"));
        var stage = view.BuildActionStage("attack");
        Assert.Equal(0.5f, stage.GetActDuration(), 3);
    }

    [Fact]
    public void PlayAnimationKeepsTheClipPlayingAndReplaysAFinishedOne()
    {
        var view = Boot();
        view.LoadPrefab("PF_ViewKey");
        // idle is the armature's start clip: asking for it again keeps it.
        var idle = view.PlayAnimation("idle");
        Assert.Equal("idle", idle.name);
        var attack = view.PlayAnimation("attack", 0, playCount: 1, timeScale: 2f);
        Assert.Equal(2f, attack.timeScale);
        Engine.Step(6);
        Assert.Same(attack, view.PlayAnimation("attack", 0, 1, 2f));
        // 6 + 30 frames at 1/60 s are 0.6 s. At time scale 2 that covers 1.2 s of the 1 s clip, so
        // the clip has finished.
        Engine.Step(30);
        Assert.False(attack.isPlaying);
        // A finished clip is started anew rather than returned. idle is fresh too, because attack
        // replaced it.
        Assert.NotSame(attack, view.PlayAnimation("attack", 0, 1));
        var again = view.PlayAnimation("idle");
        Assert.NotSame(idle, again);
        Assert.True(again.isPlaying);
    }

    [Fact]
    public void ChangeArmatureReplacesTheLookThatVisibilityAndFacingActOn()
    {
        var view = Boot();
        view.InitObjectRoot();
        Assert.False(view.HasArmature());
        view.ChangeArmature("PF_ViewKey");
        var first = view.root;
        view.ChangeArmature("PF_ViewKey");
        // Unity destroys objects at the end of the frame, so the old root compares equal to null
        // only after a step.
        Engine.Step();
        Assert.True(first == null);
        Assert.Equal(view.transform, view.root.parent);
        view.FindHooksUnderArmature();
        Assert.NotNull(view.GetHook("Hook_Fx"));
        Assert.NotNull(view.CreateOnHook("EF_Any", "Hook_Fx"));
        Assert.Equal(1, view.GetHook("Hook_Fx").childCount);

        view.SetFacing(false);
        Assert.True(view.armature.armature.flipX);
        view.SetVisible(false);
        Assert.False(view.root.gameObject.activeSelf);
    }

    [Fact]
    public void FlickerRunsTheArmatureAlphaDownAndBack()
    {
        DBColor flicker = null;
        GameObjectView view = null;
        // The lambda reads flicker and view when it runs, so assigning them after Boot still
        // reaches it.
        view = Boot(() => { flicker.Update(); view.ApplyColor(); });
        view.LoadPrefab("PF_ViewKey");
        flicker = DBColor.Flickering(view.armatureColor, 1, 0.25F, 1);
        flicker.Start();
        Engine.Step(30);
        // The ranges fit alpha falling linearly from 1 to 0.25 over 60 frames and climbing back.
        // At frame 30 that is 1 - 0.75 × 0.5 = 0.625.
        Assert.InRange(view.armature.color.alphaMultiplier, 0.6f, 0.65f);
        Engine.Step(30);
        Assert.InRange(view.armature.color.alphaMultiplier, 0.25f, 0.27f);
        Engine.Step(30);
        Assert.InRange(view.armature.color.alphaMultiplier, 0.6f, 0.65f);
    }
}
