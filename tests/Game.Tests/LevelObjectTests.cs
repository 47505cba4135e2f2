/*
 * Boots small scenes from the test output's Data folder and steps the engine frame by frame to
 * check the level's decorative objects. These are a rotating spinner, drifting and wrapping
 * clouds, a background dragged behind the main menu, self-destroying particles, a delayed ambient
 * sound, and a loaded prefab and walker with DragonBones armatures. Each test starts from
 * Engine.Reset. xUnit calls Dispose after each test, so the next one starts with no scenes folder
 * left over from this one.
 */
using System;
using System.IO;
using DragonBones;
using UnityEngine;
using Xunit;

// The menus' background scene, Data/Scenes/BackGround.scene; the debug scripts' own scene and the
// prefab and skeleton they load are in Data/ObjectsRes.
public class LevelObjectTests : IDisposable
{
    /// <summary>
    /// Resets the engine first so no objects from an earlier test remain, then boots the named
    /// scene from Data/&lt;folder&gt; with an empty setup callback; the defaults load the
    /// background scene.
    /// </summary>
    static void Boot(string scene = "BackGround", string folder = "Scenes")
    {
        Engine.Reset();
        Engine.ScenesFolder = Path.Combine(AppContext.BaseDirectory, "Data", folder);
        Engine.Boot(scene, () => { });
    }

    public void Dispose()
    {
        Engine.ScenesFolder = null;
        Engine.Reset();
    }

    [Fact]
    public void RotationTurnsAndCloudsDriftAndWrap()
    {
        Boot();
        Engine.Step(9);
        // Checked to one decimal place after 9 frames.
        Assert.Equal(75f, GameObject.Find("Spinner").transform.eulerAngles.y, 1);
        Engine.Step(21);
        // 30 frames in all by now (9 + 21).
        Assert.Equal(5f, GameObject.Find("Cloud").transform.position.x, 3);
        Assert.Equal(2f, GameObject.Find("Cloud").transform.position.y);
        // Past x 34 in its first frame: back to x 1.3 with y reset, then 29 frames of drift.
        Assert.Equal(1.3f + 29f / 6f, GameObject.Find("CloudAtEdge").transform.position.x, 3);
        // Worked: 1.3 + 29/6 ≈ 6.133, a drift of 1/6 unit per frame.
        Assert.Equal(0f, GameObject.Find("CloudAtEdge").transform.position.y);
    }

    [Fact]
    public void BackGroundBehindTheMainMenuMovesAgainstAMouseDragAndStaysInsideItsEdges()
    {
        var log = new StringWriter();
        var player = GameStart.Returning(log);
        // Set after GameStart.Returning and before the script runs, so the background scene the
        // menu loads is read from Data/Scenes.
        Engine.ScenesFolder = Path.Combine(AppContext.BaseDirectory, "Data", "Scenes");
        LevelStart.Run(player, "click Btn_Enter;step 60;drag 800 500 600 500 4;step 6");
        Assert.Equal("BackGround", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // An empty log means the command script ran without writing anything.
        Assert.Equal("", log.ToString());
        // Dragging left moves it right: 4 drag events of 30 * 1/60.
        Assert.Equal(2f, GameObject.Find("BackGround").transform.position.x, 3);
        // Compared exactly: this object is held at x 29.9 instead of moving with the drag.
        Assert.Equal(new Vector3(29.9f, 0f, 0f), GameObject.Find("BackGroundAtEdge").transform.position);
    }

    [Fact]
    public void ParticlesOnceStoppedDestroyTheirObject()
    {
        Boot();
        Engine.Step(25);
        // Between 25 and 45 frames the particles stop and their object is destroyed.
        Assert.NotNull(GameObject.Find("Fx"));
        Engine.Step(20);
        Assert.Null(GameObject.Find("Fx"));
    }

    [Fact]
    public void AmbientSoundStartsAfterItsDelay()
    {
        Boot();
        var wind = GameObject.Find("Wind").GetComponent<AudioSource>();
        Engine.Step(50);
        // Not yet playing after 50 frames; playing by 65.
        Assert.False(wind.isPlaying);
        Engine.Step(15);
        Assert.True(wind.isPlaying);
    }

    [Fact]
    public void LoadedPrefabIsPlacedAndRuns()
    {
        Boot("Objects", "ObjectsRes");
        // One frame is enough for the prefab to be cloned under Spawn at (5, 1, 0) and its
        // armature to start "run".
        Engine.Step(1);
        var clone = GameObject.Find("Spawn").transform.Find("PlayerPF(Clone)");
        Assert.Equal(new Vector3(5f, 1f, 0f), clone.position);
        var armature = clone.GetComponentInDirectChildren<UnityArmatureComponent>();
        Assert.Equal("run", armature.animation.lastAnimationState.name);
    }

    [Fact]
    public void WalkerMovesLeftAndLogsItsFrameEvents()
    {
        Boot("Objects", "ObjectsRes");
        var console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        // The finally block restores the console even if a step throws, so the capture never
        // swallows other tests' output.
        try { Engine.Step(60); }
        finally { Console.SetOut(console); }
        // "step" sits at 0.25 s of a 0.5 s loop.
        Assert.Equal(new[] { "step", "step" }, log.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
        // 60 frames are one second: two 0.5 s loops give two "step" events.
        Assert.Equal(-2f, GameObject.Find("Walker").transform.position.x, 1);
    }
}
