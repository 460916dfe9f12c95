/*
 * Plays the GamePlay scene directly. It checks the start image, tap judgement and key cues, score
 * arithmetic, block progression and the achievement saved at the end. StartStage runs 0.1 s after
 * starting so that scene objects exist before the first lookup. Block fetches the GameManager
 * again on every read and pulls its private playback by reflection. ScoreManager.totalScore is
 * static and is asserted directly.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GamePlayTest : GameTest
{
    static GameManager Manager { get { return Get<GameManager>("GameManager"); } }
    static int Block { get { return Field<CriAtomExPlayback>(Manager, "playback").GetCurrentBlockIndex(); } }

    static void StartStage()
    {
        Host.Start(scene: "GamePlay");
        Host.Run(0.1f);
    }

    [Fact]
    public void AStagePlayedByTapsEndsWithTheResultsAndSavesTheAchievement()
    {
        StartStage();
        // By 0.85 s the start image is mostly opaque.
        Do("run 0.85");
        Assert.True(Get<UnityEngine.UI.Image>("ImageGameStart").color.a > 0.8f);
        // A correct tap at 2.5 s plays the C3 cue, shows Fire1_0 and puts a 1 in the hundreds
        // digit of the one-shot score, meaning 100 points.
        Do("run 1.65", "tap key_0");
        Assert.True(Logged("[cue] wurlitzer/wurlitzer_C3"));
        Assert.True(Active("Fire1_0"));
        Assert.Equal("num1", Sprite("OneScore100"));
        // Exactly one character must be in CATCHED mode at this point.
        var caught = Engine.SceneObjects().Single(g => g.activeSelf && g.GetComponent<MoveFurusoma>()?.moveMode == MoveFurusoma.MoveMode.CATCHED);
        Do("run 0.55");
        Assert.True(caught.transform.position.y > 13);
        // Clicking key_4 near the right side enlarges the right slide button within half a second.
        Do("run 0.35", "click key_4", "run 0.5");
        Assert.True(Host.Find("KeySlideButtonToRight").transform.localScale.x > 1);
        Do("run 0.4", "tap key_7");
        Do("run 6.5", "tap key_14", "run 0.9", "tap key_18", "run 0.9", "tap key_10");
        Do("run 6.5");
        Assert.True(Active("ImageGameClear"));
        Assert.False(Active("ResultTop"));
        Do("run 4.2");
        Assert.True(Active("ResultTop"));
        // The stage saves an achievement above 0.9 for easy_1 level 1, together with a played flag
        // of 1.
        Assert.True(PlayerPrefs.GetFloat("ac_r_u_ready_easy_1_1") > 0.9f);
        Assert.Equal(1, PlayerPrefs.GetInt("played_r_u_ready_easy_1_1"));
    }

    [Fact]
    public void BackToStageSelectStopsTheMusic()
    {
        StartStage();
        Do("run 3");
        Assert.Equal(1, Block);
        // The manager is captured before leaving the scene, so its playback can still be read
        // after the switch to LevelSelect, where the index is -1.
        var manager = Manager;
        Do("press BackButton");
        Assert.Equal(-1, Field<CriAtomExPlayback>(manager, "playback").GetCurrentBlockIndex());
        Assert.True(Logged("[scene] LevelSelect"));
    }

    [Fact]
    public void TheScoreFallsWithTimeFromFullPointsToTheFloor()
    {
        StartStage();
        var scores = Get<ScoreManager>("ScoreManager");
        // Worked points at level 0: 0.3 s after start is full 100, 3.3 s adds 55 for 155, and 20 s
        // adds the floor of 10 for 165.
        scores.addScoreByTimeFromStart(0.3f);
        Assert.Equal(100, ScoreManager.totalScore);
        scores.addScoreByTimeFromStart(3.3f);
        Assert.Equal(155, ScoreManager.totalScore);
        scores.addScoreByTimeFromStart(20f);
        Assert.Equal(165, ScoreManager.totalScore);
        // At level index 2 a hit at 0 s adds 200, giving 365 and a 2 in the hundreds digit.
        SetupStage.levelIndex = 2;
        scores.addScoreByTimeFromStart(0f);
        Assert.Equal(365, ScoreManager.totalScore);
        Assert.Equal("num2", Sprite("OneScore100"));
    }

    [Fact]
    public void AWrongKeyCostsTenButNeverTakesTheTotalBelowZero()
    {
        StartStage();
        // A wrong key at a total of 0 shows the minus sign and leaves the total at 0 rather than
        // -10.
        Do("run 1", "tap key_1");
        Assert.Equal(0, ScoreManager.totalScore);
        Assert.Equal("minus", Sprite("OneScorePlus"));
        // A hit followed by a miss gives 100 - 10 = 90. The total display has five digits with
        // digit 0 leftmost, so 00090 puts the 9 in digit 3.
        Do("run 1.5", "tap key_0", "tap key_1");
        Assert.Equal(90, ScoreManager.totalScore);
        Assert.Equal("num9", Sprite("TotalScoreDispDigit3"));
    }

    [Fact]
    public void BlocksMoveOnWhenEmptyWhenAllHitAndAfterTheFourthPass()
    {
        StartStage();
        // The empty opening block moves on by itself, so block 1 is playing at 2 s.
        Do("run 2");
        Assert.Equal(1, Block);
        // Only two keys are hit, so Little0Normal_0 stays uncaught and block 1 repeats, with the
        // loop digit counting 2 and then 3.
        Do("run 2.4", "tap key_0", "tap key_4");
        Do("run 0.6");
        Assert.True(Active("Little0Normal_0"));
        Do("run 5");
        Assert.Equal(1, Block);
        Assert.Equal("num2", Sprite("LoopCountDispDigit0"));
        Do("run 8");
        Assert.Equal("num3", Sprite("LoopCountDispDigit0"));
        // After a while the uncaught character switches to LEAVE.
        Do("run 1");
        Assert.Equal(MoveFurusoma.MoveMode.LEAVE, Get<MoveFurusoma>("Little0Normal_0").moveMode);
        // After the fourth pass the game moves to block 2 even though it was not cleared, and the
        // loop count restarts at 1.
        Do("run 15");
        Assert.Equal(2, Block);
        Assert.Equal("num1", Sprite("LoopCountDispDigit0"));
        // Hitting all three keys of block 2 moves on to block 3 within one pass.
        Do("run 0.9", "tap key_14", "run 1", "tap key_18", "run 1", "tap key_10", "run 6");
        Assert.Equal(3, Block);
    }
}
