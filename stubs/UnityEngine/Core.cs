// Stand-in for the Unity engine: time, input, camera, preferences, assets, physics and the devices
// (audio, web, GUI), which here print or keep what they are asked to do.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime => Engine.step * timeScale;
    }

    public static class Input
    {
        public static Vector3 mousePosition => Engine.Mouse;
        public static bool GetMouseButtonDown(int button) => Engine.buttonDown;
        public static bool GetMouseButtonUp(int button) => Engine.buttonUp;
        public static int touchCount => Engine.Touch == null ? 0 : 1;
        public static Touch GetTouch(int index) => new Touch { position = Engine.Touch.Value, phase = Engine.touchBegan ? TouchPhase.Began : TouchPhase.Moved };
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>Began in the frame the finger goes down, Moved while it stays.</summary>
    public enum TouchPhase { Began, Moved }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    /// <summary>Orthographic, size 5: the screen's height spans ten world units.</summary>
    public class Camera : Behaviour
    {
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera");

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = Screen.height / 10f;
            Vector3 at = transform.position;
            return new Vector3(at.x + (position.x - Screen.width / 2f) / unit, at.y + (position.y - Screen.height / 2f) / unit, at.z + position.z);
        }
    }

    /// <summary>Kept in memory; the host names the file they are saved to.</summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key) => values.TryGetValue(key, out object v) && v is int i ? i : 0;
        public static float GetFloat(string key) => values.TryGetValue(key, out object v) && v is float f ? f : 0;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
    }

    public static class Application
    {
        public static void OpenURL(string url) => Console.WriteLine("Opens " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Resources
    {
        /// <summary>Finds Resources/path.* beside the running program; null when absent.</summary>
        public static T Load<T>(string path) where T : Object, new()
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string name = Path.GetFileName(path);
            return Directory.Exists(folder) && Directory.GetFiles(folder, name + ".*").Any() ? new T { name = name } : null;
        }
    }

    public class AudioClip : Object { }
    public class Sprite : Object { }
    public class Texture : Object { }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool playOnAwake = true;
        public AudioClip clip;

        void Awake()
        {
            if (playOnAwake) Play();
        }

        public void Play()
        {
            if (clip != null) Console.WriteLine("Plays " + clip.name + " at volume " + Engine.Format(volume));
        }

        public void Stop()
        {
            if (clip != null) Console.WriteLine("Stops " + clip.name);
        }
    }

    /// <summary>Mass 1, no gravity, no collision response.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;
        internal Vector2 force;

        public Vector2 position { get => transform.position; set => transform.position = value; }
        public void AddForce(Vector2 force) => this.force += force;
    }

    /// <summary>Pulls its body towards the connected body, at frequency 1.</summary>
    public class SpringJoint2D : Behaviour
    {
        internal static readonly float stiffness = Mathf.Pow(2 * Mathf.PI, 2);
        public Rigidbody2D connectedBody;
    }

    /// <summary>A circle of the given radius about the object's position.</summary>
    public class Collider2D : Behaviour
    {
        public float radius = 0.5f;
        public bool isTrigger;
        public bool OverlapPoint(Vector2 point) => Vector2.Distance(transform.position, point) <= radius;
    }

    public class Collision2D
    {
        internal Collision2D(GameObject other) => gameObject = other;
        public GameObject gameObject { get; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class AsyncOperation
    {
        internal int scene;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }

    /// <summary>Keeps what it draws for the frame, in Engine.Drawn.</summary>
    public static class GUI
    {
        public static GUISkin skin = new GUISkin();
        public static void DrawTexture(Rect position, Texture image) => Engine.Drawn.Add("texture " + image?.name + " at " + position);
        public static void Label(Rect position, string text) => Engine.Drawn.Add("label \"" + text + "\" at " + position);
    }

    public class GUISkin
    {
        public GUIStyle label = new GUIStyle();
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
    }

    public enum TextAnchor { MiddleCenter }
}
