// The classic stage: ModeSelect and the GamePlay run by SetupStage, whose bgmObject entries each
// hold a BlockPlayer (or a BLockPlayerFree at 21 and 22) for one row of StageManager's tables.
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Reads a non-public instance field of a newly constructed StageManager through reflection. If
    /// the field name is not found, GetField returns null and the GetValue call throws. The value
    /// must be a string array or the cast fails.
    /// </summary>
    static string[] StageTable(string field)
    {
        return (string[])typeof(StageManager).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(new StageManager());
    }

    static void ClassicGamePlay()
    {
        var canvas = Ui("Canvas", null, 960, 540, 1920, 1080);
        // StageCommon leaves KeyTouch disabled, and this scene switches it on below.
        var keyboard = StageCommon(canvas);
        ResultPanels(canvas);
        FreePlayControls(canvas);

        keyboard.GetComponent<KeyTouch>().enabled = true;
        // GameObject.Find only finds active objects, so this depends on StageCommon having already
        // built an active CharacterManager.
        keyboard.GetComponent<KeyTouch>().charactorManagerObject = GameObject.Find("CharacterManager");
        var midi = keyboard.AddComponent<KeyMidi>();
        // The warning label was made by StageCommon and is inactive. Transform.FindChild still
        // finds inactive children, so the lookup works.
        midi.warningObject = canvas.transform.FindChild("TextMidiDeviceLeftEnd").gameObject;
        midi.charactorManagerObject = GameObject.Find("CharacterManager");

        // All four tables are read with the same index i, and the number of cues sets how many
        // rows are built. The other three tables must be at least that long, or indexing throws.
        string[] sheets = StageTable("criCueSheetNames"), cues = StageTable("criCueNames"), blocks = StageTable("blockIndexCSVFiles"), questions = StageTable("questionIndexCSVFiles");
        var bgm = Enumerable.Range(0, cues.Length).Select(i =>
        {
            var player = Obj("BGM_" + cues[i]);
            var source = player.AddComponent<CriAtomSource>();
            // A cue whose name starts with "speed" plays from the second cue sheet. Every other
            // cue plays from the first.
            source.cueSheet = sheets[cues[i].StartsWith("speed") ? 1 : 0];
            source.cueName = cues[i];
            // Rows 0 to 20 get a BlockPlayer with both a block index and a question CSV. Every
            // later row gets a BLockPlayerFree, which takes only the block index.
            if (i < 21)
            {
                var block = player.AddComponent<BlockPlayer>();
                block.blockIndexCsvFileName = "CSV/SequenceIndex/" + blocks[i];
                block.questionCsvFileName = "CSV/Question/" + questions[i];
            }
            else player.AddComponent<BLockPlayerFree>().blockIndexCsvFileName = "CSV/SequenceIndex/" + blocks[i];
            // Every BGM player is built inactive, so none of them runs when the scene opens.
            player.SetActive(false);
            return player;
        }).ToArray();
        string[] notes = NoteNames.Select(n => n + "3").Concat(NoteNames.Select(n => n + "4")).ToArray();
        var keySounds = new[] { "KeySoundWulizer", "KeySoundRhodes", "KeySoundRhodesShort" }.Select(name =>
        {
            var g = Obj(name);
            Sound(g, null);
            // Builds each clip name from the player name, the note with its "3" removed, and
            // octave i / 12 + 3. For example, i = 13 gives NoteNames[1] = "C#3", so the clip is
            // KeySoundRhodes_C#4.
            g.AddComponent<PlaySoundByKey>().sounds = Enumerable.Range(0, 24).Select(i => AudioClip.Create(name + "_" + NoteNames[i % 12].Replace("3", "") + (i / 12 + 3))).ToArray();
            return g;
        }).ToArray();

        var setup = Obj("SetupStage").AddComponent<SetupStage>();
        setup.bgmObject = bgm;
        setup.keySoundObject = keySounds;
        // Both keyboard fields receive the same KeyboardTop object.
        setup.keyboardTopObject = keyboard;
        setup.keyTopObject = keyboard;

        var next = SceneButton<NextBlockButton>("NextBlockButton", canvas, 1700, 900).GetComponent<NextBlockButton>();
        // NextBlockButton always works on the first row's player, bgm[0].
        next.blockPlayer = bgm[0];
        var test = Obj("TestGamePlay").AddComponent<TestGamePlay>();
        test.highScoreTop = canvas.transform.FindChild("HighScoreTop").gameObject;
        // TestGamePlay is given a fixed score of 4321.
        test.score = 4321;
    }

    static void ModeSelect()
    {
        MainCamera();
        var canvas = Ui("Canvas", null, 960, 540, 1920, 1080);
        var music = Label("TextMusic", canvas, "R U Ready", 400, 900);
        var length = Label("TextLength", canvas, "1", 800, 900);
        var level = Label("TextLevel", canvas, "Level 1", 1200, 900);
        var mode = Label("TextMode", canvas, "", 1600, 900);
        // Places two music buttons down a column at y = 700 - 120 * index, which is 700 and 580.
        // musicIndex and soundIndex share the same index.
        foreach (var (name, index) in new[] { ("R U Ready", 0), ("Speed Fighter", 1) })
        {
            var b = SceneButton<MusicSelectButton>("Music" + index + "Button", canvas, 400, 700 - 120 * index).GetComponent<MusicSelectButton>();
            (b.textObject, b.musicName, b.musicIndex, b.soundIndex) = (music, name, index, index);
        }
        // The four length choices use indices 0 to 3, with "all" at index 3.
        foreach (var (name, index) in new[] { ("1", 0), ("2", 1), ("3", 2), ("all", 3) })
        {
            var b = SceneButton<LengthSelect>("Length" + name + "Button", canvas, 800, 700 - 120 * index).GetComponent<LengthSelect>();
            (b.textObject, b.lengthName, b.lengthIndex) = (length, name, index);
        }
        // Button names and labels count from 1, while levelIndex counts from 0.
        for (int i = 0; i < 3; i++)
        {
            var b = SceneButton<LevelSelectButton>("Level" + (i + 1) + "Button", canvas, 1200, 700 - 120 * i).GetComponent<LevelSelectButton>();
            (b.textObject, b.levelName, b.levelIndex) = (level, "Level " + (i + 1), i);
        }
        foreach (var (name, index) in new[] { ("EASY", 0), ("NORMAL", 1), ("HARD", 2) })
        {
            var b = SceneButton<ModeSelectButton>("Mode" + name + "Button", canvas, 1600, 700 - 120 * index).GetComponent<ModeSelectButton>();
            (b.textObject, b.modeName, b.modeIndex) = (mode, name, index);
        }
        for (int i = 0; i < 3; i++)
        {
            // Places three BGM buttons along the bottom at x 400, 800 and 1200. bgmIndex and
            // soundIndex share the same index.
            var b = SceneButton<BGMSelectButton>("BGM" + i + "Button", canvas, 400 + 400 * i, 150).GetComponent<BGMSelectButton>();
            (b.bgmIndex, b.soundIndex) = (i, i);
        }
        // The skip toggle starts on, and the warusoma remover field starts with the text "10".
        var skip = Img("ToggleSkipLoop", canvas, "toggle", 1600, 250, 60, 60).AddComponent<Toggle>();
        skip.isOn = true;
        Ui("InputFieldWarusomaRemover", canvas, 1300, 250, 200, 60).AddComponent<InputField>().text = "10";
    }
}
