// MidiSetup: the setup button and its panel, the scan button, the left-end text.
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Builds the MIDI setup scene as Register adds it: every object is created and its fields
    /// wired here, and the behaviours' Awake runs only after this builder returns, so each
    /// reference set below is in place by then.
    /// </summary>
    static void MidiSetup()
    {
        MainCamera();
        var canvas = Ui("Canvas", null, 960, 540, 1920, 1080);
        var info = Label("TextInfo", canvas, "Plug a MIDI keyboard in and press Setup", 960, 900);
        // Deactivates the object and hands it back, so each panel part is made and hidden in one
        // expression; these parts reach the behaviours only through the fields set below.
        GameObject Hidden(GameObject g) { g.SetActive(false); return g; }
        var deviceBase = Hidden(Img("ImageSetupDeviceBase", canvas, "setup_device_base", 960, 600, 1200, 300));
        var device = Hidden(Img("ImageSetupDevice", canvas, "setup_device", 960, 600, 1000, 200));
        var messageBase = Hidden(Img("ImageMessageBase", canvas, "message_base", 960, 400, 1200, 150));
        var message = Hidden(Img("ImageMessage", canvas, "message_press_left_end", 960, 400, 1000, 100));
        var resultBase = Hidden(Img("ImageResultBase", canvas, "result_base", 960, 250, 800, 120));
        // The waiting and result labels share the spot 960, 250, over the result base image.
        var waiting = Hidden(Label("TextWaiting", canvas, "Waiting for a key", 960, 250));
        var result = Hidden(Label("TextResult", canvas, "", 960, 250));
        var done = Hidden(Label("TextDone", canvas, "Done", 960, 150));

        var midi = Obj("MIDIManager");
        midi.AddComponent<MIDIManager>();
        var handler = midi.AddComponent<MidiEventHandler>();
        handler.textObject = info;
        handler.textResultObject = result;
        handler.textDoneObject = done;
        // The waiting label is handed both to this handler and to the setup button below.
        handler.textWaitingObject = waiting;

        var scan = SceneButton<ScanMidiDeviceButton>("ScanMidiDeviceButton", canvas, 1300, 100);
        scan.GetComponent<ScanMidiDeviceButton>().textObject = info;
        var setup = SceneButton<SetupMidiButton>("SetupMidiButton", canvas, 960, 100).GetComponent<SetupMidiButton>();
        setup.midiManagerObject = midi;
        setup.textObject = info;
        setup.imageSetupDeviceBaseObject = deviceBase;
        setup.imageSetupDeviceObject = device;
        setup.imageMessageBaseObject = messageBase;
        setup.imageMessageObject = message;
        setup.imageResultBaseObject = resultBase;
        setup.textWaitingObject = waiting;
        setup.scanButtonObject = scan;

        Label("TextLeftEnd", canvas, "", 960, 50).AddComponent<GetMidiDeviceLeftEnd>();
        // LevelSelect is a scene name that Register adds, so the back button points at a scene
        // this program builds.
        SceneButton<SceneChangeButton>("BackButton", canvas, 100, 1000).GetComponent<SceneChangeButton>().sceneName = "LevelSelect";
    }
}
