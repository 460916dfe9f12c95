// The host's part of the engine: runs the frames, takes one command a line and prints the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

/// <summary>
/// Drives the Engine from text commands and reports scene state as lines of text.
/// </summary>
public static class Host
{
    /// <summary>Every line printed, for tests to read.</summary>
    public static readonly List<string> Lines = new List<string>();

    /// <summary>Registers the scenes (the classic GamePlay for the name GamePlay when asked) and
    /// opens the scene at build index 0 unless another is named.</summary>
    public static void Start(bool classic = false, string scene = null)
    {
        // Every output line goes both to Lines and to the console. Lines is never cleared here.
        Engine.Output = line => { Lines.Add(line); Console.WriteLine(line); };
        Scenes.Register(classic);
        // Opens Splash when no scene is named.
        Engine.LoadScene(scene ?? "Splash");
    }

    public static void Run(float seconds)
    {
        // Runs at 60 frames per second of game time, rounded. For example, 0.5 s runs 30 frames
        // and 0.005 s runs none.
        int frames = (int)Math.Round(seconds * 60);
        for (int i = 0; i < frames; i++) Engine.Frame();
    }

    public static GameObject Find(string name)
    {
        // Returns the first active object with a matching name. Inactive objects are skipped, and
        // if there is no match it throws ArgumentException.
        return Engine.SceneObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy)
            ?? throw new ArgumentException("no active object " + name);
    }

    /// <summary>Where the object is on screen: a UI object's anchored position, else the
    /// camera's projection of its world position.</summary>
    static Vector2 ScreenPoint(GameObject g)
    {
        // A UI object's anchored position is returned as is, with no camera conversion.
        if (g.transform is RectTransform rt) return rt.anchoredPosition;
        return Camera.main.WorldToScreenPoint(g.transform.position);
    }

    /// <summary>
    /// Presses, moves in 5 equal steps along x only, then releases, running one frame after each
    /// step: 7 frames in total. For example, p.x = 500 and dx = 100 moves through 520, 540, 560,
    /// 580 and 600.
    /// </summary>
    static void Drag(string name, float dx, bool touch)
    {
        Vector2 p = ScreenPoint(Find(name));
        const int steps = 5;
        if (touch) Input.HostTouch(p, TouchPhase.Began); else Input.HostMouse(true, p);
        Engine.Frame();
        for (int i = 1; i <= steps; i++)
        {
            var at = new Vector2(p.x + dx * i / steps, p.y);
            // With dx of 0, a touch reports Stationary rather than Moved. The mouse simply stays
            // held at the same point.
            if (touch) Input.HostTouch(at, dx == 0 ? TouchPhase.Stationary : TouchPhase.Moved); else Input.HostMouse(true, at);
            Engine.Frame();
        }
        var end = new Vector2(p.x + dx, p.y);
        if (touch) Input.HostTouch(end, TouchPhase.Ended); else Input.HostMouse(false, end);
        Engine.Frame();
    }

    /// <summary>Carries out one command; returns false on quit.</summary>
    public static bool Do(string line)
    {
        // Splits on spaces and drops empty entries, so repeated spaces are ignored. A blank line
        // does nothing and returns true.
        string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return true;
        // arg is null when there is no second word. Commands that parse it or look it up then
        // throw, as do commands that index w[2] when it is missing.
        string arg = w.Length > 1 ? w[1] : null;
        switch (w[0])
        {
            case "quit": return false;
            case "scene": Engine.LoadScene(arg); break;
            case "run": Run(float.Parse(arg, CultureInfo.InvariantCulture)); break;
            case "tap": Drag(arg, 0, true); break;
            case "click": Drag(arg, 0, false); break;
            // Usage is swipe name dx, with an optional fourth word "touch". Without it, the mouse
            // is used.
            case "swipe": Drag(arg, float.Parse(w[2], CultureInfo.InvariantCulture), w.Length > 3 && w[3] == "touch"); break;
            // Key names are matched case-insensitively, and one frame runs afterwards.
            case "key": Input.HostKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true)); Engine.Frame(); break;
            // Invokes onClick directly, with no pointer events, then runs one frame.
            case "press": Find(arg).GetComponent<Button>().onClick.Invoke(); Engine.Frame(); break;
            // Only the word "on" turns the toggle on. Any other word turns it off.
            case "toggle": Find(arg).GetComponent<Toggle>().isOn = w[2] == "on"; Engine.Frame(); break;
            // The text is every word after the name, rejoined with single spaces.
            case "type": Find(arg).GetComponent<InputField>().text = string.Join(" ", w.Skip(2)); Engine.Frame(); break;
            case "slider": Find(arg).GetComponent<Slider>().value = float.Parse(w[2], CultureInfo.InvariantCulture); Engine.Frame(); break;
            case "scroll":
                // Scrolls the named object's first child, which must be a RectTransform or the
                // cast throws, by moving its x.
                var content = (RectTransform)Find(arg).transform.GetChild(0);
                content.anchoredPosition = new Vector2(content.anchoredPosition.x + float.Parse(w[2], CultureInfo.InvariantCulture), content.anchoredPosition.y);
                Engine.Frame();
                break;
            // The language, platform and screen commands change settings without running a frame.
            case "language": Application.systemLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), arg, true); break;
            case "platform": Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), arg, true); break;
            case "screen": Screen.width = int.Parse(arg); Screen.height = int.Parse(w[2]); break;
            case "midi":
                // Any argument other than "connect" is treated as a note, and only "on" counts as
                // note on.
                if (arg == "connect") MIDI.HostPlugIn();
                else MIDI.HostNote(arg == "on", int.Parse(w[2]));
                Engine.Frame();
                break;
            case "ad": Advertisement.HostStart(true); break;
            case "seed": UnityEngine.Random.InitState(int.Parse(arg)); break;
            case "look": Print(Look(arg)); break;
            // Prints preferences sorted by key, with values formatted using the invariant culture.
            case "prefs": Print(PlayerPrefs.All.OrderBy(p => p.Key).Select(p => p.Key + " = " + Convert.ToString(p.Value, CultureInfo.InvariantCulture))); break;
            default: Print(new[] { "unknown command: " + w[0] }); break;
        }
        return true;
    }

    static void Print(IEnumerable<string> lines) { foreach (var l in lines) Engine.Output(l); }

    static string PathOf(GameObject g)
    {
        // Builds the path from the root down, for example Canvas/ResultTop/ScrollView.
        return g.transform.parent == null ? g.name : PathOf(g.transform.parent.gameObject) + "/" + g.name;
    }

    /// <summary>The active objects (under the named one), each with its text, sprite, colour
    /// alpha, material and position, then the GUI labels.</summary>
    public static List<string> Look(string under = null)
    {
        // With no name, starts from every root object. With a name, starts from that active object
        // only; Find throws if it is missing.
        var roots = under == null ? Engine.SceneObjects().Where(g => g.transform.parent == null).ToList() : new List<GameObject> { Find(under) };
        var lines = new List<string>();
        void Visit(GameObject g)
        {
            // An object inactive in itself is skipped along with its whole subtree.
            if (!g.activeSelf) return;
            string s = PathOf(g) + (g.transform is RectTransform rt ? " at=" + rt.anchoredPosition + " size=" + rt.sizeDelta : " pos=" + g.transform.position);
            var text = g.GetComponent<Text>();
            if (text != null) s += " text=\"" + text.text + "\"";
            var image = g.GetComponent<Image>();
            if (image != null) s += " sprite=" + image.sprite?.name + " alpha=" + image.color.a.ToString("0.00", CultureInfo.InvariantCulture);
            var renderer = g.GetComponent<Renderer>();
            // The texture offset is printed only when it is nonzero.
            if (renderer != null && renderer.material != null) s += " material=" + renderer.material.name + (renderer.material.textureOffset.magnitude > 0 ? " offset=" + renderer.material.textureOffset : "");
            // Scale is printed only when some axis differs from 1.
            if (g.transform.localScale.x != 1 || g.transform.localScale.y != 1 || g.transform.localScale.z != 1) s += " scale=" + g.transform.localScale;
            var r = g.transform.localRotation;
            // Rotation is printed once w drops below 0.99999, so the identity rotation (w = 1)
            // prints nothing.
            if (r.w < 0.99999f) s += string.Format(CultureInfo.InvariantCulture, " rot=({0:0.00}, {1:0.00}, {2:0.00}, {3:0.00})", r.x, r.y, r.z, r.w);
            var sound = g.GetComponent<AudioSource>();
            if (sound != null) s += " volume=" + sound.volume.ToString("0.00", CultureInfo.InvariantCulture);
            // An object with no Animator yields null, which is not true, so nothing is printed.
            if (g.GetComponent<Animator>()?.stopped == true) s += " animator=stopped";
            lines.Add(s);
            for (int i = 0; i < g.transform.childCount; i++) Visit(g.transform.GetChild(i).gameObject);
        }
        foreach (var r in roots) Visit(r);
        // GUI labels come after every object line.
        lines.AddRange(GUI.labels.Select(l => "[label] " + l));
        return lines;
    }
}
