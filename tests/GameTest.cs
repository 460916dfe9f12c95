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

    protected GameTest()
    {
        foreach (var type in typeof(GameManager).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
        {
            foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            type.TypeInitializer?.Invoke(null, null);
        }
        Engine.Reset();
        PlayerPrefs.Folder = prefsFolder;
        UnityEngine.Random.InitState(1);
        MIDI.HostReset();
        Advertisement.HostStart(false);
        Screen.width = 1920;
        Screen.height = 1080;
        Application.systemLanguage = SystemLanguage.English;
        Host.Lines.Clear();
    }

    public void Dispose()
    {
        if (Directory.Exists(prefsFolder)) Directory.Delete(prefsFolder, true);
    }

    protected static void Do(params string[] commands) { foreach (var c in commands) Host.Do(c); }

    protected static T Get<T>(string name) where T : class { return Host.Find(name).GetComponent<T>(); }

    protected static bool Logged(string text) { return Host.Lines.Any(l => l.Contains(text)); }

    protected static bool Active(string name) { return Engine.SceneObjects().Any(g => g.name == name && g.activeInHierarchy); }
}
