using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game afresh from no preferences, on the example's scenes, and plays it with
/// the example's commands.
/// </summary>
public abstract class Play
{
    protected readonly StringWriter output = new StringWriter();
    readonly string prefsFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

    protected Play()
    {
        Engine.Reset();
        Scenes.Register();
        Engine.OpenPrefs(prefsFile);
        System.Console.SetOut(output);
    }

    /// <summary>Quits, saving the preferences, and starts again.</summary>
    protected void Restart()
    {
        Engine.SavePrefs();
        Engine.Reset();
        Scenes.Register();
        Engine.OpenPrefs(prefsFile);
    }

    protected static void Run(params string[] lines)
    {
        foreach (string line in lines) Commands.Run(line);
    }

    /// <summary>Loads a scene of the build list and runs its first frame.</summary>
    protected static void Open(int scene)
    {
        Engine.Load(scene);
        Run("frame");
    }

    protected static string Scene => SceneManager.GetActiveScene().name;
    protected static T Get<T>(string name) => Commands.Find(name).GetComponent<T>();
    protected static string TextOf(string name) => Get<Text>(name).text;
    protected static bool Shown(string name) => Object.FindObjectsOfType<Transform>().Any(t => t.gameObject.name == name);
    protected static Rigidbody2D Player => Get<Rigidbody2D>("Player");

    /// <summary>The star objects shown under that object.</summary>
    protected static string StarsOf(string name)
    {
        Transform t = Commands.Find(name).transform;
        return string.Join(",", Enumerable.Range(0, t.childCount).Select(t.GetChild)
            .Where(c => c.gameObject.activeSelf && c.gameObject.name.Contains("Star")).Select(c => c.gameObject.name));
    }

    /// <summary>Drags the player from its start by (dx, dy) pixels and lets go.</summary>
    protected static void Launch(int dx, int dy) =>
        Run("mouse 312 540", "down", "frame", $"mouse {312 + dx} {540 + dy}", "frame", "up", "frame");

    /// <summary>
    /// Presses at (x, y), waits for the ring, moves onto the option (dx, dy) from its centre, lets go
    /// and waits a frame for the HUD.
    /// </summary>
    protected static void Choose(int x, int y, int dx, int dy) =>
        Run($"mouse {x} {y}", "down", "wait 0.3", $"mouse {x + dx} {y + dy}", "frame", "up", "frame 2");

    // Where the spawn area's three options stand on the ring.
    protected const int North = 0, South = 1, Electro = 2;
    static readonly (int, int)[] ring = { (0, 50), (43, -25), (-43, -25) };
    protected static void Place(int option, int x = 960, int y = 702) => Choose(x, y, ring[option].Item1, ring[option].Item2);

    /// <summary>Clicks through any tutorial and shoots straight at the goal.</summary>
    protected static void Win(int scene)
    {
        Open(scene);
        while (Shown("Dialogue")) Run("click 100 100");
        Launch(-200, 0);
        Run("wait 1.5");
    }
}
