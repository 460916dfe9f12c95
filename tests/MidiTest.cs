/*
 * Drives MIDI input through the harness's midi commands. MidiSetup stores the first note pressed
 * as the keyboard's left end. In a stage, each note maps to the on-screen key at note minus left
 * end, and that key is judged like a tap. KeyDepth reads a key's local z: it is below 0 while the
 * key is held and 0 once released. StageWithKeyboard connects a device, runs setup and opens
 * GamePlay, so the note handler is active in each test.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MidiTest : GameTest
{
    static float KeyDepth(int index) { return Host.Find("key_" + index).transform.localPosition.z; }

    [Fact]
    public void SetupStoresTheKeyPressedAsTheLeftEndForBothStageKindsAndLeavesNoHandlerBehind()
    {
        Host.Start(scene: "MidiSetup");
        // Scanning with no device only prompts for the setup button, and setup shows no device
        // image until a device connects.
        Do("run 0.1", "press ScanMidiDeviceButton");
        Assert.Equal("Push Setup Midi button", Get<UnityEngine.UI.Text>("TextInfo").text);
        Do("press SetupMidiButton");
        Assert.False(Active("ImageSetupDevice"));
        Do("midi connect", "press SetupMidiButton");
        // While waiting for a note, both buttons are hidden.
        Assert.True(Active("ImageSetupDevice") && Active("TextWaiting"));
        Assert.False(Active("SetupMidiButton") || Active("ScanMidiDeviceButton"));
        Do("midi on 48");
        Assert.Equal("Got note:48", Get<UnityEngine.UI.Text>("TextResult").text);
        // Two GamePlay loads still map note 60 to key_12, the note minus the left end of 48. The
        // left end of 48 is stored in both SetupStage and StageManager.
        Do("scene GamePlay", "run 3", "midi on 60", "midi off 60", "scene GamePlay", "run 3", "midi on 60");
        Assert.Equal((48, 48), (SetupStage.midiDeviceLeftEnd, StageManager.midiDeviceLeftEnd));
        Assert.True(KeyDepth(12) < 0);
    }

    static void StageWithKeyboard(int leftEnd)
    {
        StageManager.midiDeviceLeftEnd = leftEnd;
        Do("midi connect");
        Host.Start(scene: "MidiSetup");
        Do("run 0.1", "press SetupMidiButton", "scene GamePlay", "run 0.1");
    }

    [Fact]
    public void NotesPlayTheKeysFromTheLeftEndAndAreJudgedLikeTaps()
    {
        StageWithKeyboard(48);
        // Note 60 plays the C4 cue on key_12 but is a wrong key this early, so the total stays at
        // 0.
        Do("midi on 60");
        Assert.True(Logged("[cue] wurlitzer/wurlitzer_C4"));
        Assert.True(KeyDepth(12) < 0);
        Assert.Equal(0, ScoreManager.totalScore);
        Assert.Equal("minus", Sprite("OneScorePlus"));
        // The key stays down as long as the note is held and comes back to 0 on note off.
        Do("run 0.5");
        Assert.True(KeyDepth(12) < 0);
        Do("midi off 60");
        Assert.Equal(0, KeyDepth(12));
        // At about 2.6 s, note 48 hits key_0 for 100, and a wrong note then takes 10, leaving 90.
        Do("run 2", "midi on 48", "midi off 48");
        Assert.Equal(100, ScoreManager.totalScore);
        Do("midi on 60", "midi off 60");
        Assert.Equal(90, ScoreManager.totalScore);
    }

    [Fact]
    public void OnlyTheTwentyFourKeysAndFourHeldNotesCount()
    {
        StageWithKeyboard(48);
        // Note 47 is below the left end and 72 is the left end plus 24, one past the last key, so
        // neither plays.
        Do("midi on 47", "midi on 72");
        Assert.False(Logged("[cue] wurlitzer/"));
        // Of five held notes only four sound: 51 (D#3) plays and 52 (E3) does not.
        Do("midi on 48", "midi on 49", "midi on 50", "midi on 51", "midi on 52");
        Assert.True(Logged("wurlitzer_D#3"));
        Assert.False(Logged("wurlitzer_E3"));
        // Releasing 48 frees a slot, so 52 now plays.
        Do("midi off 48", "midi on 52");
        Assert.True(Logged("wurlitzer_E3"));
    }

    [Fact]
    public void WithoutALeftEndANoteShowsTheWarningUntilItIsReleased()
    {
        // With a left end of -1 no key is mapped; the warning appears on note on and hides on note
        // off.
        StageWithKeyboard(-1);
        Do("midi on 60");
        Assert.True(Active("TextMidiDeviceLeftEnd"));
        Assert.False(Logged("[cue] wurlitzer/"));
        Do("midi off 60");
        Assert.False(Active("TextMidiDeviceLeftEnd"));
    }

    [Fact]
    public void NotesAreIgnoredWhileTheWarusomaSitsOnTheKeyboard()
    {
        Do("seed 3");
        StageWithKeyboard(48);
        // With seed 3 the warusoma is in front mode by 7 s, and a note then plays no cue.
        Do("run 7");
        Assert.Equal(MoveWarusoma.MOVE_MODE_FRONT, Get<CharacterManager>("CharacterManager").getWarusoma().GetComponent<MoveWarusoma>().moveMode);
        Do("midi on 60");
        Assert.False(Logged("[cue] wurlitzer/"));
    }
}
