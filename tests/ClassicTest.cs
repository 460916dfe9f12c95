/*
 * Plays classic mode through its screens: music and level selection feeding SetupStage, stages
 * that advance block by block, free play with its loop toggle and debug keys, and question-line
 * parsing. Each test sets state, which may be PlayerPrefs or SetupStage's static fields, before
 * Host.Start, so that the scene reads it when it loads. Block reads the current block index from
 * the playback field of the named object's player.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ClassicTest : GameTest
{
    /// <summary>
    /// The cast to object lets ?? join two unrelated component types. A null BlockPlayer lookup
    /// then falls through to BLockPlayerFree.
    /// </summary>
    static int Block(string player) { return Field<CriAtomExPlayback>((object)Get<BlockPlayer>(player) ?? Get<BLockPlayerFree>(player), "playback").GetCurrentBlockIndex(); }

    [Fact]
    public void TheClassicSelectScreenStartsAStagePlayedThroughItsBlockPlayer()
    {
        Host.Start(classic: true, scene: "ModeSelect");
        Do("run 0.1", "press Music1Button", "press LengthallButton", "press Level2Button");
        Assert.Equal("Speed Fighter", Get<UnityEngine.UI.Text>("TextMusic").text);
        Assert.Equal("all", Get<UnityEngine.UI.Text>("TextLength").text);
        Do("toggle ToggleSkipLoop off", "type InputFieldWarusomaRemover 3", "press ModeNORMALButton", "run 0.1");
        Assert.Equal((false, 3, 17), (SetupStage.loop, SetupStage.warusomaRemover, SetupStage.bgmIndex));
        Assert.True(Logged("[cue] speed_fighter/speed_fighter_normal_all"));
        Assert.True(Active("KeySoundRhodesShort") && !Active("KeySoundWulizer"));
        // Tapping key_0 after 2.5 s makes the total 150. The tap on key_1 0.1 s later lowers it by
        // 10, to 140.
        Do("run 2.5", "tap key_0");
        Assert.True(Logged("KeySoundRhodesShort plays KeySoundRhodesShort_C3"));
        Assert.Equal(150, ScoreManager.totalScore);
        Assert.Contains(Host.Look(), l => l == "[label] block index:1");
        Do("run 0.1", "tap key_1");
        Assert.Equal(140, ScoreManager.totalScore);
    }

    [Fact]
    public void NextBlockTheZKeyAndTheLastBlockOfTheClassicStage()
    {
        Host.Start(classic: true, scene: "GamePlay");
        Do("run 2.1");
        Assert.Equal(1, Block("BGM_r_u_ready_easy_1"));
        // Each NextBlockButton press followed by 8 s moves the player one block on, from 1 to 3;
        // at block 3 the clear image shows.
        Do("press NextBlockButton", "run 8");
        Assert.Equal(2, Block("BGM_r_u_ready_easy_1"));
        Do("press NextBlockButton", "run 8");
        Assert.Equal(3, Block("BGM_r_u_ready_easy_1"));
        Assert.True(Active("ImageGameClear"));
        Do("run 4.1");
        Assert.True(Active("ResultTop"));
        Do("key Z");
        // The Z key stops the player, which reads -1, and goes to the high-score screen.
        Assert.Equal(-1, Block("BGM_r_u_ready_easy_1"));
        Assert.True(Active("HighScoreTop"));
        Assert.Equal("num4", Sprite("HighScoreDigitsDigit1"));
    }

    [Fact]
    public void ClassicFreePlayRunsThroughBLockPlayerFree()
    {
        // i / 4 picks the level and i % 4 the length, so i = 0 to 10 covers easy and normal in all
        // four lengths, and hard 1 to 3. Hard all, the stage started below, gets no record.
        for (int i = 0; i < 11; i++) PlayerPrefs.SetFloat("ac_r_u_ready_" + new[] { "easy", "normal", "hard" }[i / 4] + "_" + new[] { "1", "2", "3", "all" }[i % 4] + "_1", 0.6f);
        Host.Start(classic: true, scene: "LevelSelect");
        Do("run 0.1", "press RUReady_hard_all_Free_Button", "run 0.1");
        Assert.True(Logged("[cue] r_u_ready_r_u_sure/r_u_ready_hard_all_free"));
        Do("toggle ToggleLoopOnFreePlay on", "run 2.5", "tap key_5", "run 8");
        Assert.Equal(1, Block("BGM_r_u_ready_hard_all_free"));
        Assert.True(Active("Thumb0Normal_0"));
        Do("run 3.1");
        Assert.True(Active("Fire1_0"));
        Do("press ButtonFwdOnFreePlay", "run 8");
        Assert.Equal(2, Block("BGM_r_u_ready_hard_all_free"));
        Do("key B", "run 8");
        Assert.Equal(1, Block("BGM_r_u_ready_hard_all_free"));
        Assert.False(Active("Thumb0Normal_0"));
        // With looping off, 19 s of play returns to LevelSelect.
        Do("key N", "toggle ToggleLoopOnFreePlay off", "run 19");
        Assert.Equal("LevelSelect", Engine.CurrentScene);
    }

    [Fact]
    public void SetupStageChoosesTheRowTheKeySoundAndFreeRows()
    {
        // Each tuple gives music, mode, length and free play, followed by the bgmIndex row
        // expected for them. For example, music 0, mode 1, length 2 gives row 6, and the free rows
        // are 21 and 22.
        foreach (var (music, mode, length, free, row) in new[] { (0, 1, 2, false, 6), (0, 2, 3, false, 11), (1, 0, 1, false, 13), (1, 2, 3, false, 20), (0, 0, 0, true, 21), (1, 1, 2, true, 22) })
        {
            (SetupStage.musicIndex, SetupStage.modeIndex, SetupStage.lengthIndex, SetupStage.freeMode, SetupStage.keySoundIndex) = (music, mode, length, free, 1);
            Host.Start(classic: true, scene: "GamePlay");
            Assert.Equal(row, SetupStage.bgmIndex);
            Assert.True(Engine.SceneObjects().Single(g => g.name.StartsWith("BGM_") && g.activeSelf) == Get<SetupStage>("SetupStage").bgmObject[row]);
            // The beat is -1 in free play and 4 otherwise.
            Assert.Equal(free ? -1f : 4f, Get<KeyColor>("KeyboardTop").beat);
            Assert.True(Active("KeySoundRhodes") && !Active("KeySoundWulizer") && !Active("KeySoundRhodesShort"));
        }
    }

    [Fact]
    public void QuestionLinesParseNotesScalesMuteAndTheCharacterType()
    {
        var sharp = new QuestionCSV();
        sharp.parseLine("Fs4,4,-7,11500,2,C4_D4_E4_sF4_G4");
        Assert.Equal((18, 3, 1, 2, false), (sharp.keyIndex, sharp.characterFinger, sharp.characterPitch, sharp.characterShift, sharp.mute));
        // C3 parses to 0 and C4 to 12, so Fs4 is 18, and a finger of 4 becomes characterFinger 3.
        Assert.Equal(new[] { 12, 14, 16, 17, 19 }, sharp.scaleDispIndex);
        Assert.Equal(24, sharp.characterTypeIndex);
        var flat = new QuestionCSV();
        flat.parseLine("Bf3,1,0,12500,2,M");
        // The M in the last field sets mute.
        Assert.Equal((10, 0, 0, 0, true, 2), (flat.keyIndex, flat.characterFinger, flat.characterPitch, flat.characterShift, flat.mute, flat.characterTypeIndex));
        var plain = new QuestionCSV();
        plain.parseLine("C3,1,0,2500,1,C3_D3");
        // With 1 in the fifth field, the scale list C3_D3 is left unparsed and scaleDispIndex
        // stays null.
        Assert.Equal((0, 1, (int[])null), (plain.keyIndex, plain.characterTypeIndex, plain.scaleDispIndex));
    }
}
