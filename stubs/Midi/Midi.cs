// Stand-in for the MIDI plug-in (MIDI, MIDIManager) and the keyboards plugged into the device. The
// host plugs virtual keyboards in and plays notes; a keyboard's notes reach MIDI.noteEvent once
// MIDIManager.createMidiObject has connected it. The native count lives in native/mididevice.c.
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Loader;
using UnityEngine;

public static class MIDI
{
    const string Library = "mididevice";
    static int plugged, connected;

    public static event Action<bool, int> noteEvent;

    [DllImport(Library)]
    static extern void setMidiConnectedCount(int count);

    /// <summary>Maps the plug-in's "__Internal" imports to the native part of this stand-in.</summary>
    [ModuleInitializer]
    internal static void MapInternal()
    {
        AssemblyLoadContext.Default.ResolvingUnmanagedDll += (assembly, name) =>
            name == "__Internal" ? NativeLibrary.Load(Library, typeof(MIDI).Assembly, null) : IntPtr.Zero;
    }

    public static void HostPlugIn() { plugged++; }

    public static void HostReset() { plugged = connected = 0; noteEvent = null; setMidiConnectedCount(0); }

    internal static void Connect()
    {
        connected = plugged;
        setMidiConnectedCount(connected);
        Debug.Log("[midi] connected keyboards: " + connected);
    }

    public static void HostNote(bool noteDown, int note)
    {
        if (connected == 0) { Debug.Log("[midi] no keyboard connected"); return; }
        noteEvent?.Invoke(noteDown, note);
    }
}

public class MIDIManager : MonoBehaviour
{
    public void createMidiObject() { MIDI.Connect(); }
}
