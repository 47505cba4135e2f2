// The console player: plays the engine's part for the game. It makes the start scene active,
// creates its one object GameMain, runs the frame loop and reads one command a line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public static class Program
{
    public static int Main(string[] args)
    {
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--scenes") Engine.ScenesFolder = Path.GetFullPath(args[++i]);
            else if (args[i] == "--data") Engine.DataFolder = Path.GetFullPath(args[++i]);
        }
        // Unity's Application.isMobilePlatform is read-only and reports the device the game runs
        // on, but this player sets it from the --mobile flag, so a desktop run can take the mobile
        // path when GameMain.Awake reads it to choose the platform type.
        Application.isMobilePlatform = args.Contains("--mobile");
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
            case "drag":
                Drag(words);
                break;
            case "press":
            case "release":
                Button(words, words[0] == "press");
                break;
            case "axis":
                Axis(words);
                break;
            case "screen":
                foreach (var root in Engine.AllLiveObjects.Where(g => g.transform.parent == null && g.activeInHierarchy).ToList())
                    ShowScreen(root.transform);
                break;
            case "click":
                var button = One<Button>(arg);
                if (button == null) break;
                if (!button.IsActive() || !button.IsInteractable()) { Error(arg + " can't be clicked"); break; }
                button.Press();
                break;
            case "toggle":
                if (words.Length != 3 || (words[2] != "on" && words[2] != "off")) { Error("toggle takes NAME on|off"); break; }
                var toggle = One<Toggle>(words[1]);
                if (toggle == null) break;
                if (!toggle.IsActive() || !toggle.IsInteractable()) { Error(words[1] + " can't be clicked"); break; }
                toggle.isOn = words[2] == "on";
                break;
            case "choose":
                int index;
                if (words.Length != 3 || !int.TryParse(words[2], out index)) { Error("choose takes NAME N"); break; }
                Choose(words[1], index);
                break;
            case "key":
                KeyCode key;
                if (arg == null || !Enum.TryParse(arg, true, out key) || !Enum.IsDefined(typeof(KeyCode), key)) { Error("no key " + arg); break; }
                InputDevice.PressKeyOneFrame(key);
                break;
            default:
                Error("unknown command: " + words[0]);
                break;
        }
        return !Engine.QuitRequested;
    }

    /// <summary>drag X1 Y1 X2 Y2 [FRAMES]: a left-button mouse drag in screen pixels (origin bottom-left) over the coming frames.</summary>
    void Drag(string[] words)
    {
        var n = new float[] { 0, 0, 0, 0, 1 };
        bool ok = words.Length == 5 || words.Length == 6;
        for (int i = 1; ok && i < words.Length; i++)
            ok = float.TryParse(words[i], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out n[i - 1]);
        if (!ok) { Error("drag takes X1 Y1 X2 Y2 [FRAMES]"); return; }
        InputDevice.Drag(new Vector2(n[0], n[1]), new Vector2(n[2], n[3]), (int)n[4]);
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

    // Prints each active object that shows UI, indented by its depth below the shallowest one shown;
    // a button's or toggle's label is shown on its line, not as a Text line of its own.
    void ShowScreen(Transform root)
    {
        var shown = new List<(int depth, string line)>();
        var labels = new HashSet<Text>();
        Collect(root, 0, shown, labels);
        int top = shown.Count > 0 ? shown.Min(s => s.depth) : 0;
        foreach (var (depth, line) in shown)
            output.WriteLine(new string(' ', 2 * (depth - top)) + line);
    }

    static void Collect(Transform t, int depth, List<(int, string)> shown, HashSet<Text> labels)
    {
        string line = Describe(t.gameObject, labels);
        if (line != null) shown.Add((depth, line));
        foreach (Transform child in t)
            if (child.gameObject.activeSelf) Collect(child, depth + 1, shown, labels);
    }

    static string Describe(GameObject g, HashSet<Text> labels)
    {
        string kind = null, label = null;
        Selectable selectable = null;
        Text text = g.GetComponent<Text>();
        if (text != null && !text.enabled) text = null;
        var dropdown = g.GetComponent<Dropdown>();
        var toggle = g.GetComponent<Toggle>();
        var button = g.GetComponent<Button>();
        var scroller = g.GetComponent<UIVerticalScroller>();
        var snap = g.GetComponent<HorizontalScrollSnap>();
        if (button != null) { kind = "Button"; selectable = button; text = g.GetComponentInChildren<Text>(); }
        else if (toggle != null) { kind = "Toggle " + (toggle.isOn ? "on" : "off"); selectable = toggle; text = g.GetComponentInChildren<Text>(); }
        else if (dropdown != null) { kind = "Dropdown " + dropdown.value; selectable = dropdown; text = dropdown.captionText; }
        else if (scroller != null) kind = "Scroller " + scroller.GetResultsIndex();
        else if (snap != null) kind = "ScrollSnap page " + snap.CurrentPage;
        else if (text != null) { if (labels.Contains(text)) return null; kind = "Text"; }
        else if (g.GetComponent<Image>() != null) kind = "Image";
        if (kind == null) return null;
        if (text != null && selectable != null) labels.Add(text);
        if (text != null && text.text.Length > 0) label = " \"" + text.text.Replace("\n", "\\n") + "\"";
        string off = selectable != null && (!selectable.IsActive() || !selectable.IsInteractable()) ? " (off)" : "";
        return g.name + " [" + kind + "]" + label + off;
    }

    // The one active object named NAME (or whose path ends with it) that has a T; an error when none or several.
    T One<T>(string name) where T : Component
    {
        var found = Engine.AllLiveObjects.Where(g => g.activeInHierarchy && Matches(g, name))
            .Select(g => g.GetComponent<T>()).Where(c => c != null).ToList();
        if (found.Count == 1) return found[0];
        if (found.Count == 0) Error("no active " + typeof(T).Name + " named " + name);
        else Error("several " + typeof(T).Name + "s named " + name + ": " + string.Join(", ", found.Select(c => PathOf(c.transform))));
        return null;
    }

    // A Dropdown's value, a UIVerticalScroller's index or a HorizontalScrollSnap's page.
    void Choose(string name, int index)
    {
        var found = Engine.AllLiveObjects.Where(g => g.activeInHierarchy && Matches(g, name)
            && (g.GetComponent<Dropdown>() != null || g.GetComponent<UIVerticalScroller>() != null || g.GetComponent<HorizontalScrollSnap>() != null)).ToList();
        if (found.Count != 1)
        {
            Error(found.Count == 0 ? "no active Dropdown or scroller named " + name : "several objects named " + name + ": " + string.Join(", ", found.Select(g => PathOf(g.transform))));
            return;
        }
        var dropdown = found[0].GetComponent<Dropdown>();
        if (dropdown != null)
        {
            if (!dropdown.IsActive() || !dropdown.IsInteractable()) { Error(name + " can't be clicked"); return; }
            dropdown.value = index;
        }
        else if (found[0].GetComponent<UIVerticalScroller>() != null)
            found[0].GetComponent<UIVerticalScroller>().SnapToElement(index);
        else
            found[0].GetComponent<HorizontalScrollSnap>().GoToScreen(index);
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
