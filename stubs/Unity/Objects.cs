// Stand-in for the Unity engine (UnityEngine): objects, components and transforms, with only the
// members that src/ calls and what the example's host needs to build scenes. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// ToString gives the bare name here, whereas Unity appends the type in brackets, such as "Cube
    /// (UnityEngine.GameObject)".
    /// </summary>
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static implicit operator bool(Object o) { return !IsNull(o); }
        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object other ? this == other : o == null && IsNull(this); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

        /// <summary>Clones a GameObject with its components (fields copied) and its children; references
        /// into the copied hierarchy point at the copies. The clone lives in the scene.</summary>
        public static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            // Anything that is neither a GameObject nor a Component comes back as the same
            // instance, uncopied. Unity clones any Object, including a material.
            if (source == null) return original;
            var map = new Dictionary<object, object>();
            GameObject copy = source.CloneTree(map, null);
            foreach (var pair in map)
                if (pair.Value is Component c) c.RemapFields(map);
            copy.name = source.name + "(Clone)";
            Engine.AddTree(copy);
            return original is Component ? (Object)map[original] : copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }

        internal void RemapFields(Dictionary<object, object> map)
        {
            for (Type t = GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(this);
                    if (v is Object && map.TryGetValue(v, out object copy)) f.SetValue(this, copy);
                    else if (v is Object[] array && array.Any(e => e != null && map.ContainsKey(e)))
                    {
                        var copied = (Object[])array.Clone();
                        for (int i = 0; i < copied.Length; i++)
                            if (copied[i] != null && map.TryGetValue(copied[i], out object ce)) copied[i] = (Object)ce;
                        f.SetValue(this, copied);
                    }
                }
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(System.Collections.IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string methodName)
        {
            var m = Engine.FindMethod(GetType(), methodName);
            return Engine.StartCoroutine(this, (System.Collections.IEnumerator)m.Invoke(this, null));
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool inScene;
        Transform trans;

        public GameObject(string name)
        {
            this.name = name;
            trans = new Transform();
            Attach(trans);
            inScene = !Engine.buildingTemplate;
            if (inScene) Engine.objects.Add(this);
        }

        public Transform transform { get { return trans; } }
        public bool activeSelf { get { return activeSelfFlag; } }
        public bool activeInHierarchy { get { return activeSelfFlag && (trans.parent == null || trans.parent.gameObject.activeInHierarchy); } }
        public GameObject gameObject { get { return this; } }

        public T GetComponent<T>() where T : class
        {
            foreach (var c in components) if (c is T t) return t;
            return null;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            if (typeof(T) == typeof(RectTransform) || typeof(T) == typeof(Transform))
            {
                // A UI object's transform is its RectTransform, as in Unity.
                var rect = new T() as Transform;
                rect.CopyFrom(trans);
                components.Remove(trans);
                trans = rect;
                Attach(rect);
                return rect as T;
            }
            T c = new T();
            Attach(c);
            if (c is MonoBehaviour mb && inScene && activeInHierarchy && !Engine.loading) Engine.Awake(mb);
            return c;
        }

        void Attach(Component c) { c.gameObject = this; components.Add(c); }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            if (!inScene || Engine.loading) return;
            if (!was && activeInHierarchy) Engine.AwakeTree(this);
            if (was && !activeInHierarchy) Engine.StopCoroutines(this);
        }

        /// <summary>Finds an active object of the scene by name.</summary>
        public static GameObject Find(string name)
        {
            // The name is compared whole, so a name with slashes finds no match by path, unlike
            // Unity, where slashes give a path through the hierarchy.
            foreach (var g in Engine.objects)
                if (g.name == name && !g.destroyed && g.activeInHierarchy) return g;
            return null;
        }

        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (var child in trans.children.ToList())
                foreach (var g in child.gameObject.Tree()) yield return g;
        }

        internal GameObject CloneTree(Dictionary<object, object> map, Transform parent)
        {
            bool wasBuilding = Engine.buildingTemplate;
            Engine.buildingTemplate = true;
            var copy = new GameObject(name);
            Engine.buildingTemplate = wasBuilding;
            copy.activeSelfFlag = activeSelfFlag;
            copy.components.Clear();
            map[this] = copy;
            foreach (var c in components)
            {
                var cc = (Component)Engine.CloneObject(c);
                cc.gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
                if (cc is Transform t) { copy.trans = t; t.children = new List<Transform>(); t.parentTransform = parent; }
                if (cc is MonoBehaviour mb) { mb.awoken = false; mb.started = false; }
            }
            if (parent != null) parent.children.Add(copy.trans);
            foreach (var child in trans.children) child.gameObject.CloneTree(map, copy.trans);
            return copy;
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        internal void CopyFrom(Transform t)
        {
            parentTransform = t.parentTransform; children = t.children;
            localPosition = t.localPosition; localScale = t.localScale; localRotation = t.localRotation;
            if (parentTransform != null) parentTransform.children[parentTransform.children.IndexOf(t)] = this;
            foreach (var c in children) c.parentTransform = this;
        }

        public Vector3 position
        {
            // World position here adds local positions up the chain and ignores the parents'
            // rotation and scale. Unity applies both, so a child of a rotated or scaled parent
            // lands elsewhere in Unity.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }
        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }
        public Transform parent { get { return parentTransform; } set { SetParent(value); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            if (worldPositionStays) position = world;
            if (p != null && gameObject.inScene != p.gameObject.inScene)
                foreach (var g in gameObject.Tree()) Engine.SetInScene(g, p.gameObject.inScene);
        }

        /// <summary>Finds a direct child by name, active or not.</summary>
        public Transform FindChild(string name) { return children.FirstOrDefault(c => c.gameObject.name == name); }

        public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }
        public void LookAt(Vector3 target, Vector3 up) { rotation = Quaternion.LookRotation(target - position, up); }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
}
