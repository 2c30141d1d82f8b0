// Stands in for Unity's engine: time, input, settings kept in a file, and the components that only keep what they are given.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
    }

    public enum KeyCode { None, Escape, LeftShift, LeftControl, B, F, M, N, O, X, Z, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Keypad6 }

    /// <summary>Keys and buttons share one set of names, which the host holds and releases.</summary>
    public static class Input
    {
        internal static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static string Key(string name) => Enum.TryParse(name, true, out KeyCode k) ? k.ToString() : name;
        public static bool GetKey(KeyCode key) => held.Contains(key.ToString());
        public static bool GetKeyDown(KeyCode key) => down.Contains(key.ToString());
        public static bool GetKeyDown(string name) => down.Contains(Key(name));
        public static bool GetButton(string name) => held.Contains(name);
        public static bool GetButtonDown(string name) => down.Contains(name);
        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0;
        public static float GetAxisRaw(string name) => GetAxis(name);
    }

    /// <summary>Kept in a file in the working folder: read at the first use, written as values are set; a missing key reads 0.</summary>
    public static class PlayerPrefs
    {
        public static string file = "PlayerPrefs.txt";
        static Dictionary<string, object> values;
        static Dictionary<string, object> Values => values ??= Load();
        public static int GetInt(string key) => Values.TryGetValue(key, out object v) && v is int i ? i : 0;
        public static void SetInt(string key, int value) => Set(key, value);
        public static float GetFloat(string key) => Values.TryGetValue(key, out object v) && v is float f ? f : 0;
        public static void SetFloat(string key, float value) => Set(key, value);
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteAll() { values = new Dictionary<string, object>(); Save(); }

        static void Set(string key, object value) { Values[key] = value; Save(); }

        // One line a value: key, its type (int or float) and the value, separated by tabs.
        static Dictionary<string, object> Load()
        {
            var read = new Dictionary<string, object>();
            if (!File.Exists(file)) return read;
            foreach (string[] kv in File.ReadLines(file).Select(line => line.Split('\t')).Where(kv => kv.Length == 3))
                read[kv[0]] = kv[1] == "int" ? (object)int.Parse(kv[2], CultureInfo.InvariantCulture) : float.Parse(kv[2], CultureInfo.InvariantCulture);
            return read;
        }

        static void Save() =>
            File.WriteAllLines(file, values.Select(kv => kv.Key + "\t" + (kv.Value is int ? "int" : "float") + "\t" + Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
    }

    public enum CursorLockMode { None, Locked, Confined }
    public static class Cursor { public static CursorLockMode lockState; }

    public static class Application
    {
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    public struct Resolution { public int width, height; }

    /// <summary>A device stand-in with a short fixed list of resolutions.</summary>
    public static class Screen
    {
        public static Resolution[] resolutions => new[] { Res(1280, 720), Res(1600, 900), Res(1920, 1080) };
        public static Resolution currentResolution { get; private set; } = Res(1920, 1080);
        public static bool fullScreen = true;
        static Resolution Res(int w, int h) => new Resolution { width = w, height = h };
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            currentResolution = Res(width, height);
            fullScreen = fullscreen;
        }
    }

    public class QualitySettings
    {
        static int level;
        public static void SetQualityLevel(int index) => level = index;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float orthographicSize = 5;
        /// <summary>The first enabled camera tagged MainCamera on an active object.</summary>
        public static Camera main
        {
            get
            {
                foreach (var go in Host.Objects)
                    if (go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() is Camera c && c.enabled) return c;
                return null;
            }
        }
    }

    public class Animator : Behaviour
    {
        public float speed = 1;
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public void SetTrigger(string name) => parameters[name] = true;
    }

    public class AudioClip : Object { }
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public void Play() { }
    }
    public class ParticleSystem : Component
    {
        public void Play() { }
        public void Clear() { }
    }
    public class Material : Object { }
    public class Mesh : Object { }
    public class Sprite : Object { }
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
        public Material[] materials = new Material[0];
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class Terrain : Behaviour { public float detailObjectDensity = 1; }
    public class LODGroup : Component { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Happens at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Host.pendingScene = sceneName;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour { public string text = ""; }
    public class Image : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
    }
    public class InputField : Behaviour
    {
        string value = "";
        /// <summary>The Text that shows what the field holds.</summary>
        public Text textComponent;
        public string text { get => value; set { this.value = value; if (textComponent != null) textComponent.text = value; } }
    }
    public class Slider : Behaviour { public float value; }
    public class Dropdown : Behaviour
    {
        public int value;
        List<string> options = new List<string>();
        public void ClearOptions() => options.Clear();
        public void AddOptions(List<string> list) => options.AddRange(list);
        public void RefreshShownValue() { }
    }
}

namespace UnityEngine.AI
{
    public enum ObstacleAvoidanceType { NoObstacleAvoidance, LowQualityObstacleAvoidance }
    public class NavMeshObstacle : Behaviour { }

    /// <summary>While enabled, walks straight toward its destination at its speed, facing the way it walks, and stops at stoppingDistance.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, stoppingDistance, acceleration = 8;
        public ObstacleAvoidanceType obstacleAvoidanceType;
        public Vector3 velocity { get; private set; }
        Vector3 destination;
        bool hasDestination;
        public bool SetDestination(Vector3 target) { destination = target; hasDestination = true; return true; }

        internal void Step(float dt)
        {
            velocity = Vector3.zero;
            if (!hasDestination || !isActiveAndEnabled || dt <= 0) return;
            Vector3 pos = transform.position;
            var gap = new Vector3(destination.x - pos.x, 0, destination.z - pos.z);
            float dist = gap.magnitude, step = Math.Min(speed * dt, dist - stoppingDistance);
            if (step <= 0) return;
            velocity = gap / dist * (step / dt);
            transform.position = pos + velocity * dt;
            transform.rotation = Quaternion.LookRotation(velocity);
        }
    }
}
