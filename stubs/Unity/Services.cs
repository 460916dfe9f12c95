// Stand-in for the Unity engine's services (UnityEngine, UnityEngine.SceneManagement): time, input
// set by the host, screen, scene loading, PlayerPrefs in a file, Resources from src/Resources, logs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = Engine.FrameTime;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public enum KeyCode { None, A = 'a', B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

    /// <summary>Set by the host for the frames that input happens in.</summary>
    public static class Input
    {
        static readonly List<Touch> touches = new List<Touch>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static bool mouseHeld, mouseWasHeld;

        public static Vector3 mousePosition { get; set; }
        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        /// <summary>
        /// GetKey is true only in the frame the host set the key, just as GetKeyDown is. Unity's
        /// GetKey stays true for as long as the key is held.
        /// </summary>
        public static bool GetKey(KeyCode key) { return keysDown.Contains(key); }
        /// <summary>
        /// Only button 0 is ever reported; other buttons are always false, whereas Unity also
        /// tracks the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseHeld && !mouseWasHeld; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !mouseHeld && mouseWasHeld; }

        public static void HostTouch(Vector2 position, TouchPhase phase) { touches.Add(new Touch { position = position, phase = phase }); }
        public static void HostMouse(bool held, Vector2 position) { mouseHeld = held; mousePosition = position; }
        public static void HostKey(KeyCode key) { keysDown.Add(key); }

        internal static void EndFrame() { touches.Clear(); keysDown.Clear(); mouseWasHeld = mouseHeld; }
        internal static void Clear() { EndFrame(); mouseHeld = mouseWasHeld = false; }
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
    }

    public enum SystemLanguage { English, Japanese, French }

    public enum RuntimePlatform { Android, IPhonePlayer }

    public static class Application
    {
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        /// <summary>The host's device; an Android device unless the host says.</summary>
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static void LoadLevel(string name) { Engine.RequestScene(name); }
        public static void LoadLevel(int index) { Engine.RequestScene(index); }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Output(message == null ? "Null" : message.ToString()); }
        public static void LogError(object message) { Engine.Output("[error] " + message); }
    }

    /// <summary>Labels drawn this frame; the host's screen print shows them.</summary>
    public static class GUI
    {
        public static readonly List<string> labels = new List<string>();
        public static void Label(Rect position, string text) { labels.Add(text); }
    }

    /// <summary>Kept in a file in Folder, which the host sets; Save writes it.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string folder = Path.Combine(Path.GetTempPath(), "game-prefs");

        public static string Folder { get { return folder; } set { folder = value; values = null; } }
        static string FilePath { get { return Path.Combine(folder, "playerprefs.txt"); } }

        public static IDictionary<string, object> All
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath))
                    {
                        string[] p = line.Split('\t');
                        if (p.Length < 3) continue;
                        string text = Uri.UnescapeDataString(p[2]);
                        values[Uri.UnescapeDataString(p[1])] = p[0] == "i" ? int.Parse(text) : p[0] == "f" ? float.Parse(text, System.Globalization.CultureInfo.InvariantCulture) : (object)text;
                    }
                return values;
            }
        }

        static T Get<T>(string key, T fallback) { return All.TryGetValue(key, out object v) && v is T t ? t : fallback; }
        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { All[key] = value; }
        public static void SetFloat(string key, float value) { All[key] = value; }
        public static void SetString(string key, string value) { All[key] = value; }
        public static void DeleteAll() { All.Clear(); }

        public static void Save()
        {
            Directory.CreateDirectory(folder);
            File.WriteAllLines(FilePath, All.Select(p => (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(p.Key) + "\t"
                + Uri.EscapeDataString(Convert.ToString(p.Value, System.Globalization.CultureInfo.InvariantCulture))));
        }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }

    /// <summary>Text assets from src/Resources (copied beside the program), prefabs the host
    /// registered, and blank materials named by their path.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        public static string Root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static void Register(string path, Object asset) { registered[path] = asset; }

        public static Object Load(string path)
        {
            if (registered.TryGetValue(path, out Object asset)) return asset;
            string dir = Path.GetDirectoryName(Path.Combine(Root, path));
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file != null) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            // Any path under Materials/ that was not registered gives a new blank Standard
            // material, not a material stored in the project as Unity would load.
            return path.StartsWith("Materials/") ? new Material(Shader.Find("Standard")) { name = path } : null;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName); }
    }
}
