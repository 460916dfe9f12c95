/*
 * Runs the CharacterTest, Launch and GamePlay scenes through the host and checks the outcomes: the
 * character-test buttons, touch and mouse presses on keyboard keys, the key-sound rate limit,
 * third-shift key lookup, layout sizes for several screen shapes and the debug score keys. Each
 * test starts a scene with Host.Start, then advances time and feeds input through Do commands or
 * the Touch helper. A key's press state is read through KeyDepth: the key's local z is below zero
 * while it is pushed and back at zero once released.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CharacterTestSceneTest : GameTest
{
    /// <summary>
    /// Looks key_&lt;index&gt; up again on every call, so it always reads the key in the scene that
    /// is loaded now.
    /// </summary>
    static float KeyDepth(int index) { return Host.Find("key_" + index).transform.localPosition.z; }

    /// <summary>
    /// Puts one touch at the screen point of the named object, shifted by dx pixels along x only,
    /// then steps one frame. The touch must be added before Engine.Frame so that this frame sees
    /// it.
    /// </summary>
    static void Touch(string key, TouchPhase phase, float dx = 0)
    {
        var p = (Vector2)Camera.main.WorldToScreenPoint(Host.Find(key).transform.position);
        Input.HostTouch(new Vector2(p.x + dx, p.y), phase);
        Engine.Frame();
    }

    [Fact]
    public void TheCharacterTestButtonsAndTheKeyboardWork()
    {
        Host.Start(scene: "CharacterTest");
        Do("run 5.1");
        var warusoma = Get<CharacterManager>("CharacterManager").getWarusoma();
        Assert.True(warusoma.activeSelf);
        Do("press WarusomaButton", "run 5");
        Assert.Equal(MoveWarusoma.MOVE_MODE_FRONT, warusoma.GetComponent<MoveWarusoma>().moveMode);
        // The third argument is xUnit's decimal precision, so x must round to 4.0 at one place.
        Assert.Equal(4f, warusoma.transform.position.x, 1);
        Do("slider SlideCountSlider 4.7");
        // The slider was set to 4.7 and slide reads 4, so the fraction is dropped on the way to
        // StartMoveTestButton.
        Assert.Equal(4, Get<StartMoveTestButton>("StartMoveTestButton").slide);
        Do("press StartMoveTestButton", "press CatchTestButton");
        Assert.Equal(MoveFurusoma.MoveMode.CATCHED, Get<MoveFurusoma>("TestCharacter1").moveMode);
        // Only TestCharacter1 is caught; the third object in the button's list stays in DEFAULT.
        Assert.Equal(MoveFurusoma.MoveMode.DEFAULT, Get<CatchTestButton>("CatchTestButton").gameObjects[2].GetComponent<MoveFurusoma>().moveMode);

        Touch("key_4", TouchPhase.Began);
        Assert.True(KeyDepth(4) < 0);
        Assert.True(Logged("KeySound plays key_sound_4"));
        Touch("key_4", TouchPhase.Ended);
        Assert.Equal(0, KeyDepth(4));
        // A held mouse persists across frames until HostMouse(false, ...), while touches are
        // cleared after each frame. That is why the key stays down through "run 0.2" and comes up
        // after the release.
        Input.HostMouse(true, Camera.main.WorldToScreenPoint(Host.Find("key_7").transform.position));
        Do("run 0.2");
        Assert.True(KeyDepth(7) < 0);
        Input.HostMouse(false, new Vector2(0, 0));
        Do("run 0.1");
        Assert.Equal(0, KeyDepth(7));
    }

    [Fact]
    public void AMovingOrEndingTouchReleasesTheNearestPushedKey()
    {
        Host.Start(scene: "CharacterTest");
        Do("run 0.1");
        Touch("key_0", TouchPhase.Began);
        Touch("key_12", TouchPhase.Began);
        // A Moved touch 30 pixels to the right of key_11 lets go of key_12, the pushed key nearest
        // to it, and leaves key_0 down. An Ended touch on key_0 then releases that key.
        Touch("key_11", TouchPhase.Moved, 30);
        Assert.True(KeyDepth(0) < 0);
        Assert.Equal(0, KeyDepth(12));
        Touch("key_0", TouchPhase.Ended);
        Assert.Equal(0, KeyDepth(0));
    }

    [Fact]
    public void KeySoundsAreLimitedToFiveASecondAndOneKeyOnceASecond()
    {
        Host.Start(scene: "CharacterTest");
        Do("run 1.1");
        // Six different keys are clicked in one burst, but only five sounds are logged, which
        // shows the five-per-second cap.
        for (int i = 0; i < 6; i++) Do("click key_" + i);
        Assert.Equal(5, Host.Lines.Count(l => l.Contains("plays key_sound_")));
        // After a one-second wait key_0 plays again, bringing the count to 6. The click 0.5 s
        // later adds nothing, because the same key played less than a second before.
        Do("run 1", "click key_0", "run 0.5", "click key_0");
        Assert.Equal(6, Host.Lines.Count(l => l.Contains("plays key_sound_")));
    }

    [Fact]
    public void ThirdShiftStepsWhiteKeysAndStopsAtBothEnds()
    {
        Host.Start(scene: "CharacterTest");
        var keys = KeyObjectList.Instance;
        // From index 4, two steps reach key_7. Steps past either end stop at key_0 for (2, -3) and
        // at key_23 for (21, 5).
        Assert.Equal("key_7", keys.get3rdShiftGameObject(4, 2).name);
        Assert.Equal("key_0", keys.get3rdShiftGameObject(2, -3).name);
        Assert.Equal("key_23", keys.get3rdShiftGameObject(21, 5).name);
    }

    [Fact]
    public void TheSceneryAndLayoutHelpersAnimateAndPlace()
    {
        // The screen is set before Host.Start so that Launch lays out on a square 1080 by 1080
        // screen.
        Do("screen 1080 1080");
        Host.Start(scene: "Launch");
        Do("run 0.5");
        var hands = Host.Find("RobotHands").transform.localRotation;
        float planet = Host.Find("Planet").transform.position.y;
        var sky = Get<Renderer>("Sky").material.textureOffset;
        // On this screen the frame is 1080 by 607.5, a 16:9 box fitted to the width. The logo is
        // 600 by 200 scaled by 607.5/1080 = 0.5625, giving 337.5 by 112.5.
        Assert.Equal(new Vector2(337.5f, 112.5f), Get<RectTransform>("LaunchLogo").sizeDelta);
        Assert.Equal(new Vector2(0, 191.25f), Get<RectTransform>("LaunchLogo").anchoredPosition);
        Assert.Equal(new Vector2(1080, 607.5f), Get<RectTransform>("LaunchFrame").sizeDelta);
        Do("run 0.5");
        Assert.NotEqual(hands.w, Host.Find("RobotHands").transform.localRotation.w);
        Assert.NotEqual(planet, Host.Find("Planet").transform.position.y);
        Assert.NotEqual(sky.x, Get<Renderer>("Sky").material.textureOffset.x);

        Do("screen 1920 1080", "scene CharacterTest", "run 0.2");
        var eye = Get<Renderer>("Eye");
        var body = Host.Find("Body").transform;
        // The material is kept by reference, and NotSame then requires a different Material
        // instance after 0.6 s. So the eye swaps materials rather than editing one.
        Material before = eye.material;
        Vector3 scale = body.localScale;
        Do("run 0.6");
        Assert.NotSame(before, eye.material);
        Assert.NotEqual(scale.x, body.localScale.x);
        var face = Host.Find("FaceTop").transform;
        Assert.Equal(1f, face.localPosition.magnitude, 3);
        // A zero cross product means FaceTop lies on the line from the camera through Body, one
        // unit from its parent.
        Assert.Equal(0f, Vector3.Cross(face.position - body.position, body.position - Camera.main.transform.position).magnitude, 3);
        Assert.Equal(new Vector2(1195, 140), Get<RectTransform>("KeyLabel").anchoredPosition);

        // The indicator is searched for among all scene objects, inactive ones included, because
        // it ends up deactivated.
        var indicator = Engine.SceneObjects().Single(g => g.name == "KeyPositionSlideIndicator").GetComponent<KeyPositionSlideIndicator>();
        indicator.startSlide(1, 2, -4, 0.5f);
        Do("run 0.25");
        // Going from x = 2 to x = -4 over 0.5 s, the indicator after 0.25 s is halfway: 2 + (-6) *
        // 0.5 = -1, with alpha 0.5. After 0.55 s in all the slide is over and the object is
        // inactive.
        Assert.Equal(-1f, indicator.transform.position.x, 1);
        Assert.Equal(0.5f, indicator.GetComponent<Renderer>().material.color.a, 1);
        Assert.Equal("slide_left", indicator.GetComponent<Renderer>().material.name);
        Do("run 0.3");
        Assert.False(indicator.gameObject.activeSelf);

        Get<WarusomaSwipeCount>("WarusomaSwipeCountImage").dispNumber(7);
        // The call with 10 leaves the sprite showing swipe_count7, so 10 is not displayed.
        Get<WarusomaSwipeCount>("WarusomaSwipeCountImage").dispNumber(10);
        Assert.Equal("swipe_count7", Sprite("WarusomaSwipeCountImage"));
        WarusomaSwipeCountManager.setupSwipeCount();
        Assert.InRange(WarusomaSwipeCountManager.getSwipeCount(), 1, 2);
    }

    [Fact]
    public void ThePillarboxScalesByHeight()
    {
        Do("screen 2400 1080");
        Host.Start(scene: "Launch");
        Do("run 0.1");
        // At height 1080 the logo is 600 by 200. Halving the height to 540 halves it to 300 by 100
        // while the width stays 2400, so the scale follows the height.
        Assert.Equal(new Vector2(600, 200), Get<RectTransform>("LaunchLogo").sizeDelta);
        Do("screen 2400 540", "scene Launch", "run 0.1");
        Assert.Equal(new Vector2(300, 100), Get<RectTransform>("LaunchLogo").sizeDelta);
    }

    [Fact]
    public void TheDebugKeysAndHelpers()
    {
        Host.Start(scene: "GamePlay");
        // The keys D, T and L are sent in one frame sequence after the scene has run for 0.1 s.
        Do("run 0.1", "key D", "key T", "key L");
        Assert.Equal(("num3", "num2"), (Sprite("OneScore10"), Sprite("OneScore1")));
        Assert.Equal("num1num2num3num4num5", string.Concat(Enumerable.Range(0, 5).Select(i => Sprite("TotalScoreDispDigit" + i))));
        Assert.Equal("num5", Sprite("LoopCountDispDigit0"));

        ScoreManager.loadUserPrefHighScoreList();
        ScoreManager.testAddHighScore();
        Assert.Equal(9, PlayerPrefs.GetString("HighScoreListKey").Count(c => c == '\u0001'));
        ScoreManager.saveTestAchievementForLevel();
        // After the test achievements are saved, 63 keys start with ac_, and the asserted hard
        // all_3 entry holds 0 rather than the fallback of 1.
        Assert.Equal(63, PlayerPrefs.All.Keys.Count(k => k.StartsWith("ac_")));
        Assert.Equal(0f, PlayerPrefs.GetFloat("ac_speed_fighter_hard_all_3", 1));
        ScoreManager.testHexSpliter();
        // The hex splitter's three log lines are the last three lines of the host's output.
        Assert.Equal(new[] { "AAA", "BBB", "CCC" }, Host.Lines.Skip(Host.Lines.Count - 3));
    }
}
