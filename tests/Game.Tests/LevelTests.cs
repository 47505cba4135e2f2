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
    readonly StringWriter output = new StringWriter();
    readonly ConsolePlayer player;

    public LevelTests()
    {
        player = GameStart.Boot(output);
        Engine.ScenesFolder = Path.Combine(AppContext.BaseDirectory, "Data", "Scenes");
        player.Run("step 3");
        LevelManager.instance.LoadLevel("A1-1");
        for (int i = 0; i < 300 && (GameMain.instance.player == null || LevelCtrl.instance == null); i++)
            player.Run("step 1");
        Run("step 5");
    }

    Player Hero { get { return GameMain.instance.player; } }
    Vector3 Pos { get { return Hero.transform.position; } }

    void Run(string commands)
    {
        foreach (string line in commands.Split(';'))
            Assert.True(player.Run(line));
    }

    // Up the ladder to the gem on the one-way platform, and down again.
    void ClimbForUpperGem()
    {
        Run("axis Horizontal 1;step 38;axis Horizontal 0;step 40;axis Vertical 1;step 50;axis Vertical -1;step 80;axis Vertical 0");
    }

    [Fact]
    public void PlayerRunsJumpsLandsAndClimbsTheLadder()
    {
        Run("axis Horizontal -1;step 10");
        Assert.True(Pos.x < -0.5f && Hero.platformer.IsOnGround());
        Run("axis Horizontal 0;press Jump;step 30");
        Assert.True(Pos.y > 4 && !Hero.platformer.IsOnGround());
        Run("release Jump;step 90");
        Assert.Equal(0.81f, Pos.y, 2);                   // back on Ground_0
        Assert.True(Hero.platformer.IsOnGround());
        Run("axis Horizontal 1;step 43;axis Horizontal 0;step 40");
        Assert.True(Hero.platformer.IsGrabbing());       // held in the ladder for half a second
        Run("axis Vertical 1;step 40");
        Assert.True(Pos.y > 3.5f);                       // up through the one-way platform
        Run("axis Vertical 0;step 10");
        Assert.True(Hero.platformer.IsGrabbing());
    }

    [Fact]
    public void GemMovesCheckPointAndKeyLightsItsIcon()
    {
        Run("axis Horizontal 1;step 30");
        Assert.Equal(1, LevelCtrl.instance.GetPickedDiamondCount());
        Assert.Equal(new Vector3(2, 0.8f, 0), LevelCtrl.instance.GetCheckPoint().transform.position);
        Run("step 70;screen");
        Assert.Contains("\"1/2\"", output.ToString());
        Assert.Single(Hero.keyPicked);
        Assert.Equal(1f, GameObject.Find("Img_BossKey_0").GetComponent<Image>().color.a);
    }

    [Fact]
    public void TrapKillsRevivesAtCheckPointOnceThenShowsDiePanel()
    {
        Run("axis Horizontal -1;step 40");
        Assert.True(Hero.IsDead());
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
        Run("axis Horizontal 1;step 130;axis Horizontal 0;step 30");
        Assert.True(Pos.y < 0 && Hero.IsAlive());        // off the edge of Ground_0, into the gap
        Run("step 50");
        Assert.True(Hero.IsDead());
        Run("step 70");
        Assert.True(Hero.IsAlive());
        Assert.Equal(new Vector3(2, 0.8f, 0), Pos);      // the checkpoint the first gem moved
    }

    [Fact]
    public void LastGemOpensGatePansCameraAndGateCompletesTheLevel()
    {
        var gate = LevelCtrl.instance.gate;
        var cam = GameMain.instance.camCtrl;
        Run("axis Horizontal 1;step 38;axis Horizontal 0;step 40;axis Vertical 1;step 25");
        Assert.False(gate.IsOpened());
        Run("step 25");
        Assert.True(gate.IsOpened());
        Assert.Same(gate.transform, cam.trace.target);
        Run("step 60");
        Assert.True(cam.transform.position.x > 12);      // the view is at the gate
        Run("axis Vertical -1;step 80;axis Vertical 0");
        Assert.Same(Hero.transform, cam.trace.target);
        Run("axis Horizontal 1;step 70;press Jump;step 150;release Jump;axis Horizontal -1;step 90;step 120");
        Assert.False(LevelManager.instance.IsCurrentLevelRunning());
        player.Stop();
        var save = System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(Path.Combine(Engine.DataFolder, "DefaultUser.json")));
        Func<string, System.Text.Json.Nodes.JsonNode> level = id => save["levelDatas"].AsArray().First(l => (string)l["id"] == id);
        Assert.Equal(1, (int)level("A1-1")["complete"]);
        Assert.InRange((float)level("A1-1")["completeTime"], 5f, 20f);
        Assert.True((bool)level("A1-2")["unlock"] && (bool)level("A1-1challenge")["unlock"]);
        Assert.False((bool)level("A1-2challenge")["unlock"]);
        Assert.Equal(1, (int)save["levelCompleteCount"][1]);
        Assert.True(LevelManager.instance.levels["A1-1"].reward.gold > 0);
    }
}
