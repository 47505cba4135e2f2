/*
 * Plays scenes A1-2 and A1-Boss through LevelStart with console input and checks bubbles and the
 * boss by position, velocity, UI text and animation state after fixed frame counts. Each test
 * calls Enter first, which boots a console player writing to output and enters the level. Run then
 * feeds that player commands separated by semicolons, such as axis, press, release and step.
 * Frames are 1/60 s, so step 60 is one second of game time, which is how the timed checks line up
 * with bubble lifetimes and the boss's stages.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Jalderio;
using UnityEngine;
using Xunit;

/// <summary>Magic bubbles (scene A1-2) and the bubble boss (scene A1-Boss) of tests/Game.Tests/Data/Scenes, entered through LevelManager.</summary>
public class BubbleTests
{
    readonly StringWriter output = new StringWriter();
    ConsolePlayer player;
    void Enter(string level, int skill = 0)
    {
        player = LevelStart.Boot(output);
        // The skill is written to UserData before LevelStart.Enter, so the level starts with it
        // already set.
        UserData.instance.playerCurrentSkill = skill;
        LevelStart.Enter(player, level);
    }

    /// <summary>
    /// Hero and Pos read GameMain.instance on every use, so they follow the current player instead
    /// of a player captured at the start.
    /// </summary>
    Player Hero { get { return GameMain.instance.player; } }
    Vector3 Pos { get { return Hero.transform.position; } }

    void Run(string commands)
    {
        LevelStart.Run(player, commands);
    }

    static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

    /// <summary>
    /// Scans every live object on each call, so it sees the scene's own bubbles as well as spawned
    /// clones.
    /// </summary>
    List<MagicBubble> Bubbles() { return Engine.AllLiveObjects.Select(g => g.GetComponent<MagicBubble>()).Where(b => b != null).ToList(); }

    /// <summary>
    /// Holds right and steps one frame at a time until x is reached, giving up after 300 frames. It
    /// then releases the axis and lets 10 frames settle.
    /// </summary>
    void WalkRightTo(float x)
    {
        Run("axis Horizontal 1");
        for (int i = 0; i < 300 && Pos.x < x; i++)
            Run("step 1");
        Run("axis Horizontal 0;step 10");
    }

    [Fact]
    public void SkillBubbleTakesOneTrapHitForThePlayer()
    {
        Enter("A1-2", Player.SKILL_MagicBubble);
        // The skill button is held for 2 frames, and 20 more frames let the bubble form around the
        // passenger.
        Run("press Skill_0;step 2;release Skill_0;step 20");
        MagicBubble bubble = Hero.passenger.GetBubble();
        Assert.Equal(Hero.passenger.transform, bubble.transform.parent);
        Run("axis Horizontal -1;step 40");
        // The trap broke the bubble and knocked the player back, alive.
        Assert.False(Hero.IsDead() || Hero.passenger.IsInBubble());
        Assert.True(Pos.x > -3.3f);
        Run("step 30");
        Assert.True(bubble == null);
        Assert.True(Hero.IsDead());                      // the next touch kills
    }

    [Fact]
    public void GeneratorBubbleCountsDownAndBurstsByTime()
    {
        Enter("A1-2");
        WalkRightTo(3.6f);
        var text = Find<UnityEngine.UI.Text>("TextTime");
        Assert.Equal("2", text.text);
        // A bubble with lifeTimeMax 2 shows "2" at first, "1" after 60 frames and is gone after
        // 120 frames.
        Run("axis Vertical 1;step 2;axis Vertical 0;step 30");
        Assert.True(Hero.passenger.IsInBubble());
        Assert.Equal(2f, Hero.passenger.GetBubble().lifeTimeMax);
        Assert.Equal("2", text.text);
        Run("step 60");
        Assert.Equal("1", text.text);
        Run("step 60");
        Assert.False(Hero.passenger.IsInBubble());
        Run("step 20");
        Assert.DoesNotContain(Bubbles(), b => b.name == "MagicBubble(Clone)" && b.transform.parent == Hero.passenger.transform);
    }

    [Fact]
    public void PushedBubbleRollsOnAndBurstsOnTheMonster()
    {
        Enter("A1-2");
        var pushed = Find<MagicBubble>("Bubble_Push");
        WalkRightTo(8.5f);
        // 6 units per second is about 0.1 unit per frame, which is the speed the assertion expects
        // while the bubble rolls on.
        Assert.True(pushed.transform.position.x > 9.5f);
        Assert.Equal(new Vector2(6, 0), pushed.GetComponent<Rigidbody2D>().velocity);
        Run("step 40");
        Assert.False(pushed.IsAlive());                  // the monster at x 15
        Run("step 20");
        Assert.True(pushed == null);
    }

    [Fact]
    public void PushedBubbleHoldsStillOnceItTakesAPassenger()
    {
        Enter("A1-2");
        var pushed = Find<MagicBubble>("Bubble_Push");
        WalkRightTo(8.5f);
        Hero.passenger.CaptureBubble(pushed);            // as the passenger's trigger does
        Run("step 2");
        Assert.Equal(Vector2.zero, pushed.GetComponent<Rigidbody2D>().velocity);
    }

    [Fact]
    public void ShooterBubblesRiseAndBurstOnTheTrapAbove()
    {
        Enter("A1-2");
        // Waits up to 120 frames for the first shot clone, then steps one more frame so that its
        // velocity has been set.
        for (int i = 0; i < 120 && !Bubbles().Any(b => b.name == "MagicBubble(Clone)"); i++)
            Run("step 1");
        Run("step 1");
        MagicBubble shot = Bubbles().Single(b => b.name == "MagicBubble(Clone)");
        Assert.Equal(new Vector2(0, 8), shot.GetComponent<Rigidbody2D>().velocity);
        Assert.Equal(20f, shot.transform.position.x);
        Run("step 20");
        Assert.False(shot.IsAlive());
        // The shot is expected to burst on the trap while its lifetime still has time left, which
        // shows that the trap and not the timeout ended it.
        Assert.True(shot.transform.position.y > 4.4f && shot.GetLifetimeRemain() > 0);
    }

    [Fact]
    public void BossSleepsJumpsAtThePlayerShedsAChildAndResetsWhenThePlayerDies()
    {
        Enter("A1-Boss");
        var boss = Find<MobBubble>("MobBubble");
        Run("step 60");
        Assert.Equal(new Vector3(12, 1.51f, 0), boss.transform.position);
        Assert.Equal("sleep", boss.view.armature.animation.lastAnimationState.name);
        WalkRightTo(4.3f);
        Run("step 30");
        Assert.Equal("jump", boss.view.armature.animation.lastAnimationState.name);
        Assert.True(boss.transform.position.y > 3);
        Assert.Single(boss.bubbleChildren);
        Assert.True(boss.transform.localScale.x < 2);    // smaller by the bubble it shed
        for (int i = 0; i < 90 && !Hero.IsDead(); i++)
            Run("step 1");
        Assert.True(Hero.IsDead());                      // landed on the player
        Run("step 5");
        Assert.Empty(boss.bubbleChildren);
        Assert.Equal(2f, boss.transform.localScale.x);
        Run("step 220");
        Assert.False(Hero.IsDead());
        Assert.Equal(12f, boss.transform.position.x, 0);  // jumped back home to sleep
        Assert.Equal("sleep", boss.view.armature.animation.lastAnimationState.name);
    }

    [Fact]
    public void BossLosesLifeWithItsChildrenChangesStageAndOpensTheGateWhenItDies()
    {
        Enter("A1-Boss");
        var boss = Find<MobBubble>("MobBubble");
        var hitPoint = boss.transform.Find("HitPoint").gameObject;
        Run("step 150");
        Assert.False(hitPoint.activeSelf);               // hit only in the final stage
        for (int i = 0; i < 6; i++)
        {
            // Each child is registered with the boss and killed one frame later. The test expects
            // the boss's life to reach 1 after six such kills.
            var child = UnityEngine.Object.Instantiate(boss.childPrefab);
            child.master = boss;
            boss.bubbleChildren.Add(child);
            Run("step 1");
            child.Kill();
            Run("step 10");
        }
        Assert.Equal(1f, boss.Life);
        Run("step 130");
        Assert.True(hitPoint.activeSelf);
        Assert.False(LevelCtrl.instance.gate.IsOpened());
        boss.Kill();
        Run("step 30");
        Assert.Equal("die", boss.view.armature.animation.lastAnimationState.name);
        Run("step 40");
        Assert.True(boss == null && LevelCtrl.instance.gate.IsOpened());
        Assert.True(TextContentManager.storyInstance.gameObject.activeSelf);
    }

    [Fact]
    public void CamBoundSetsTheCameraAreaAndThunderStrikesOnItsOwn()
    {
        Enter("A1-Boss");
        Rect area = GameMain.instance.camCtrl.area;
        // The area spans x from -10 to 30 and y from -3 to 13.
        Assert.Equal(new[] { -10f, -3f, 40f, 16f }, new[] { area.x, area.y, area.width, area.height });
        var thunder = GameMain.instance.weatherThunder;
        Transform hook = thunder.transform.Find("HookThunder");
        var bloom = GameMain.instance.camCtrl.mainCamBloom;
        int strikes = 0;
        thunder.onThunderStart += () => strikes++;
        Run("step 60");
        Assert.Equal(1, strikes);                        // the boss's first stage change
        Assert.Equal(1, hook.childCount);
        Assert.True(bloom.enabled && bloom.threshold == 0.8f && bloom.intensity < 0.5f);
        // By now 160 frames, about 2.7 s, have passed since the start, which is past the strike's
        // 2 s, so its object under the hook is gone.
        Run("step 100");
        Assert.Equal(0, hook.childCount);                // gone after its 2 s
        Assert.Equal(0f, bloom.intensity);
        // By 210 frames, or 3.5 s, the second strike has happened without a further stage change,
        // which shows that thunder also strikes on its own.
        Run("step 50");
        Assert.Equal(2, strikes);                        // on its own, 3 s after the start
        Assert.Equal(1, hook.childCount);
    }
}
