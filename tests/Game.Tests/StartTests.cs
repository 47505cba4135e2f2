using System;
using System.IO;
using GameBasic;
using Jalderio;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The game started as the player starts it: StartScene with GameMain, in its own data folder.</summary>
public static class GameStart
{
    public static ConsolePlayer Boot(StringWriter output)
    {
        Engine.Reset();
        Engine.ScenesFolder = null;
        Engine.DataFolder = Path.Combine(Path.GetTempPath(), "gamestart-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Engine.DataFolder);
        var player = new ConsolePlayer(output);
        player.Start();
        return player;
    }

    // The game started again in the data folder of the last start, as a second start of the player.
    public static ConsolePlayer Restart(StringWriter output, bool reachable = false)
    {
        string data = Engine.DataFolder;
        Engine.Reset();
        Engine.DataFolder = data;
        if (reachable) Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        var player = new ConsolePlayer(output);
        player.Start();
        return player;
    }

    // A second start on an English save whose first level is done, after the first start saw the welcome.
    public static ConsolePlayer Returning(StringWriter output, float gold = 200)
    {
        var player = Boot(output);
        UserData.instance.LanageIndex = (int)Language.English_US;
        UserData.instance.levelDatas[0].complete = 1;
        UserData.instance.firstGame = false;
        UserData.instance.gold = gold;
        UserData.instance.SaveAsync();
        player.Stop();
        player = Restart(output);
        player.Run("step 2");
        return player;
    }
}

/// <summary>Starts the game data (GameResInfo, UserData) in a fresh data folder.</summary>
public static class GameDataStart
{
    public static string Boot()
    {
        Engine.Reset();
        Engine.DataFolder = Path.Combine(Path.GetTempPath(), "gamedata-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Engine.DataFolder);
        GameResInfo.Init();
        UserData.Init();
        PoolingTask.WaitAll();
        return Path.Combine(Engine.DataFolder, "DefaultUser.json");
    }
}

/// <summary>The game started with the level scenes of Data/Scenes; a level entered through LevelManager.</summary>
public static class LevelStart
{
    public static ConsolePlayer Boot(StringWriter output)
    {
        var player = GameStart.Boot(output);
        Engine.ScenesFolder = Path.Combine(AppContext.BaseDirectory, "Data", "Scenes");
        Assert.True(player.Run("step 3"));
        return player;
    }

    public static void Enter(ConsolePlayer player, string level, int settle = 5)
    {
        LevelManager.instance.LoadLevel(level);
        WaitForLevel(player, level);
        Assert.True(player.Run("step " + settle));
    }

    // Runs player commands separated by ';', each of which must keep the player going.
    public static void Run(ConsolePlayer player, string commands)
    {
        foreach (string line in commands.Split(';'))
            Assert.True(player.Run(line));
    }

    // Steps until the level's scene is active and its player runs.
    public static void WaitForLevel(ConsolePlayer player, string level)
    {
        for (int i = 0; i < 300 && (SceneManager.GetActiveScene().name != level || GameMain.instance.player == null); i++)
            Assert.True(player.Run("step 1"));
    }
}

public class StartTests
{
    [Fact]
    public void PlayerStartsGameMainInStartSceneAndSavesNewUser()
    {
        var output = new StringWriter();
        var player = GameStart.Boot(output);
        Assert.True(player.Run("step 3"));
        Assert.True(player.Run("scene"));
        Assert.True(player.Run("find GameMain"));
        player.Stop();
        Assert.Contains("StartScene", output.ToString());
        Assert.Contains("GameMain (active)", output.ToString());
        Assert.NotNull(GameMain.instance);
        Assert.False(player.Run("quit"));
        var user = JsonUtility.FromJson<UserData>(File.ReadAllText(Path.Combine(Engine.DataFolder, "DefaultUser.json")));
        Assert.Equal(200f, user.gold);
        Assert.Equal(8, user.energy);
        Assert.Equal(0, user.skin);
        Assert.Equal(new[] { 0 }, user.unlockedSkin);
        Assert.Equal(new[] { 0, 1 }, user.unlockedSkill);
        Assert.Equal(GameResInfo.instance.levelInfos.Count, user.levelDatas.Count);
        Assert.All(user.levelDatas, d => Assert.Equal(d.id == "A0-1", d.unlock));
        Assert.Equal("A0-1", user.levelDatas[0].id);
    }

    [Fact]
    public void NewGameClearsA0_1AndOpensWorldOneWithA1_1Unlocked()
    {
        var output = new StringWriter();
        var player = LevelStart.Boot(output);
        LevelStart.Run(player, "click Btn_Enter");
        LevelStart.WaitForLevel(player, "A0-1");
        // Stomp the mob that walks up, then run left to the gem and through the gate it opens.
        LevelStart.Run(player, "step 52;press Jump;step 20;release Jump;step 130;axis Horizontal -1;step 220;axis Horizontal 0");
        Assert.True(UserData.instance.GetLevelData("A1-1").unlock);
        LevelStart.Run(player, "click Btn_MainMenu;step 60;choose Scroll 1;step 100");
        Assert.NotNull(GameObject.Find("WorldItem_2/Lock"));
        Assert.Null(GameObject.Find("WorldItem_1/Lock"));                // world 1's lock has faded
        LevelStart.Run(player, "click WorldItem_1;step 30;click Btn_A1-1;step 30;click Btn_Normal");
        LevelStart.WaitForLevel(player, "A1-1");
        Assert.Equal("A1-1", SceneManager.GetActiveScene().name);
        Assert.DoesNotContain("error:", output.ToString());
    }
}
