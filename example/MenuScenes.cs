// LevelSelect and HighScore: the stage list with its badges and free buttons, the settings and
// the tutorial panel; the high score table.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Mode names in lowercase, in the easy, normal, hard order used for every per-mode array
    /// below.
    /// </summary>
    static readonly string[] Modes = { "easy", "normal", "hard" };

    static GameObject Template(string name, string sprite, float w, float h)
    {
        // The template image is built with no parent at 0,0, so users must place it themselves.
        return Engine.Template(() => Img(name, null, sprite, 0, 0, w, h));
    }

    static GameObject ButtonTemplate<T>(string name) where T : Component, new()
    {
        // Button templates are 240 × 110, use a sprite named after the template, and carry both a
        // Button and a T.
        return Engine.Template(() => { var b = Img(name, null, name, 0, 0, 240, 110); Btn(b); b.AddComponent<T>(); return b; });
    }

    static GameObject SceneButton<T>(string name, GameObject canvas, float x, float y) where T : Component, new()
    {
        // A 200 × 100 button under the given parent. It returns the GameObject, so callers fetch T
        // with GetComponent.
        var b = Img(name, canvas, name, x, y, 200, 100);
        Btn(b);
        b.AddComponent<T>();
        return b;
    }

    static void LevelSelect()
    {
        MainCamera();
        var canvas = Ui("Canvas", null, 960, 540, 1920, 1080);
        var content = Ui("Content", Ui("ScrollView", canvas, 960, 540, 1920, 747), 0, 0, 1920, 747);
        var menu = content.AddComponent<AddLevelSelectMenu>();
        // RUReady gets 3 modes × 4 lengths = 12 names, and SpeedFighter gets 3 × 3 = 9 names with
        // no "3" length, 21 in all. The order is music, then mode, then length, starting
        // RUReady_easy_1.
        menu.levelNames = new[] { "RUReady" }.SelectMany(m => Modes.SelectMany(mode => new[] { "1", "2", "3", "all" }.Select(l => m + "_" + mode + "_" + l)))
            .Concat(Modes.SelectMany(mode => new[] { "1", "2", "all" }.Select(l => "SpeedFighter_" + mode + "_" + l))).ToArray();
        menu.baseImageObj = Template("BaseImage", null, 400, 600);
        menu.lengthImageObj = Template("LengthImage", null, 300, 60);
        // 2 musics × 3 modes × lengths 1 to 3 gives 18 templates, with index = music * 9 + mode *
        // 3 + length - 1. For example, Level_SpeedFighter_normal_2 is index 13.
        menu.buttonObjs = new[] { "RUReady", "SpeedFighter" }.SelectMany(m => Modes.SelectMany(mode => Enumerable.Range(1, 3).Select(l => ButtonTemplate<LevelToGameButton>("Level_" + m + "_" + mode + "_" + l)))).ToArray();
        menu.freeButtonObjs = new[] { ButtonTemplate<LevelToGameButton>("Free_RUReady"), ButtonTemplate<LevelToGameButton>("Free_SpeedFighter") };
        // Three crown templates, crown0 to crown2.
        menu.badgeObjs = Enumerable.Range(0, 3).Select(i => Template("Crown", "crown" + i, 80, 80)).ToArray();
        menu.badgeNewObj = Template("BadgeNew", "badge_new", 80, 80);
        menu.RUReadySprites = Modes.Select(m => Sprite.Create("base_ru_ready_" + m)).ToArray();
        menu.SppedFighterSprites = Modes.Select(m => Sprite.Create("base_speed_fighter_" + m)).ToArray();
        // Twelve sprites, grouped by mode. For example, length_normal_all is at 1 * 4 + 3 = 7.
        menu.LengthSprite = Modes.SelectMany(m => new[] { "1", "2", "3", "all" }.Select(l => Sprite.Create("length_" + m + "_" + l))).ToArray();

        SceneButton<SceneChangeButton>("HighScoreButton", canvas, 1700, 1000).GetComponent<SceneChangeButton>().sceneName = "HighScore";
        SceneButton<LoadLevelButton>("MidiSetupButton", canvas, 1450, 1000).GetComponent<LoadLevelButton>().sceneName = "MidiSetup";
        var gotRemover = Img("GotWarusomaRemoverTop", canvas, "got_remover", 960, 540, 800, 400);
        gotRemover.SetActive(false);
        SceneButton<ShowUnityAdsButton>("AdButton", canvas, 1200, 1000).GetComponent<ShowUnityAdsButton>().GotWarusomaRemoverTopObj = gotRemover;
        var clear = SceneButton<ClearPlayerPrefs>("ClearDataButton", canvas, 200, 80);
        // The clear button's click is wired to deletePlayerPrefs here.
        clear.GetComponent<Button>().onClick.AddListener(clear.GetComponent<ClearPlayerPrefs>().deletePlayerPrefs);
        var playCount = Ui("InputFieldPlayCount", canvas, 500, 80, 200, 80);
        playCount.AddComponent<InputField>();
        playCount.AddComponent<PlayCountCountInputField>();

        var tutorial = Img("TutorialTop", canvas, "tutorial_base", 960, 540, 1600, 900);
        // The page strip is 9600 wide, five pages of 1920. Page i sits at -3840 + 1920 * i, which
        // is -3840, -1920, 0, 1920 and 3840.
        var pages = Ui("TutorialContent", Ui("TutorialScrollView", tutorial, 960, 540, 1600, 800), 3840, 0, 9600, 800);
        var texts = Enumerable.Range(0, 5).Select(i => Img("TutorialText" + i, pages, null, -3840 + 1920 * i, 300, 1400, 200)).ToArray();
        var dots = tutorial.AddComponent<SetPageIndexImage>();
        // Five dots from x 880 to 1040, spaced 40 apart.
        dots.IndexDots = Enumerable.Range(0, 5).Select(i => Img("PageDot" + i, tutorial, "dot_light", 880 + 40 * i, 120, 30, 30)).ToArray();
        dots.contentObject = pages;
        dots.darkGrayDotSprite = Sprite.Create("dot_dark");
        dots.lightGrayDotSprite = Sprite.Create("dot_light");
        var language = tutorial.AddComponent<SetTutorialTextImages>();
        language.imageTextObjects = texts;
        // Fifteen sprites grouped by language: en0 to en4, then ja, then fr. The index is language
        // * 5 + page, so ja page 2 is 7.
        language.imageTextSprites = new[] { "en", "ja", "fr" }.SelectMany(l => Enumerable.Range(0, 5).Select(i => Sprite.Create("tutorial_" + l + i))).ToArray();
        // The close button sits inside the tutorial and keeps its value unchanged, while the open
        // button sets value to true.
        var close = SceneButton<SetActiveByButton>("TutorialCloseButton", tutorial, 1700, 950).GetComponent<SetActiveByButton>();
        close.targetObjects = tutorial;
        // The tutorial is hidden before its open button is made.
        tutorial.SetActive(false);
        var open = SceneButton<SetActiveByButton>("TutorialButton", canvas, 950, 1000).GetComponent<SetActiveByButton>();
        open.targetObjects = tutorial;
        open.value = true;

        // Both rate buttons share one spot, and each is flagged for a single platform.
        Img("AndroidRateButton", canvas, "rate_android", 200, 1000, 200, 100).AddComponent<ActivateByPlatform>().Android = true;
        Img("IOSRateButton", canvas, "rate_ios", 200, 1000, 200, 100).AddComponent<ActivateByPlatform>().iOS = true;
    }

    static void HighScore()
    {
        MainCamera();
        var canvas = Ui("Canvas", null, 960, 540, 1920, 1080);
        var content = Ui("Content", Ui("ScrollView", canvas, 960, 540, 1920, 900), 0, 0, 1920, 900);
        var table = content.AddComponent<HighScoreLineManager>();
        table.ImageBlueLineOddObject = Template("LineOdd", "line_odd", 1920, 120);
        table.ImageBlueLineEvenObject = Template("LineEven", "line_even", 1920, 120);
        table.ImageNumberObject = Template("Number", "num0", 40, 60);
        table.ImageCommaObject = Template("Comma", "comma", 20, 60);
        table.ImageStageObject = Template("Stage", null, 300, 80);
        table.Text52PtObject = Engine.Template(() => Label("Text52", null, ""));
        table.Text44PtObject = Engine.Template(() => Label("Text44", null, ""));
        // Twelve sprites: the ten num sprites, then comma at index 10 and slash at index 11.
        table.SpriteNumber = Sprites("num", 10).Concat(new[] { Sprite.Create("comma"), Sprite.Create("slash") }).ToArray();
        // Stage name sprites, forest first, then city.
        table.StageNameSprits = new[] { Sprite.Create("stage_forest_in_aomori"), Sprite.Create("stage_city_in_tokyo") };
        SceneButton<SceneChangeButton>("BackButton", canvas, 100, 1000).GetComponent<SceneChangeButton>().sceneName = "LevelSelect";
    }

    /// <summary>In QuestionCSV.characterTypeIndex's order: pitch, finger, then Sharp, Normal, Flat.</summary>
    static Sprite[] ResultCharaSprites()
    {
        // Builds 2 × 5 × 3 = 30 sprites with index = pitch * 15 + finger * 3 + shift, where shift
        // runs Sharp, Normal, Flat. For example, Index1Flat is 15 + 3 + 2 = 20. Enumerable.Reverse
        // gives a reversed sequence and leaves Shifts as it is.
        return new[] { 0, 1 }.SelectMany(p => Fingers.SelectMany(f => Enumerable.Reverse(Shifts).Select(s => Sprite.Create("result_" + f + p + s)))).ToArray();
    }

    /// <summary>The result view by character (its 30 tiles scroll by drag), kept in GamePlay's
    /// canvas, hidden.</summary>
    static void ResultByCharacterView(GameObject canvas)
    {
        // The view is full-screen inside GamePlay's canvas and is hidden at the end.
        var view = Ui("ResultByCharacterView", canvas, 960, 540, 1920, 1080);
        var manager = view.AddComponent<ResultByCharacterManager>();
        manager.totalScoreObj = Children(Digits("ResultViewTotal", view, 5, 1300, 950));
        manager.totalScoreNumberSprite = Sprites("num", 10);
        manager.furusomaCountSprite = Sprites("count", 10);
        manager.resultCharaSprite = ResultCharaSprites();
        // The character and count templates are made without sprites. Only the cross has one.
        manager.charaImageObject = Template("ViewChara", null, 160, 160);
        manager.crossImageObject = Template("ViewCross", "cross", 60, 60);
        manager.numberImageObject = Template("ViewCount", null, 80, 120);
        view.SetActive(false);
    }
}
