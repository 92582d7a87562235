/*
 * Drives a headless run of the game from typed commands. Start resets engine and game state,
 * points the engine at the asset folder and the save folder, registers the scene and prefab
 * builders and opens the home page. Run then handles one input line at a time. Commands that act
 * on an object go through With, which checks the word count, finds the object by name and, for
 * collider objects, checks that it is on screen before acting. Number and OnScreen print their own
 * error messages, so callers only need to stop when they return false.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Commands
{
    public static void Start(string persistentDataPath)
    {
        EngineHost.Reset();
        GameManager.Instance.ResetAll();
        EngineHost.Configure(Path.Combine(RepoRoot(), "src", "Assets", "StreamingAssets"), persistentDataPath);
        // Registration has to come before LoadScene, because the HomePage builder only becomes
        // known through Game.Register.
        Game.Register();
        EngineHost.LoadScene("HomePage");
    }

    static string RepoRoot()
    {
        // Walks up from the binary folder to the first ancestor that contains
        // src/Assets/StreamingAssets; for example, from repo/player/bin/Debug it stops at repo. If
        // no ancestor has that folder, the working directory is used instead.
        for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            if (Directory.Exists(Path.Combine(dir.FullName, "src", "Assets", "StreamingAssets"))) return dir.FullName;
        return Directory.GetCurrentDirectory();
    }

    public static bool Run(string line)
    {
        // Runs of spaces collapse, so "tap  ball" still gives two words; a blank line does nothing
        // and keeps the loop going.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return true;
        switch (words[0])
        {
            case "quit":
                // Returning false ends the read loop in Program.Main.
                return false;
            case "wait":
                if (words.Length != 2) EngineHost.Print("usage: wait SECONDS");
                else if (Number(words[1], out float seconds)) EngineHost.Wait(seconds);
                break;
            case "tap":
                With(words, 2, go => EngineHost.Tap(go));
                break;
            case "drag":
                // Four words mean NAME X Y in world units. Any other count falls through to the
                // NAME TARGET form, whose With call prints the usage line unless there are exactly
                // three words.
                if (words.Length == 4)
                    With(words, 4, go =>
                    {
                        if (!Number(words[2], out float x) || !Number(words[3], out float y)) return;
                        var to = new Vector3(x, y, 0);
                        // The world point is projected to the screen, so a drop outside the
                        // visible area is refused.
                        if (OnScreen(words[2] + " " + words[3], Camera.main.WorldToScreenPoint(to))) EngineHost.Drag(go, to);
                    });
                else
                    With(words, 3, go =>
                    {
                        var target = EngineHost.Find(words[2], Touchable);
                        if (target == null) { EngineHost.Print("not found: " + words[2]); return; }
                        Vector3 at = EngineHost.ScreenPointOf(target);
                        // The target's screen point is checked first and only then turned back
                        // into a world point to drag to.
                        if (OnScreen(words[2], at)) EngineHost.Drag(go, Camera.main.ScreenToWorldPoint(at));
                    });
                break;
            case "hold":
                With(words, 3, go =>
                {
                    if (!Number(words[2], out float seconds)) return;
                    Vector3 at = EngineHost.ScreenPointOf(go);
                    // Press and release use the same screen point, with the hold time waited in
                    // between; Step then runs one more update after the release.
                    EngineHost.Press(at);
                    EngineHost.Wait(seconds);
                    EngineHost.Release(at);
                    EngineHost.Step();
                });
                break;
            case "click":
                // Passing Pressable as the preference also makes With skip the on-screen check for
                // UI targets.
                With(words, 2, go => EngineHost.Click(go), Pressable);
                break;
            case "look":
                foreach (var l in EngineHost.Look()) EngineHost.Out?.WriteLine(l);
                break;
            case "pause":
                EngineHost.Pause(true);
                break;
            case "resume":
                EngineHost.Pause(false);
                break;
            default:
                EngineHost.Print("unknown command: " + words[0]);
                break;
        }
        return true;
    }

    static bool Number(string s, out float value)
    {
        // Invariant culture means the decimal separator is always a dot, whatever the machine's
        // locale.
        if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value)) return true;
        EngineHost.Print("not a number: " + s);
        return false;
    }

    static bool OnScreen(string name, Vector3 at)
    {
        // The bounds are inclusive and depth is ignored.
        if (at.x >= 0 && at.x <= Screen.width && at.y >= 0 && at.y <= Screen.height) return true;
        EngineHost.Print("off the screen: " + name);
        return false;
    }

    static bool Touchable(GameObject go) { return go.GetComponent<Collider2D>() != null; }

    static bool Pressable(GameObject go)
    {
        return go.GetComponent<UnityEngine.UI.Selectable>() != null || go.GetComponent<UnityEngine.EventSystems.IEventSystemHandler>() != null;
    }

    static void With(string[] words, int count, Action<GameObject> act, Predicate<GameObject> prefer = null)
    {
        // The usage text depends on the command: two words shows NAME, hold shows NAME SECONDS,
        // and three or four words show both drag forms.
        if (words.Length != count) { EngineHost.Print("usage: " + words[0] + (count == 2 ? " NAME" : words[0] == "hold" ? " NAME SECONDS" : " NAME TARGET | NAME X Y")); return; }
        var go = EngineHost.Find(words[1], prefer ?? Touchable);
        if (go == null) EngineHost.Print("not found: " + words[1]);
        else if (prefer != null || OnScreen(words[1], EngineHost.ScreenPointOf(go))) act(go);
    }
}
