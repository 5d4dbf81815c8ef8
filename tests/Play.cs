using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the program as the example joins it: its scene builders, clicks through onClick and
/// frames of the player loop, each test with a fresh PlayerPrefs file.
/// </summary>
static class Play {
    static string prefs;

    public static DataManager Data { get { return DataManager.Instance; } }

    public static void Start(SystemLanguage language = SystemLanguage.English, params string[] installed) {
        Application.systemLanguage = language;
        URLSchemeChecker.installed.Clear();
        URLSchemeChecker.installed.AddRange(installed);
        Scenes.Register();
        prefs = Path.Combine(Path.GetTempPath(), "pickup-test-" + Guid.NewGuid() + ".txt");
        Restart();
    }

    /// <summary>The player starts again with the same save: the app's restart.</summary>
    public static void Restart() {
        Player.Start(prefs, "GameSelect");
    }

    /// <summary>Saves the pick-up progress (ball index and count for owned balls), generated just now, and restarts.</summary>
    public static string Save(int speed, int rare, int limit, int bp, params (int index, int count)[] balls) {
        int[] flags = new int[28];
        int[] counts = new int[28];
        flags[0] = 1;
        counts[0] = -1;
        foreach ((int index, int count) in balls) {
            flags[index] = 1;
            counts[index] = count;
        }
        string data = speed + "," + rare + "," + limit + "," + bp + "," + string.Join(":", flags) + "," + string.Join(":", counts) + "," + DateTime.Now.Ticks;
        Data.SavePickUpGameData(data);
        Restart();
        return data;
    }

    public static void Step(float seconds) {
        for (int i = 0; i < Math.Round(seconds / Player.FrameTime); i++) { Player.Frame(Player.FrameTime); }
    }

    /// <summary>From the select screen to the pick-up scene.</summary>
    public static void PickUp() {
        Step(0.1f);
        Click("PickUpButton");
        Step(0.3f);
    }

    public static void Click(string name, int nth = 1) {
        Assert.Equal("clicked " + name, Commands.Click(name, nth));
    }

    public static void Tap(GameObject ball) {
        Vector3 p = RectTransformUtility.WorldToScreenPoint(Get<Camera>(), ball.transform.position);
        Player.Drag(p, p);
    }

    /// <summary>The n-th object of that name, or "PARENT/CHILD": a child of the n-th PARENT.</summary>
    public static GameObject Obj(string path, int nth = 1) {
        string[] names = path.Split('/');
        GameObject go = Commands.All().Where(o => o.name == names[0]).Skip(nth - 1).First();
        return names.Length == 1 ? go : go.transform.FindChild(names[1]).gameObject;
    }

    public static string Text(string path, int nth = 1) { return Obj(path, nth).GetComponent<Text>().text; }

    public static bool On(string path, int nth = 1) { return Obj(path, nth).GetComponent<Button>().IsInteractable(); }

    public static T Get<T>() where T : Component { return UnityEngine.Object.FindObjectOfType(typeof(T)) as T; }

    public static BallForPick[] Balls() { return Commands.All().Select(o => o.GetComponent<BallForPick>()).Where(b => b != null).ToArray(); }

    /// <summary>What the player logs while the action runs.</summary>
    public static string Log(Action action) {
        TextWriter old = Console.Error;
        StringWriter log = new StringWriter();
        Console.SetError(log);
        try { action(); } finally { Console.SetError(old); }
        return log.ToString();
    }
}
