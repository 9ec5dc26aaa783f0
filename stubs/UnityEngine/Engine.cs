// Stand-in for Unity's engine services and built-in components (the engine is not rebuilt): time,
// input, PlayerPrefs in memory, Resources, Debug, Application, Screen, and plain Camera, Rigidbody,
// Renderer, Collider, AudioSource, ParticleSystem and Animator. Nothing is rendered, simulated or
// heard; these hold the state the scripts set and read.
using System;
using System.Collections.Generic;
using System.IO;
using StandIn;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public enum KeyCode { None, A, Z, Escape }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) { return EngineHost.s_KeysDown.Contains(key); }
        public static Vector3 acceleration { get { return EngineHost.acceleration; } }
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();

        static T Get<T>(string key, T defaultValue) { return s_Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue; }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { s_Values[key] = value; }
        public static void SetFloat(string key, float value) { s_Values[key] = value; }
        public static void SetString(string key, string value) { s_Values[key] = value; }
        public static bool HasKey(string key) { return s_Values.ContainsKey(key); }
        public static void DeleteAll() { s_Values.Clear(); }

        /// <summary>Values live in memory only, so there is nothing to write.</summary>
        public static void Save() { }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }

        public string text { get; }
    }

    public static class Resources
    {
        /// <summary>
        /// A prefab the host registered under that path, else a TextAsset read from the Resources
        /// folder beside the build (any extension), else null.
        /// </summary>
        public static Object Load(string path)
        {
            if (EngineHost.s_Prefabs.TryGetValue(path, out GameObject prefab))
            {
                return prefab;
            }
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            if (!Directory.Exists(dir))
            {
                return null;
            }
            foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
            {
                return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }
    }

    public static class Debug
    {
        // The game's log goes to standard error, so a host's own output stays readable.
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }

        /// <summary>Editor gizmo; nothing is drawn here.</summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public enum RuntimePlatform { LinuxPlayer, Android }

    public static class Application
    {
        public static RuntimePlatform platform { get { return EngineHost.platform; } }

        public static void Quit() { EngineHost.quitRequested = true; }

        /// <summary>There is no browser or store here to open.</summary>
        public static void OpenURL(string url) { }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public class AsyncOperation : YieldInstruction { }

    public class Sprite : Object { }

    public class Rigidbody : Component { }

    public class Collider : Component { }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
    }

    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineHost.WorldObjects())
                {
                    Camera cam = go.GetComponent<Camera>();
                    if (cam != null && cam.isActiveAndEnabled && go.CompareTag("MainCamera"))
                    {
                        return cam;
                    }
                }
                return null;
            }
        }

        /// <summary>Nothing is rendered: the point relative to the camera, in world units.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position) { return position - transform.position; }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>Plays silently: it only keeps time, so isPlaying ends with the clip unless it loops.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float pitch = 1f;
        [NonSerialized] bool m_Playing;
        [NonSerialized] float m_StartTime;

        public bool isPlaying { get { return m_Playing && clip != null && (loop || Time.time - m_StartTime < clip.length / Math.Abs(pitch)); } }

        public void Play() { m_Playing = clip != null; m_StartTime = Time.time; }

        public void Stop() { m_Playing = false; }
    }

    /// <summary>Emits nothing: alive for its duration after Play.</summary>
    public class ParticleSystem : Component
    {
        public float duration = 1f;
        [NonSerialized] bool m_Playing;
        [NonSerialized] float m_StartTime;

        public void Play() { m_Playing = true; m_StartTime = Time.time; }

        public bool IsAlive() { return m_Playing && Time.time - m_StartTime < duration; }
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;

        public bool IsName(string name) { return m_Name == name; }
    }

    /// <summary>
    /// No clip is played. Its state after a trigger is the one the host's table names for that
    /// trigger (stateOnTrigger, the stand-in's own field), standing in for the controller asset.
    /// </summary>
    public class Animator : Behaviour
    {
        public Dictionary<string, string> stateOnTrigger = new Dictionary<string, string>();
        [NonSerialized] string m_State = string.Empty;
        [NonSerialized] readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();

        public void SetTrigger(string name)
        {
            if (stateOnTrigger.TryGetValue(name, out string state))
            {
                m_State = state;
            }
        }

        public void SetBool(string name, bool value) { m_Bools[name] = value; }

        public bool GetBool(string name) { return m_Bools.TryGetValue(name, out bool v) && v; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { m_Name = m_State }; }
    }
}
