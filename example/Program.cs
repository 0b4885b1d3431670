// The start: plays the Unity engine's part on the stand-in in stubs/UnityEngine. It registers the
// scenes, loads the splash screen and reads commands, one a line, from standard input.
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Console = System.Console;

public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        Engine.OpenPrefs("prefs.txt");
        Engine.Load(0);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                if (!Commands.Run(line)) break;
            }
            catch (System.Exception e)
            {
                Console.WriteLine("Cannot do \"" + line + "\": " + (e.InnerException ?? e).Message);
            }
        }
        Engine.SavePrefs();
    }
}

public static class Commands
{
    /// <summary>Carries out one command line; false for quit.</summary>
    public static bool Run(string line)
    {
        string[] w = Regex.Matches(line.Split('#')[0], "\"[^\"]*\"|\\S+").Select(m => m.Value.Trim('"')).ToArray();
        if (w.Length == 0) return true;
        switch (w[0])
        {
            case "wait": Frames((int)System.Math.Round(Number(w[1]) / 0.02f)); break;
            case "frame": Frames(w.Length > 1 ? int.Parse(w[1]) : 1); break;
            case "mouse": Engine.Mouse = new Vector3(Number(w[1]), Number(w[2]), 0); break;
            case "down": Engine.Button = true; break;
            case "up": Engine.Button = false; break;
            case "click":
                Engine.Mouse = new Vector3(Number(w[1]), Number(w[2]), 0);
                Run("down");
                Frames(1);
                Run("up");
                Frames(1);
                break;
            case "touch": Engine.Touch = new Vector2(Number(w[1]), Number(w[2])); break;
            case "lift": Engine.Touch = null; break;
            case "press": Press(Find(w[1]), w[2], w.Skip(3).Select(a => int.TryParse(a, out int i) ? (object)i : a).ToArray()); break;
            case "set": Set(Find(w[1]), w[2]); break;
            case "show": Show(); break;
            case "prefs":
                foreach (var pref in Engine.Prefs) Console.WriteLine(pref.Key + " = " + System.Convert.ToString(pref.Value, CultureInfo.InvariantCulture));
                break;
            case "quit": return false;
            default: Console.WriteLine("Unknown command: " + w[0]); break;
        }
        return true;
    }

    /// <summary>The active object of that name.</summary>
    public static GameObject Find(string name) =>
        Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name)
        ?? throw new System.ArgumentException("no active object is named " + name);

    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);
    static string Format(float value) => value.ToString("0.##", CultureInfo.InvariantCulture);

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Frame();
    }

    // Does what a UI button wired to that public method does.
    static void Press(GameObject target, string method, object[] args)
    {
        foreach (MonoBehaviour script in target.GetComponents<MonoBehaviour>())
        {
            MethodInfo found = script.GetType().GetMethods().FirstOrDefault(m => m.Name == method
                && m.GetParameters().Select(p => p.ParameterType).SequenceEqual(args.Select(a => a.GetType())));
            if (found == null) continue;
            found.Invoke(script, args);
            return;
        }
        throw new System.ArgumentException(target.name + " has no method " + method + " for that argument");
    }

    static void Set(GameObject target, string value)
    {
        Slider slider = target.GetComponent<Slider>();
        if (slider != null) slider.value = Number(value);
        else target.GetComponent<Toggle>().isOn = value == "on";
    }

    static void Show()
    {
        Console.WriteLine("Scene " + SceneManager.GetActiveScene().name + ", time scale " + Format(Time.timeScale));
        foreach (Transform root in Object.FindObjectsOfType<Transform>().Where(t => t.parent == null)) Show(root, "  ");
        foreach (string drawn in Engine.Drawn) Console.WriteLine("  GUI " + drawn);
    }

    static void Show(Transform t, string indent)
    {
        if (!t.gameObject.activeSelf) return;
        string line = indent + t.gameObject.name;
        Text text = t.GetComponent<Text>();
        Slider slider = t.GetComponent<Slider>();
        Toggle toggle = t.GetComponent<Toggle>();
        Magnet magnet = t.GetComponent<Magnet>();
        Rigidbody2D body = t.GetComponent<Rigidbody2D>();
        if (text != null) line += " \"" + text.text + "\"";
        if (slider != null) line += " slider " + Format(slider.value);
        if (toggle != null) line += toggle.isOn ? " on" : " off";
        if (magnet != null) line += " charge " + Format(magnet.charge);
        if (body != null) line += " at " + body.position + " velocity " + body.velocity;
        if (t.localScale.x != 1) line += " scale " + Format(t.localScale.x);
        if (t.eulerAngles.z != 0) line += " angle " + Format(t.eulerAngles.z);
        Console.WriteLine(line);
        for (int i = 0; i < t.childCount; i++) Show(t.GetChild(i), indent + "  ");
    }
}
