using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts as a fresh run of the game would: the scripts' statics at their
/// first values, an empty engine, a new PlayerPrefs folder, a seeded Random.</summary>
public abstract class GameTest : IDisposable
{
    readonly string prefsFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    /// <summary>The scripts' statics as a fresh run starts them, taken before any test runs.</summary>
    static readonly (FieldInfo, object)[] FirstValues = typeof(GameManager).Assembly.GetTypes()
        .Where(t => !t.IsGenericTypeDefinition)
        .SelectMany(t =>
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
            return t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral && !f.IsInitOnly);
        })
        .Select(f => (f, f.GetValue(null))).ToArray();

    protected GameTest()
    {
        foreach (var (field, value) in FirstValues) field.SetValue(null, value);
        Engine.Reset();
        PlayerPrefs.Folder = prefsFolder;
        UnityEngine.Random.InitState(1);
        MIDI.HostReset();
        Advertisement.HostStart(false);
        Screen.width = 1920;
        Screen.height = 1080;
        Application.systemLanguage = SystemLanguage.English;
        Application.platform = RuntimePlatform.Android;
        Host.Lines.Clear();
    }

    public void Dispose()
    {
        if (Directory.Exists(prefsFolder)) Directory.Delete(prefsFolder, true);
    }

    /// <summary>Plays r_u_ready_easy_1 (or the stage already chosen) catching all six characters,
    /// up to the results.</summary>
    protected static void PlayWholeStage()
    {
        Engine.LoadScene("GamePlay");
        Do("run 2.6", "tap key_0", "run 0.9", "click key_4", "run 0.9", "tap key_7");
        Do("run 6.5", "tap key_14", "run 0.9", "tap key_18", "run 0.9", "tap key_10", "run 10.7");
    }

    protected static void Do(params string[] commands) { foreach (var c in commands) Host.Do(c); }

    protected static T Get<T>(string name) where T : class { return Host.Find(name).GetComponent<T>(); }

    protected static bool Logged(string text) { return Host.Lines.Any(l => l.Contains(text)); }

    /// <summary>A script's private field, read as the inspector would show it.</summary>
    protected static T Field<T>(object o, string name)
    {
        for (var t = o.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null) return (T)f.GetValue(o);
        }
        throw new ArgumentException(name);
    }

    protected static string Sprite(string name) { return Get<UnityEngine.UI.Image>(name).sprite.name; }

    protected static bool Active(string name) { return Engine.SceneObjects().Any(g => g.name == name && g.activeInHierarchy); }
}
