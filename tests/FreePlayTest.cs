/*
 * Runs free-play mode end to end. Each test unlocks the hard "all" free button, opens LevelSelect,
 * presses that button and then advances simulated time with Do commands. It checks the spawned
 * characters, the playback block index and the saved preferences. Characters counts active objects
 * that carry a MoveFurusoma component. Block reads the GameManagerFree's private playback field,
 * so StartFreePlay must run before Free is fetched.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FreePlayTest : GameTest
{
    static GameManagerFree Free { get { return Get<GameManagerFree>("GameManagerFree"); } }
    /// <summary>
    /// The manager is passed in, not looked up, so a test can capture one instance once and read
    /// that same playback after every step.
    /// </summary>
    static int Block(GameManagerFree free) { return Field<CriAtomExPlayback>(free, "playback").GetCurrentBlockIndex(); }
    static int Characters { get { return Engine.SceneObjects().Count(g => g.activeSelf && g.GetComponent<MoveFurusoma>() != null); } }

    static void StartFreePlay()
    {
        for (int i = 0; i < 11; i++) PlayerPrefs.SetFloat("ac_r_u_ready_" + new[] { "easy", "normal", "hard" }[i / 4] + "_" + new[] { "1", "2", "3", "all" }[i % 4] + "_1", 0.6f);
        Host.Start(scene: "LevelSelect");
        Do("run 0.1");
        Assert.True(Active("RUReady_hard_all_Free_Button"));
        Do("press RUReady_hard_all_Free_Button", "run 0.1");
    }

    [Fact]
    public void KeysPressedInFreePlaySpawnCharactersThatAreCaughtAndTheEndSavesPlayed()
    {
        StartFreePlay();
        Assert.True(Active("ButtonFwdOnFreePlay") && Active("ButtonBwdOnFreePlay") && Active("ToggleLoopOnFreePlay"));
        Assert.DoesNotContain(Engine.SceneObjects(), g => g.name.StartsWith("ImageWD_") && g.activeInHierarchy);
        // Both inputs land about 0.1 s into play. Half a second later no character has spawned
        // yet, and by 2 s there is one per key.
        Do("tap key_3", "click key_16", "run 0.5");
        Assert.Equal(0, Characters);
        Do("run 1.5");
        Assert.Equal(2, Characters);
        // Once Fire1_0 shows a catch, a further second clears every character.
        Do("run 3.1");
        Assert.True(Active("Fire1_0"));
        Do("run 1");
        Assert.Equal(0, Characters);
        // After the piece ends, free play stores its own played flag and returns to LevelSelect.
        Do("run 16");
        Assert.Equal(1, PlayerPrefs.GetInt("played_r_u_ready_hard_free_1"));
        Assert.Equal("LevelSelect", Engine.CurrentScene);
        Do("run 0.1");
        // The twelve open stages still show three new badges each after a free-play run.
        Assert.Equal(12 * 3, Engine.SceneObjects().Count(g => g.name == "BadgeNew(Clone)"));
    }

    [Fact]
    public void TheLoopToggleAndTheForwardAndBackStepsSteerTheBlocks()
    {
        StartFreePlay();
        var free = Free;
        // With the loop on, playback stays in block 1 over an 8 s pass and the loop counter's
        // first digit advances to 2.
        Do("toggle ToggleLoopOnFreePlay on", "run 2.5");
        Assert.Equal(1, Block(free));
        Do("run 8");
        Assert.Equal(1, Block(free));
        Assert.Equal("num2", Sprite("LoopCountDispDigit0"));
        // N steps forward one block even while looping.
        Do("key N", "run 8");
        Assert.Equal(2, Block(free));
        // B steps back to block 1. With the loop now off, playback stays there for 7.9 s and then
        // advances to block 2 within 8 more seconds.
        Do("key B", "toggle ToggleLoopOnFreePlay off", "run 7.9");
        Assert.Equal(1, Block(free));
        Do("run 8");
        Assert.Equal(2, Block(free));
        Do("press ButtonBwdOnFreePlay", "run 8");
        Assert.Equal(1, Block(free));
    }

    [Fact]
    public void AtMostFiveKeysAreRecordedAndFiveCharactersTracked()
    {
        StartFreePlay();
        Do("run 2.5");
        // Seven keys are tapped, but only five characters come out of them.
        for (int i = 0; i < 7; i++) Do("tap key_" + i);
        Do("run 8");
        Assert.Equal(5, Characters);
        // While five are already tracked, further taps add none.
        for (int i = 0; i < 5; i++) Do("tap key_" + i);
        Do("run 1");
        Assert.Equal(5, Characters);
    }

    [Fact]
    public void AKeyMapsToPitchAboveKeyElevenAndToItsShift()
    {
        StartFreePlay();
        // key_13 lies above key 11 and spawns a character in the "1" name group, while key_2
        // spawns in the "0" group.
        Do("run 2.5", "tap key_13", "tap key_2", "run 8");
        var spawned = Engine.SceneObjects().Where(g => g.activeSelf && g.GetComponent<MoveFurusoma>() != null).Select(g => g.name).OrderBy(n => n).ToArray();
        // Both sides are sorted and Flat is rewritten to Sharp, so spawn order and the flat/sharp
        // spelling of the shifted key do not matter.
        Assert.Equal(new[] { "Index0Normal_0", "Thumb1Sharp_0" }.OrderBy(n => n), spawned.Select(n => n.Replace("Flat", "Sharp")));
    }
}
