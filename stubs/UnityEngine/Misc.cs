// Stand-in for the Unity engine: time, input, logging, rendering and audio components, gizmos, prefs and resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static float frameDelta;
        internal static bool inFixedStep;
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
        /// <summary>Inside FixedUpdate it reads the fixed step, as Unity's.</summary>
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
    }

    /// <summary>
    /// Only five keys exist in this stub, while Unity's KeyCode names every key, mouse button and
    /// joystick button.
    /// </summary>
    public enum KeyCode { A, C, D, S, W }

    /// <summary>The host sets the keys, axes and tilt.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 acceleration { get; set; }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        /// <summary>
        /// An axis that was never set reads 0 here, whereas Unity throws an ArgumentException for
        /// an axis that is not set up in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0; }
        public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
    }

    public static class Debug
    {
        /// <summary>
        /// Messages go to the console here, while Unity writes them to its own log and Console
        /// window.
        /// </summary>
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public class Camera : Behaviour
    {
        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); } }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class Mesh : Object
    {
        /// <summary>
        /// These are plain shared arrays here, so editing one in place changes the mesh, whereas
        /// Unity's mesh properties hand back copies and take effect only when assigned.
        /// </summary>
        public Vector3[] vertices = new Vector3[0], normals = new Vector3[0];
        public Vector4[] tangents = new Vector4[0];
        public int[] triangles = new int[0];
        public Color[] colors = new Color[0];
        public Vector2[] uv = new Vector2[0];

        public void Clear()
        {
            vertices = new Vector3[0];
            normals = new Vector3[0];
            tangents = new Vector4[0];
            triangles = new int[0];
            colors = new Color[0];
            uv = new Vector2[0];
        }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    /// <summary>Keeps the parameters it is given; a trigger reads true once set.</summary>
    public class Animator : Behaviour
    {
        public readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetTrigger(string name) { parameters[name] = true; }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
    }

    /// <summary>Plays nothing; it records the clips it is asked to play.</summary>
    public class AudioSource : Behaviour
    {
        public bool mute;
        public float volume = 1;
        public readonly List<string> played = new List<string>();
        public void Play() { }
        public void PlayOneShot(AudioClip clip) { played.Add(clip.name); }
    }

    public class AudioClip : Object
    {
        public AudioClip(string clipName) { name = clipName; }
    }

    public class Sprite : Object { }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Coroutine { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class HideInInspector : Attribute { }

    /// <summary>Records what each frame draws, in world space, instead of rendering it.</summary>
    public static class Gizmos
    {
        public static readonly List<string> drawn = new List<string>();
        public static Color color = Color.white;
        public static Matrix4x4 matrix = Matrix4x4.identity;

        static void Record(string shape, Vector3 a, object b)
        {
            drawn.Add(shape + " " + matrix.MultiplyPoint(a) + " " + b + " " + color);
        }
        public static void DrawWireSphere(Vector3 center, float radius) { Record("WireSphere", center, radius); }
        public static void DrawLine(Vector3 from, Vector3 to) { Record("Line", from, matrix.MultiplyPoint(to)); }
        public static void DrawRay(Vector3 from, Vector3 direction) { Record("Ray", from, matrix.MultiplyVector(direction)); }
        public static void DrawCube(Vector3 center, Vector3 size) { Record("Cube", center, matrix.MultiplyVector(size)); }
    }

    /// <summary>Kept in memory; Save writes them to PlayerPrefs.txt beside the program, read back at the next start.</summary>
    public static class PlayerPrefs
    {
        static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        static readonly Dictionary<string, int> ints = File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) { int v; return ints.TryGetValue(key, out v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { ints[key] = value; }
        public static void Save() { File.WriteAllLines(file, ints.Select(p => p.Key + "=" + p.Value)); }
    }

    /// <summary>
    /// Prefab assets are text files at Resources/&lt;path&gt;.prefab beside the program: one line an
    /// object, "Name: Type, Type", children indented two spaces under their parent.
    /// </summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".prefab");
            if (!File.Exists(file)) return null;
            var parents = new List<GameObject>();
            foreach (var line in File.ReadAllLines(file).Where(l => l.Trim().Length > 0 && !l.TrimStart().StartsWith("#")))
            {
                int depth = (line.Length - line.TrimStart().Length) / 2;
                var parts = line.Trim().Split(':');
                var g = new GameObject(parts[0].Trim(), false);
                if (depth > 0) g.transform.SetParent(parents[depth - 1].transform);
                parents.RemoveRange(depth, parents.Count - depth);
                parents.Add(g);
                foreach (var typeName in parts.Skip(1).SelectMany(p => p.Split(',')).Select(t => t.Trim()))
                {
                    g.AddComponent(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).First(t => t != null));
                }
            }
            return parents[0];
        }

        /// <summary>
        /// Does nothing and returns nothing in this stub, while Unity frees unreferenced assets and
        /// returns an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }
}
