using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenusTest : GameTest
{
    static readonly string[] Modes = { "easy", "normal", "hard" };
    /// <summary>
    /// Twelve r_u_ready keys (three modes by 1, 2, 3, all) come before nine speed_fighter keys
    /// (three modes by 1, 2, all), making 21 in all. Index 16 is speed_fighter_normal_2 and index
    /// 17 is speed_fighter_normal_all.
    /// </summary>
    static readonly string[] Stages = Modes.SelectMany(m => new[] { "1", "2", "3", "all" }.Select(l => "r_u_ready_" + m + "_" + l))
        .Concat(Modes.SelectMany(m => new[] { "1", "2", "all" }.Select(l => "speed_fighter_" + m + "_" + l))).ToArray();

    /// <summary>Over half achieved on the first stages; the list shows two stages past the last.</summary>
    static void Pass(int stages) { foreach (var s in Stages.Take(stages)) PlayerPrefs.SetFloat("ac_" + s + "_1", 0.6f); }

    /// <summary>
    /// Each listed stage adds exactly one object whose name ends in _BaseImage.
    /// </summary>
    static int StageCount { get { return Engine.SceneObjects().Count(g => g.name.EndsWith("_BaseImage")); } }

    [Fact]
    public void LevelSelectLaysOutTheOpenStagesWithBadgesAndItsPanels()
    {
        // Eleven passed keys open twelve stages, the last of them hard_all with its free button.
        Pass(11);
        PlayerPrefs.SetInt("played_r_u_ready_easy_1_1", 1);
        PlayerPrefs.SetFloat("ac_r_u_ready_easy_1_1", 0.9f);
        // The mode index is set before loading, and the scroll position checked below depends on
        // it.
        StageManager.modeIndex = 1;
        Do("language Japanese");
        Host.Start(scene: "LevelSelect");
        Do("run 0.1");
        Assert.Equal(12, StageCount);
        Assert.True(Active("RUReady_hard_all_Free_Button"));
        // The expected x is derived from the private contentsWidth field, so the check does not
        // hard-code the list width.
        Assert.Equal((Field<float>(Get<AddLevelSelectMenu>("Content"), "contentsWidth") - 1980) / 2 - 812, Get<RectTransform>("Content").anchoredPosition.x, 1);
        // An achievement of 0.9 earns exactly one crown, crown1, matching the 0.876–0.94 band
        // tested below.
        Assert.Single(Engine.SceneObjects(), g => g.name == "Crown(Clone)" && g.GetComponent<Image>().sprite.name == "crown1");
        Assert.Equal(12 * 3 + 1 - 1, Engine.SceneObjects().Count(g => g.name == "BadgeNew(Clone)"));

        // The tutorial opens on page 0 with Japanese text and a dark dot for the current page.
        Do("press TutorialButton", "run 0.1");
        Assert.Equal("tutorial_ja0", Sprite("TutorialText0"));
        Assert.Equal("dot_dark", Sprite("PageDot0"));
        // Scrolling by -3840 lands on page 2, so its dot turns dark and page 0 turns light.
        Do("scroll TutorialScrollView -3840");
        Assert.Equal("dot_dark", Sprite("PageDot2"));
        Assert.Equal("dot_light", Sprite("PageDot0"));
        Do("press TutorialCloseButton");
        Assert.False(Active("TutorialTop"));
        // The Android rate button is shown by default. The iOS button appears only after the
        // platform is switched and the scene reloaded.
        Assert.True(Active("AndroidRateButton"));
        Assert.False(Active("IOSRateButton"));
        Do("platform IPhonePlayer", "scene LevelSelect", "run 0.1");
        Assert.True(Active("IOSRateButton"));
        Assert.False(Active("AndroidRateButton"));
    }

    [Fact]
    public void StagesOpenPastHalfAndCrownsFollowTheAchievement()
    {
        Host.Start(scene: "LevelSelect");
        Do("run 0.1");
        // With nothing achieved, two stages are listed.
        Assert.Equal(2, StageCount);
        // 0.51 on easy_2 level 2 opens a third stage, while exactly 0.5 does not, so the threshold
        // is strictly above half.
        PlayerPrefs.SetFloat("ac_r_u_ready_easy_2_2", 0.51f);
        Do("scene LevelSelect", "run 0.1");
        Assert.Equal(3, StageCount);
        PlayerPrefs.SetFloat("ac_r_u_ready_easy_2_2", 0.5f);
        Do("scene LevelSelect", "run 0.1");
        Assert.Equal(2, StageCount);
        PlayerPrefs.SetFloat("ac_r_u_ready_easy_all_3", 0.9f);
        PlayerPrefs.SetFloat("ac_r_u_ready_normal_2_1", 0.9f);
        Do("scene LevelSelect", "run 0.1");
        Assert.Equal(5, StageCount);
        // Crown index by achievement: 0.95 gives 0, 0.94 and 0.876 give 1, 0.8 gives 2, and 0.79
        // gives none (-1). The level argument 2 reads the key ending _3.
        foreach (var (achievement, crown) in new[] { (0.95f, 0), (0.94f, 1), (0.876f, 1), (0.8f, 2), (0.79f, -1) })
        {
            PlayerPrefs.SetFloat("ac_speed_fighter_hard_all_3", achievement);
            Assert.Equal(crown, ScoreManager.getCrownIndexFromUserPref("SpeedFighter", "hard", "all", 2));
        }
    }

    [Fact]
    public void ALevelButtonStartsThatStageAndAFreeButtonStartsFreePlay()
    {
        Host.Start(scene: "LevelSelect");
        // The level button names the music, mode and length. These select the cue, the question
        // and block-index CSV paths, and a keyboard beat of 2.
        Do("run 0.1", "press RUReady_easy_2_Level_1_Button", "run 0.1");
        Assert.Equal("GamePlay", Engine.CurrentScene);
        Assert.True(Logged("[cue] r_u_ready_r_u_sure/r_u_ready_easy_2"));
        Assert.Equal("CSV/Question/r_u_ready_easy_2", Get<GameManager>("GameManager").questionCsvFileName);
        Assert.Equal("CSV/SequenceIndex/R_U_Ready_Easy_2", Get<GameManager>("GameManager").blockIndexCsvFileName);
        Assert.Equal(2f, Get<KeyColor>("KeyboardTop").beat);

        // Sixteen passes open speed_fighter_normal_2, which is index 16, so its button exists.
        Pass(16);
        Do("scene LevelSelect", "run 0.1", "press SpeedFighter_normal_2_Level_1_Button", "run 0.1");
        Assert.True(Logged("[cue] speed_fighter/speed_fighter_normal_2"));
        // That stage uses the wah_rhodes key sound sheet.
        Assert.Equal("wah_rhodes", Get<CriAtomSource>("CRIKeySound").cueSheet);

        // The free button sets freeMode, leaves GameManager inactive and plays the free cue for
        // hard_all.
        Do("scene LevelSelect", "run 0.1", "press RUReady_hard_all_Free_Button", "run 0.1");
        Assert.True(StageManager.freeMode);
        Assert.False(Active("GameManager"));
        Assert.True(Logged("[cue] r_u_ready_r_u_sure/r_u_ready_hard_all_free"));
    }

    [Fact]
    public void TheButtonNameSetsMusicModeLengthAndLevel()
    {
        // Seventeen passes open speed_fighter_normal_all at index 17.
        Pass(17);
        Host.Start(scene: "LevelSelect");
        Do("run 0.1");
        Get<Button>("SpeedFighter_normal_all_Level_2_Button").onClick.Invoke();
        // From the name SpeedFighter_normal_all_Level_2 come music 1, mode 1, length 3 for "all"
        // and level 2. SetupStage and StageManager receive the same values.
        Assert.Equal((1, 1, 3, 2, 2), (SetupStage.musicIndex, SetupStage.modeIndex, SetupStage.lengthIndex, SetupStage.levelIndex, SetupStage.keySoundIndex));
        Assert.Equal((1, 1, 3, 2, false), (StageManager.musicIndex, StageManager.modeIndex, StageManager.lengthIndex, StageManager.levelIndex, StageManager.freeMode));
        Do("scene LevelSelect", "run 0.1");
        Get<Button>("RUReady_easy_3_Level_0_Button").onClick.Invoke();
        // Here "3" becomes length index 2 and RUReady becomes music 0.
        Assert.Equal((0, 0, 2, 0, 0), (SetupStage.musicIndex, SetupStage.modeIndex, SetupStage.lengthIndex, SetupStage.levelIndex, SetupStage.keySoundIndex));
        Do("scene LevelSelect", "run 0.1");
        Get<Button>("RUReady_hard_all_Free_Button").onClick.Invoke();
        Assert.Equal((0, 2, true), (StageManager.musicIndex, StageManager.keySoundIndex, StageManager.freeMode));
    }

    [Fact]
    public void TheResultsCountAPlayAndAHighScoreIsNamedAndSaved()
    {
        // Entry order in the result view follows the characters of the whole stage.
        Host.Start(scene: "GamePlay");
        PlayWholeStage();
        Assert.Equal(new[] { "result_Thumb0Flat", "result_Thumb0Normal", "result_Middle0Normal", "result_Little0Normal", "result_Index1Normal", "result_Ring1Sharp" },
            Engine.SceneObjects().Where(g => g.name == "ResultChara(Clone)").Select(g => g.GetComponent<Image>().sprite.name));
        Assert.Equal("count1", Sprite("ResultCount(Clone)"));
        int total = ScoreManager.totalScore;
        // The result total has five digits with digit 0 leftmost, so digit 2 is the hundreds. For
        // example, a total of 465 shows 4 there.
        Assert.Equal("num" + total / 100 % 10, Sprite("ResultTotalScoreDigit2"));
        // OK counts one play and closes the results. The high-score entry then shows the total's
        // last digit in digit 4.
        Do("press ResultOKButton");
        Assert.Equal(1, PlayCountManager.getPlayCount());
        Assert.False(Active("ResultTop"));
        Assert.Equal("num" + total % 10, Sprite("HighScoreDigitsDigit4"));
        Do("type InputFieldName ELEVENCHARS", "press HighScoreOKButton");
        Assert.True(Active("TextNameTooLong"));
        Assert.Equal("", PlayerPrefs.GetString("HighScoreListKey"));
        Do("type InputFieldName TEN_LETTER", "press HighScoreOKButton");
        Assert.StartsWith(total + "\u0002TEN_LETTER", PlayerPrefs.GetString("HighScoreListKey"));
        Assert.Equal("HighScore", Engine.CurrentScene);
    }

    [Fact]
    public void ANoHighScoreResultGoesBackToLevelSelectAndStopsTheMusic()
    {
        // Ten saved entries of 1000 fill the list, so a total of 200 set afterwards cannot place.
        var top = new HighScoreElement(1000, "TOP", "2026", "12", "14", "city in tokyo", "e-1-1").createSaveString() + "\u0001";
        PlayerPrefs.SetString("HighScoreListKey", string.Concat(Enumerable.Repeat(top, 10)));
        Host.Start(scene: "GamePlay");
        PlayWholeStage();
        ScoreManager.totalScore = 200;
        var manager = Get<GameManager>("GameManager");
        // Without a new high score, OK stops the playback, giving index -1, and returns to
        // LevelSelect.
        Do("press ResultOKButton");
        Assert.Equal(-1, Field<CriAtomExPlayback>(manager, "playback").GetCurrentBlockIndex());
        Assert.Equal("LevelSelect", Engine.CurrentScene);
        Assert.True(Active("HighScoreButton"));
    }

    [Fact]
    public void TheResultViewLaysOutThirtyTilesScrollsWithinItsEndsAndShowsCounts()
    {
        // The view is activated by hand after start so its tiles are laid out on this 1080 by 1080
        // screen.
        Do("screen 1080 1080");
        Host.Start(scene: "GamePlay");
        Host.Find("Canvas").transform.FindChild("ResultByCharacterView").gameObject.SetActive(true);
        Do("run 0.1");
        var tiles = Engine.SceneObjects().Where(g => g.name == "ViewChara(Clone)").ToList();
        Assert.Equal(30, tiles.Count);
        var first = tiles[0].GetComponent<RectTransform>();
        float start = first.anchoredPosition.x;
        // The cross sits 274 × 0.5625 = 154.125 to the right of the first tile, to one decimal.
        Assert.Equal(274 * 0.5625f, Get<RectTransform>("ViewCross(Clone)").anchoredPosition.x - start, 1);
        // A swipe of +200 does not move past the left end, while -300 shifts the tiles by 300.
        Do("swipe ResultByCharacterView 200");
        Assert.Equal(start, first.anchoredPosition.x);
        Do("swipe ResultByCharacterView -300");
        Assert.Equal(start - 300, first.anchoredPosition.x, 1);
        var view = Get<ResultByCharacterManager>("ResultByCharacterView");
        // After a count of 12 is passed as the first argument, the second count image shows 2. A
        // total of 4321 fills five digits as 04321, so digit 1 shows 4.
        view.dispCharaCount(12, 0, 0);
        view.dispTotalScore(4321);
        Assert.Equal("count2", Engine.SceneObjects().Where(g => g.name == "ViewCount(Clone)").ElementAt(1).GetComponent<Image>().sprite.name);
        Assert.Equal("num4", Sprite("ResultViewTotalDigit1"));
    }

    /// <summary>
    /// Each row's name text is a Text52 clone, read in table order.
    /// </summary>
    static string[] TableNames { get { return Engine.SceneObjects().Where(g => g.name == "Text52(Clone)").Select(g => g.GetComponent<Text>().text).ToArray(); } }

    [Fact]
    public void TheHighScoreTableMergesDefaultAndSavedScoresBestFirst()
    {
        Host.Start(scene: "HighScore");
        Do("run 0.1");
        // With nothing saved, the table holds six default names between seven ruling lines.
        Assert.Equal(new[] { "ANNA", "KAI", "MIO", "SORA", "REN", "YUI" }, TableNames);
        Assert.Equal(7, Engine.SceneObjects().Count(g => g.name.StartsWith("Line")));
        Assert.Equal("h-all-3", Engine.SceneObjects().Where(g => g.name == "Text44(Clone)").ElementAt(2).GetComponent<Text>().text);

        // The saved list is loaded before adding, so the new entries join it rather than replace
        // it.
        ScoreManager.loadUserPrefHighScoreList();
        ScoreManager.addHighScore(800, "NEW", "city in tokyo", "n-2-1");
        ScoreManager.testAddHighScore();
        Do("scene HighScore", "run 0.1");
        // The reloaded table is capped at 15 rows. A score of 800 sorts between ANNA and KAI.
        Assert.Equal(15, TableNames.Length);
        Assert.Equal(new[] { "ANNA", "NEW", "KAI" }, TableNames.Take(3));
        Assert.Equal("num8", Engine.SceneObjects().Where(g => g.name == "Number(Clone)").ElementAt(15 + 4).GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void TheSaveStringRoundTripsAndABadLineScoresMinusOne()
    {
        // After a round trip the four-digit year string comes back as a two-digit int, and the
        // other fields are unchanged.
        var e = new HighScoreElement(700, "AYA", "2026", "12", "14", "forest in aomori", "e-1-1");
        var back = new HighScoreElement(e.createSaveString());
        Assert.Equal((700, "AYA", 26, 12, 14, "forest in aomori", "e-1-1"), (back.score, back.name, back.year, back.month, back.day, back.stageName, back.levelName));
        // A line with only a score and a name is rejected, with a score of -1.
        Assert.Equal(-1, new HighScoreElement("700\u0002AYA").score);
    }

    [Fact]
    public void TheLowestHighScoreAndTheMergeLimit()
    {
        // The lowest default entry is 150, and it stays the minimum after the adds, merge, save
        // and clear.
        Assert.Equal(150, ScoreManager.getMinScoreInHighScoreList());
        ScoreManager.addHighScore(400, "A", "city in tokyo", "e-1-1");
        ScoreManager.addHighScore(200, "B", "city in tokyo", "e-1-1");
        ScoreManager.sortUserPrefHighScore();
        ScoreManager.margeHighScoreList();
        ScoreManager.saveHighScore();
        ScoreManager.clearHighScoreList();
        Assert.Equal(150, ScoreManager.getMinScoreInHighScoreList());
        // Twelve new scores plus the six defaults are more than 15, so the merge returns 15, puts
        // 1011 first and leaves index 15 null.
        for (int i = 0; i < 12; i++) ScoreManager.addHighScore(1000 + i, "X", "city in tokyo", "e-1-1");
        Assert.Equal(15, ScoreManager.margeHighScoreList());
        Assert.Equal(1011, ScoreManager.getElement(0).score);
        Assert.Null(ScoreManager.getElement(15));
    }

    [Fact]
    public void TheAdRewardAddsFiveRemoversOnceTheServiceIsReady()
    {
        PlayerPrefs.SetInt("WarusomaAutoRemoverKey", 3);
        Host.Start(scene: "LevelSelect");
        // Pressing the ad button before the service is ready shows nothing.
        Do("run 0.1", "press AdButton", "run 1");
        Assert.False(Active("GotWarusomaRemoverTop"));
        // Once the service is ready the ad plays and the reward adds five, taking the stock from 3
        // to 8.
        Do("ad", "run 0.6");
        Assert.True(Logged("[ad] an ad was shown"));
        Assert.True(Active("GotWarusomaRemoverTop"));
        Assert.Equal(8, WARManager.getWarusomaAutoRemoverCount());
        // A second reward would reach 13, but the stock stops at 10.
        Do("press AdButton", "run 0.1");
        Assert.Equal(10, WARManager.getWarusomaAutoRemoverCount());
    }

    [Fact]
    public void SettingsClearTheDataSetThePlayCountAndOpenScenes()
    {
        Host.Start(scene: "HighScore");
        Do("run 0.1");
        ScoreManager.testAddHighScore();
        // Back from HighScore reaches the settings panel, where typing into the play-count field
        // sets the count.
        Do("press BackButton", "run 0.1");
        Do("type InputFieldPlayCount 7");
        Assert.Equal(7, PlayCountManager.getPlayCount());
        // Clear data empties every preference, so the table shows only the six defaults again.
        Do("press ClearDataButton");
        Assert.Empty(PlayerPrefs.All);
        Do("press HighScoreButton", "run 0.1");
        Assert.Equal("HighScore", Engine.CurrentScene);
        Assert.Equal(6, TableNames.Length);
        Do("press BackButton", "run 0.1", "press MidiSetupButton", "run 0.1");
        Assert.True(Logged("[scene] MidiSetup"));
    }
}
