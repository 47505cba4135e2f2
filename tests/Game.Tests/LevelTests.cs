/*
 * Plays level A1-1, and a boss copy of it, through scripted console commands. Each test boots a
 * fresh ConsolePlayer and enters a level. It then alternates Run scripts of "axis", "step",
 * "press", "release", "click" and "screen" commands with checks on the hero, the level controller,
 * the camera and the menus. Hero and Pos go through GameMain.instance on every access, so they
 * follow whichever player the current level created. Clearing tests stop the player and parse
 * DefaultUser.json from Engine.DataFolder to check completion, unlocks and counts.
 */
using System;
using System.IO;
using System.Linq;
using Jalderio;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Level A1-1 of tests/Game.Tests/Data/Scenes, entered through LevelManager and played by the player's commands.</summary>
public class LevelTests
{
    /// <summary>
    /// Receives everything the player prints; the "screen" command dumps the UI here for Contains
    /// checks.
    /// </summary>
    readonly StringWriter output = new StringWriter();
    readonly ConsolePlayer player;

    public LevelTests()
    {
        // xUnit builds a new instance per test, so each test boots its own player and output.
        player = LevelStart.Boot(output);
        UserData.instance.guideOnly = false;             // the jump tutorial (TipsGuide_Jump) already seen
    }

    void Enter(string levelId) { LevelStart.Enter(player, levelId); }

    Player Hero { get { return GameMain.instance.player; } }
    Vector3 Pos { get { return Hero.transform.position; } }

    void Run(string commands)
    {
        LevelStart.Run(player, commands);
    }

    [Fact]
    public void PlayerClimbsTheLadderRunsJumpsOverTheTrapAndStopsAtTheWall()
    {
        Enter("A1-1");
        // 43 frames right into the ladder, then 40 frames with no input while it holds the hero.
        Run("axis Horizontal 1;step 43;axis Horizontal 0;step 40");
        Assert.True(Hero.platformer.IsGrabbing());       // held in the ladder for half a second
        Run("axis Vertical 1;step 40");
        Assert.True(Pos.y > 3.5f);                       // up through the one-way platform
        Run("axis Vertical -1;step 80;axis Vertical 0");
        Assert.Equal(0.81f, Pos.y, 2);                   // down through it again, on Ground_0
        Run("axis Horizontal -1;step 20");
        // 20 frames left take the hero off the ladder and back onto the ground before x 3.
        Assert.True(Pos.x < 3 && !Hero.platformer.IsGrabbing() && Hero.platformer.IsOnGround());
        Run("press Jump;step 30");
        Assert.True(Pos.y > 4);
        Run("step 120");
        Assert.Equal(-5.59f, Pos.x, 2);                  // stopped by the wall, the trap jumped over
        Assert.Equal(0.81f, Pos.y, 2);
        Assert.True(Hero.IsAlive() && Hero.platformer.IsOnGround());
    }

    [Fact]
    public void GemMovesCheckPointAndKeyLightsItsIcon()
    {
        Enter("A1-1");
        Run("axis Horizontal 1;step 30");
        // 30 frames right reach the first gem, which also moves the checkpoint to (2, 0.8).
        Assert.Equal(1, LevelCtrl.instance.GetPickedDiamondCount());
        Assert.Equal(new Vector3(2, 0.8f, 0), LevelCtrl.instance.GetCheckPoint().transform.position);
        Run("step 70;screen");
        // The quotes are part of the search, so it matches the full text of one label.
        Assert.Contains("\"1/2\"", output.ToString());
        Assert.Single(Hero.keyPicked);
        Assert.Equal(1f, GameObject.Find("Img_BossKey_0").GetComponent<Image>().color.a);
    }

    [Fact]
    public void TrapKillsRevivesAtCheckPointOnceThenShowsDiePanel()
    {
        Enter("A1-1");
        // The hero has one revive: after it reviveChance is 0, and a second death opens the die
        // panel instead.
        Run("axis Horizontal -1;step 40");
        Assert.True(Hero.IsDead());
        // Still dead 50 frames later and alive 20 frames after that.
        Run("axis Horizontal 0;step 50");
        Assert.True(Hero.IsDead());                      // revived after a second
        Run("step 20");
        Assert.False(Hero.IsDead());
        Assert.True(Math.Abs(Pos.x) < 0.2f && Pos.y > 0.8f);  // at the first checkpoint, the start
        Assert.Equal(0, Hero.reviveChance);
        Assert.False(LevelCtrl.instance.gamePlayMenu.pdPanel.activeSelf);
        Run("step 60;axis Horizontal -1;step 40;step 120");
        Assert.True(Hero.IsDead());
        Assert.True(LevelCtrl.instance.gamePlayMenu.pdPanel.activeSelf);
    }

    [Fact]
    public void FallingOutOfTheWorldKillsAndRevivesAtTheGem()
    {
        Enter("A1-1");
        // 130 frames right run past the gem and off Ground_0; 30 more frames without input leave
        // the hero falling below y 0.
        Run("axis Horizontal 1;step 130;axis Horizontal 0;step 30");
        Assert.True(Pos.y < 0 && Hero.IsAlive());        // off the edge of Ground_0, into the gap
        Run("step 50");
        Assert.True(Hero.IsDead());
        Run("step 70");
        Assert.True(Hero.IsAlive());
        // Compared exactly, so the revive places the hero right on the moved checkpoint.
        Assert.Equal(new Vector3(2, 0.8f, 0), Pos);      // the checkpoint the first gem moved
    }

