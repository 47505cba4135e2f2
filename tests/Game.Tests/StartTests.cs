using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The game started as the player starts it: StartScene with GameMain, in its own data folder.</summary>
public static class GameStart
{
    public static ConsolePlayer Boot(StringWriter output)
    {
        Engine.Reset();
        Engine.DataFolder = Path.Combine(Path.GetTempPath(), "gamestart-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Engine.DataFolder);
        var player = new ConsolePlayer(output);
        player.Start();
        return player;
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
        string save = File.ReadAllText(Path.Combine(Engine.DataFolder, "DefaultUser.json"));
        Assert.Contains("\"gold\": 200", save);
        Assert.False(player.Run("quit"));
    }
}
