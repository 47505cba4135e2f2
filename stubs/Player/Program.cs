// The console player: plays the engine's part for the game. It makes the start scene active,
// creates its one object GameMain, runs the frame loop and reads one command a line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--scenes") Engine.ScenesFolder = Path.GetFullPath(args[++i]);
            else if (args[i] == "--data") Engine.DataFolder = Path.GetFullPath(args[++i]);
        }
        var player = new ConsolePlayer(Console.Out);
        player.Start();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (!player.Run(line)) break;
        }
        player.Stop();
        return 0;
    }
}

/// <summary>The player's part of the engine: the start and the commands.</summary>
public class ConsolePlayer
{
    readonly TextWriter output;

    public ConsolePlayer(TextWriter output)
    {
        this.output = output;
    }

    public void Start()
    {
        Engine.Boot(GameMain.START_SCENE, () => new GameObject("GameMain").AddComponent<GameMain>());
    }

    public void Stop()
    {
        // Saves queued on the background worker are written before the player ends.
        GameBasic.PoolingTask.WaitAll();
    }

    /// <summary>Runs one command line; false once the player should stop.</summary>
    public bool Run(string line)
    {
        var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        string arg = words.Length > 1 ? string.Join(" ", words.Skip(1)) : null;
        switch (words[0])
        {
            case "quit":
                return false;
            case "step":
                int frames = 1;
                if (arg != null && !int.TryParse(arg, out frames)) { Error("step takes a number of frames"); break; }
                Engine.Step(frames);
                break;
            case "scene":
                output.WriteLine(SceneManager.GetActiveScene().name);
                break;
            case "find":
                Find(arg);
                break;
            case "press":
            case "release":
                Button(words, words[0] == "press");
                break;
            case "axis":
                Axis(words);
                break;
            default:
                Error("unknown command: " + words[0]);
                break;
        }
        return !Engine.QuitRequested;
    }

    // The input manager's buttons (Jump, Grab, Skill_0 ...): held from the next frame until released.
    void Button(string[] words, bool down)
    {
        if (words.Length != 2) { Error(words[0] + " takes a button name"); return; }
        InputDevice.SetButton(words[1], down);
    }

    // An axis (Horizontal, Vertical) holds its value until set again.
    void Axis(string[] words)
    {
        float value = 0;
        if (words.Length != 3 || !float.TryParse(words[2], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value))
        { Error("axis takes a name and a value"); return; }
        InputDevice.SetAxis(words[1], value);
    }

    void Find(string name)
    {
        var found = Engine.AllLiveObjects.Where(g => Matches(g, name)).ToList();
        if (found.Count == 0) { Error("no object named " + name); return; }
        foreach (var g in found)
            output.WriteLine(PathOf(g.transform) + (g.activeInHierarchy ? " (active)" : " (inactive)"));
    }

    protected static bool Matches(GameObject g, string name)
    {
        if (name == null) return false;
        string path = PathOf(g.transform);
        return g.name == name || path == name || path.EndsWith("/" + name);
    }

    protected static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    protected void Error(string message)
    {
        output.WriteLine("error: " + message);
    }
}