    [Fact]
    public void LastGemOpensGatePansCameraAndGateCompletesTheLevel()
    {
        Enter("A1-1");
        var gate = LevelCtrl.instance.gate;
        var cam = GameMain.instance.camCtrl;
        // This path picks both gems; the gate opens only in the last 25 frames, once the second
        // gem is taken.
        Run("axis Horizontal 1;step 38;axis Horizontal 0;step 40;axis Vertical 1;step 25");
        Assert.False(gate.IsOpened());
        Run("step 25");
        Assert.True(gate.IsOpened());
        // Opening the gate hands the camera's trace target to the gate; going back down the ladder
        // returns it to the hero.
        Assert.Same(gate.transform, cam.trace.target);
        Run("step 60");
        Assert.True(cam.transform.position.x > 12);      // the view is at the gate
        Run("axis Vertical -1;step 80;axis Vertical 0");
        Assert.Same(Hero.transform, cam.trace.target);
        // Goes down, runs right, holds Jump for 150 frames, then runs left into the gate, which
        // ends the level.
        Run("axis Horizontal 1;step 70;press Jump;step 150;release Jump;axis Horizontal -1;step 90;step 120");
        Assert.False(LevelManager.instance.IsCurrentLevelRunning());
        player.Stop();
        var save = System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(Path.Combine(Engine.DataFolder, "DefaultUser.json")));
        // First throws if no entry has the id, so a missing level fails the test instead of
        // reading null.
        Func<string, System.Text.Json.Nodes.JsonNode> level = id => save["levelDatas"].AsArray().First(l => (string)l["id"] == id);
        Assert.Equal(1, (int)level("A1-1")["complete"]);
        // completeTime is only checked to fall within a plausible range of seconds.
        Assert.InRange((float)level("A1-1")["completeTime"], 5f, 20f);
        Assert.True((bool)level("A1-2")["unlock"] && (bool)level("A1-1challenge")["unlock"]);
        Assert.False((bool)level("A1-2challenge")["unlock"]);
        Assert.Equal(1, (int)save["levelCompleteCount"][1]);
        Assert.True(LevelManager.instance.levels["A1-1"].reward.gold > 0);
    }

    [Fact]
    public void ReplayedClearWithoutAdsShowsItsOwnTime()
    {
        // The gate test's clearing route, with its two 25-frame climbs merged into one of 50 and
        // the input released at the end.
        const string clear = "axis Horizontal 1;step 38;axis Horizontal 0;step 40;axis Vertical 1;step 50;axis Vertical -1;step 80;axis Vertical 0;axis Horizontal 1;step 70;press Jump;step 150;release Jump;axis Horizontal -1;step 90;step 120;axis Horizontal 0";
        Enter("A1-1");
        var menu = Jalderio.UI.UIGamePlayMenu.instance;
        // Set before the first clear so both clears take the no-ads path.
        menu._HaveAds = false;
        Run(clear + ";step 100");                        // the count-up ends and keeps its time
        string first = menu.lcCompleteTxt.text;
        Run("click CompletePanel/Btn_Replay");
        // Replay reloads the level; waiting for it makes the second script run in the new A1-1.
        LevelStart.WaitForLevel(player, "A1-1");
        Run("step 300;" + clear + ";step 100");
        // The two texts differ, so each clear shows its own time and not the first one's.
        Assert.NotEqual(first, menu.lcCompleteTxt.text);
    }

    [Fact]
    public void BossLevelGateOpensOnlyByCallAndItsClearUnlocksTheSkill()
    {
        string scenes = Path.Combine(Engine.DataFolder, "Scenes");
        Directory.CreateDirectory(scenes);
        // File.Copy does not overwrite, so this needs a data folder without an earlier
        // A1-Boss.scene.
        File.Copy(Path.Combine(Engine.ScenesFolder, "A1-1.scene"), Path.Combine(scenes, "A1-Boss.scene"));
        Engine.ScenesFolder = scenes;
        Enter("A1-Boss");
        Run("axis Horizontal 1;step 38;axis Horizontal 0;step 40;axis Vertical 1;step 50");
        Assert.Equal(2, LevelCtrl.instance.GetPickedDiamondCount());
        Assert.False(LevelCtrl.instance.gate.IsOpened());   // gems do not open a boss level's gate
        LevelCtrl.instance.OpenGate();                      // as the boss's death does
        Run("axis Vertical -1;step 80;axis Vertical 0;axis Horizontal 1;step 70;press Jump;step 150;release Jump;axis Horizontal -1;step 90;step 120");
        Assert.False(LevelManager.instance.IsCurrentLevelRunning());
        player.Stop();
        var save = System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(Path.Combine(Engine.DataFolder, "DefaultUser.json")));
        // Skill id 2 must be among the unlocked skills written to the save.
        Assert.Contains(2, save["unlockedSkill"].AsArray().Select(n => (int)n));
    }
}
