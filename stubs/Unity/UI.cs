// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events): plain components whose events fire
// when the host presses, toggles, slides or types, and when a value is set, as in Unity.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>A copied component gets its own events, with the listeners wired so far.</summary>
    internal interface ICopiedEvent { object Copy(); }

    public class UnityEvent : ICopiedEvent
    {
        List<Action> listeners = new List<Action>();
        object ICopiedEvent.Copy() { var e = (UnityEvent)MemberwiseClone(); e.listeners = new List<Action>(listeners); return e; }
        public void AddListener(Action call) { listeners.Add(call); }
        public void Invoke() { foreach (var l in listeners.ToArray()) Engine.Guard(l); }
    }

    public class UnityEvent<T> : ICopiedEvent
    {
        List<Action<T>> listeners = new List<Action<T>>();
        object ICopiedEvent.Copy() { var e = (UnityEvent<T>)MemberwiseClone(); e.listeners = new List<Action<T>>(listeners); return e; }
        public void AddListener(Action<T> call) { listeners.Add(call); }
        public void Invoke(T value) { foreach (var l in listeners.ToArray()) Engine.Guard(() => l(value)); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Text : Behaviour
    {
        public string text = "";
        public int fontSize = 14;
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : Behaviour
    {
        bool on;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        public bool isOn { get { return on; } set { if (on == value) return; on = value; onValueChanged.Invoke(value); } }
    }

    public class Slider : Behaviour
    {
        float current;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        /// <summary>
        /// The value is stored unclamped, whereas Unity clamps it to the slider's minValue and
        /// maxValue, which are 0 and 1 by default.
        /// </summary>
        public float value { get { return current; } set { if (current == value) return; current = value; onValueChanged.Invoke(value); } }
    }

    public class InputField : Behaviour
    {
        string current = "";
        public UnityEvent<string> onValueChange = new UnityEvent<string>();
        public string text { get { return current; } set { if (current == value) return; current = value; onValueChange.Invoke(value); } }
    }
}
