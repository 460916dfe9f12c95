/*
 * Tests the warusoma that sits on the keyboard: the swipe countdown until it runs away, blocked
 * keys under it, automatic removal from the remover stock, the keyboard slide, the swipe-count
 * table by play count, the stock limits and the gauge sprites. Swipe counts come from
 * WarusomaSwipeCountManager keyed by the play count, so tests set the play count before starting.
 * KeyCues counts wurlitzer cue lines in the host log and is used to tell whether a key input
 * reached a key.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WarusomaTest : GameTest
{
    static MoveWarusoma Warusoma { get { return Get<CharacterManager>("CharacterManager").getWarusoma().GetComponent<MoveWarusoma>(); } }

    /// <summary>With this seed the warusoma comes at the first question block.</summary>
    static void StageWithWarusoma()
    {
        Do("seed 3");
        Host.Start(scene: "GamePlay");
        Do("run 2.5");
    }

    static int KeyCues { get { return Host.Lines.Count(l => l.StartsWith("[cue] wurlitzer/")); } }

    [Fact]
    public void SwipesCountTheWarusomaDownUntilItRunsAwayAndItCoversTheKeysUnderIt()
    {
        // A play count of 10 keeps the required swipes between 3 and 6.
        PlayCountManager.setCount(10);
        StageWithWarusoma();
        Assert.True(Logged("SEWarusomaStart plays"));
        // Once it lands, the body swaps to waruBodyB, the on-keyboard sound plays and the counter
        // material's name ends in the remaining count.
        Do("run 4.6");
        Assert.True(Active("waruBodyB"));
        Assert.False(Active("waruBody"));
        Assert.True(Logged("SE plays se_on_keyboard"));
        int remain = Warusoma.getSwipeRemain();
        Assert.InRange(remain, 3, 6);
        Assert.Equal("Materials/WarusomaSwipe/WarusomaSwipeCounter" + remain, Get<Renderer>("PlaneWarusomaSwipeCounter").material.name);
        float x = Warusoma.transform.position.x;
        // The 24 keys are ordered by horizontal distance from the warusoma, so the first is taken
        // as covered and the last as clear of it.
        var byDistance = Enumerable.Range(0, 24).Select(i => "key_" + i).OrderBy(k => System.Math.Abs(Host.Find(k).transform.position.x - x)).ToList();
        string covered = byDistance.First();
        int cues = KeyCues, score = ScoreManager.totalScore;
        // Tapping or clicking the covered key plays no cue and leaves the score unchanged.
        Do("tap " + covered, "click " + covered);
        Assert.Equal((cues, score), (KeyCues, ScoreManager.totalScore));

        // Swipes of 150 on the body or of 300 on another key do not count. A 300 swipe made with
        // touch counts one.
        Do("swipe waruBodyB 150", "swipe " + byDistance.Last() + " 300");
        Assert.Equal(remain, Warusoma.getSwipeRemain());
        Do("swipe waruBodyB 300 touch");
        Assert.Equal(remain - 1, Warusoma.getSwipeRemain());
        Assert.Equal("Materials/WarusomaSwipe/WarusomaSwipeCounter" + (remain - 1), Get<Renderer>("PlaneWarusomaSwipeCounter").material.name);
        while (Warusoma.getSwipeRemain() > 0) Do("run 0.3", "swipe waruBodyB -300");
        Assert.Equal(MoveWarusoma.MOVE_MODE_RUN_AWAY, Warusoma.moveMode);
        Assert.False(Active("PlaneWarusomaSwipeCounter"));
        // At zero the counter hides, the warusoma runs away and is gone 2.1 s later, and the
        // covered key then plays again.
        Do("run 2.1");
        Assert.False(Warusoma.gameObject.activeSelf);
        cues = KeyCues;
        Do("tap " + covered);
        Assert.Equal(cues + 1, KeyCues);
    }

    [Fact]
    public void AStockedRemoverIsUsedUpAndTheWarusomaRunsAwayOnItsOwn()
    {
        // A stock of 3 spends one remover as the warusoma arrives, leaving 2, and fires the beam
        // and trail.
        PlayerPrefs.SetInt("WarusomaAutoRemoverKey", 3);
        StageWithWarusoma();
        Assert.Equal(2, WARManager.getWarusomaAutoRemoverCount());
        Assert.True(Logged("SEWarBeam plays"));
        Assert.True(Active("WarusomaTrail"));
        Do("run 1.6");
        // With a stock of 2 the gauge shows level image 1 but not 2.
        Assert.True(Active("ImageWD_1"));
        Assert.False(Active("ImageWD_2"));
        Do("run 2");
        Assert.Equal(MoveWarusoma.MOVE_MODE_RUN_AWAY, Warusoma.moveMode);
        Assert.True(Active("WarusomaHit"));
    }

    [Fact]
    public void TheSlideButtonsMoveTheKeyboardFromEndToEnd()
    {
        Host.Start(scene: "GamePlay");
        Do("run 0.5");
        var keys = Host.Find("Keys").transform;
        // After 0.2 s the keys are midway. They stop at x -2 after the second press, and a third
        // press moves them no further.
        Do("press KeySlideButtonToRight", "run 0.2");
        float midway = keys.position.x;
        Assert.InRange(midway, -1.9f, 1.9f);
        Do("press KeySlideButtonToRight", "run 0.4");
        Assert.Equal(-2f, keys.position.x, 3);
        Do("press KeySlideButtonToRight", "run 0.6");
        Assert.Equal(-2f, keys.position.x, 3);
        // At the right end the last key, key_23, plays B4.
        Do("tap key_23");
        Assert.True(Logged("wurlitzer_B4"));
        Do("press KeySlideButtonToLeft", "run 0.6");
        Assert.Equal(2f, keys.position.x, 3);
    }

    [Fact]
    public void TheSwipeCountTableGoesByPlayCountWithoutAnImmediateRepeat()
    {
        Host.Start(scene: "GamePlay");
        // At a play count of 5, thirty draws stay within 2 to 4 and never repeat the previous
        // value.
        PlayCountManager.setCount(5);
        WarusomaSwipeCountManager.setupSwipeCount();
        var counts = Enumerable.Range(0, 30).Select(i => WarusomaSwipeCountManager.getSwipeCount()).ToList();
        Assert.All(counts, c => Assert.InRange(c, 2, 4));
        Assert.All(counts.Zip(counts.Skip(1)), p => Assert.NotEqual(p.First, p.Second));
        // setupSwipeCount must run again after a play-count change. At 500 the counts lie within 4
        // to 8.
        PlayCountManager.setCount(500);
        WarusomaSwipeCountManager.setupSwipeCount();
        Assert.All(Enumerable.Range(0, 10), i => Assert.InRange(WarusomaSwipeCountManager.getSwipeCount(), 4, 8));
    }

    [Fact]
    public void TheRemoverStockStaysWithinZeroAndTen()
    {
        // Adding 12 to an empty stock stops at 10.
        Assert.Equal(10, WARManager.addWarusomaAutoRemover(12));
        Assert.Equal(0, WARManager.addWarusomaAutoRemover(-11));
        Assert.Equal(10, WARManager.getWarusomaAutoRemoverCount());
    }

    [Fact]
    public void TheGaugeShowsRedWhenLowGreenAboveAndNoTopLineAtZero()
    {
        Host.Start(scene: "GamePlay");
        Do("run 0.1");
        var gauge = Get<WaruRemoverIndicator>("WaruRemoverIndicator");
        // At a value of 2 the liquid is red, the icon shows empty and ImageWD_2 is off.
        gauge.setValue(2);
        Assert.Equal("liquid_red0", Sprite("ImageWD_0"));
        Assert.Equal("remover_icon_empty", Sprite("ImageWD_Icon"));
        Assert.False(Active("ImageWD_2"));
        // At 5 the liquid is green, and ImageWD_4 and the top line show.
        gauge.setValue(5);
        Assert.Equal("liquid_green0", Sprite("ImageWD_0"));
        Assert.True(Active("ImageWD_4") && Active("ImageWD_TopLine"));
        // At 0 neither the base image nor the top line is shown.
        gauge.setValue(0);
        Assert.False(Active("ImageWD_0") || Active("ImageWD_TopLine"));
    }
}
