/*
 * Shared driver for every test class: Start opens a fresh session, Do runs command lines in order,
 * and Heard and Seen read printed lines and live objects.
 */
using System;
using System.IO;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    public static void Start(params (string key, int value)[] prefs)
    {
        // Each session gets its own empty folder, so no saved prefs carry over between tests.
        // Seeded prefs are written one key=value per line.
        string dir = Path.Combine(Path.GetTempPath(), "schoolday-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        if (prefs.Length > 0)
            File.WriteAllLines(Path.Combine(dir, "playerprefs.txt"), Array.ConvertAll(prefs, p => p.key + "=" + p.value));
        EngineHost.Out = null;
        // A fixed seed of 7 makes random choices repeat from run to run.
        UnityEngine.Random.InitState(7);
        Commands.Start(dir);
    }

    public static void Do(params string[] lines)
    {
        foreach (var line in lines) Commands.Run(line);
    }

    public static void ToMap()
    {
        Do("wait 6", "tap btnSpr", "wait 9", "click SkipBtn", "wait 4");
    }

    public static bool Heard(string line) { return EngineHost.Printed.Contains(line); }

    public static GameObject Seen(string name) { return EngineHost.Find(name); }
}
