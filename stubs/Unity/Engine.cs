// Stand-in for the Unity engine's player loop: scene loading, messages found by name, coroutines
// and the frame order of shared/DESIGN.md. The example's host drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal int yieldFrame;
        internal bool done;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    /// <summary>The host's side of the engine: scenes by name and build index, the frame loop.</summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static bool loading, buildingTemplate;
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly List<string> sceneNames = new List<string>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static object requestedScene;
        static int frameCount;

        public static string CurrentScene { get; private set; }
        public static Action<string> Output = Console.WriteLine;

        /// <summary>Registers a scene's builder; build indices follow the order of registration.</summary>
        public static void AddScene(string name, Action build) { if (!builders.ContainsKey(name)) sceneNames.Add(name); builders[name] = build; }

        /// <summary>Empties the scene and the engine's own state (input, time, labels).</summary>
        public static void Reset()
        {
            UnloadScene();
            requestedScene = null;
            Time.time = 0;
            Input.Clear();
            GUI.labels.Clear();
        }

        internal static void RequestScene(object nameOrIndex) { requestedScene = nameOrIndex; }

        /// <summary>Builds every object of the scene first, then runs Awake on the active ones.</summary>
        public static void LoadScene(string name)
        {
            if (!builders.ContainsKey(name)) { Output("[scene] " + name + " requested; this host has no such scene"); return; }
            UnloadScene();
            requestedScene = null;
            CurrentScene = name;
            Output("[scene] " + name);
            loading = true;
            try { builders[name](); }
            finally { loading = false; }
            foreach (var g in objects.ToList()) if (g.activeInHierarchy) AwakeObject(g);
        }

        static void UnloadScene()
        {
            // OnDestroy goes to every behaviour here, including those on inactive objects that
            // never woke. Unity calls OnDestroy only for objects that were active before, and it
            // sends OnDisable first, which this stub never does.
            foreach (var g in objects.ToList()) foreach (var mb in g.components.OfType<MonoBehaviour>().ToList()) Send(mb, "OnDestroy");
            foreach (var g in objects) g.destroyed = true;
            objects.Clear();
            coroutines.Clear();
        }

        public static GameObject Template(Func<GameObject> build)
        {
            buildingTemplate = true;
            try { return build(); }
            finally { buildingTemplate = false; }
        }

        internal static void AddTree(GameObject root)
        {
            foreach (var g in root.Tree()) SetInScene(g, true);
            if (root.activeInHierarchy && !loading) AwakeTree(root);
        }

        internal static void SetInScene(GameObject g, bool inScene)
        {
            if (g.inScene == inScene) return;
            g.inScene = inScene;
            if (inScene) objects.Add(g); else objects.Remove(g);
        }

        internal static void AwakeTree(GameObject root)
        {
            foreach (var g in root.Tree()) if (g.activeInHierarchy) AwakeObject(g);
        }

        static void AwakeObject(GameObject g)
        {
            foreach (var mb in g.components.OfType<MonoBehaviour>().ToList()) Awake(mb);
        }

        internal static void Awake(MonoBehaviour mb)
        {
            if (mb.awoken) return;
            mb.awoken = true;
            Send(mb, "Awake");
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            MethodInfo m = null;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(type, name)] = m;
        }

        /// <summary>Calls a message by name; an exception is logged and the frame goes on.</summary>
        internal static void Send(MonoBehaviour mb, string message)
        {
            var m = FindMethod(mb.GetType(), message);
            if (m == null) return;
            Guard(() => m.Invoke(mb, null));
        }

        public static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Output("[exception] " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());
            }
        }

        /// <summary>A field-by-field copy; events and a renderer's material are copied too.</summary>
        internal static object CloneObject(object o)
        {
            object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);
            for (Type t = o.GetType(); t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.GetValue(o) is Events.ICopiedEvent e) f.SetValue(copy, e.Copy());
            if (copy is Renderer r && r.material != null) r.material = new Material(Shader.Find(r.material.name)) { color = r.material.color };
            return copy;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(GameObject root)
        {
            var gone = new HashSet<GameObject>(root.Tree());
            coroutines.RemoveAll(c => gone.Contains(c.owner.gameObject));
        }

        /// <summary>Runs a coroutine to its next yield and records what it waits for.</summary>
        static void Step(Coroutine co)
        {
            co.waitingFor = null;
            while (co.stack.Count > 0)
            {
                bool moved = false;
                IEnumerator top = co.stack.Peek();
                Guard(() => moved = top.MoveNext());
                if (!coroutines.Contains(co)) return;
                if (!moved) { co.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitingFor = y is WaitForSeconds w ? (object)(Time.time + w.seconds) : y;
                co.yieldFrame = frameCount;
                return;
            }
            co.done = true;
            coroutines.Remove(co);
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.waitingFor;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is float until) return Time.time >= until - 1e-5f;
            if (w is Coroutine inner) return inner.done;
            return frameCount > co.yieldFrame;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToList())
                if (coroutines.Contains(co) && co.owner.gameObject.activeInHierarchy && Ready(co, endOfFrame)) Step(co);
        }

        static List<MonoBehaviour> Live()
        {
            return objects.ToList().Where(g => g.activeInHierarchy && !g.destroyed)
                .SelectMany(g => g.components.OfType<MonoBehaviour>().ToList()).ToList();
        }

        /// <summary>One frame: Start for new behaviours, Update, coroutines, OnGUI, end-of-frame
        /// resumptions, then a requested scene change.</summary>
        public static void Frame()
        {
            frameCount++;
            Time.time += FrameTime;
            Time.deltaTime = FrameTime;
            GUI.labels.Clear();
            foreach (var mb in Live())
                if (mb.enabled && !mb.started && mb.gameObject.activeInHierarchy && !mb.destroyed) { mb.started = true; Send(mb, "Start"); }
            foreach (var mb in Live())
                if (mb.enabled && mb.started && mb.gameObject.activeInHierarchy && !mb.destroyed) Send(mb, "Update");
            RunCoroutines(false);
            // This stub makes one OnGUI call per frame, whereas Unity calls OnGUI once per GUI
            // event, often several times a frame.
            foreach (var mb in Live()) if (mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnGUI");
            RunCoroutines(true);
            Input.EndFrame();
            if (requestedScene != null)
            {
                object next = requestedScene;
                requestedScene = null;
                LoadScene(next is int index ? sceneNames[index] : (string)next);
            }
        }

        public static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.destroyed); }
    }
}
