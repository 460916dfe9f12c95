// The GamePlay scene: the stage's managers, the 24-key keyboard, the character prefabs, effects
// and the canvas with its panels.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// The five fingers, in the same order as the five key materials in StageCommon and the fingers
    /// in the character prefab names.
    /// </summary>
    static readonly string[] Fingers = { "Thumb", "Index", "Middle", "Ring", "Little" };
    /// <summary>
    /// The three shifts, in prefab name order. ResultCharaSprites walks them in reverse.
    /// </summary>
    static readonly string[] Shifts = { "Flat", "Normal", "Sharp" };
    /// <summary>
    /// One octave with a "3" suffix. Keyboard uses i % 12 to repeat it for the second octave, and
    /// ClassicGamePlay strips the "3" before appending the real octave.
    /// </summary>
    static readonly string[] NoteNames = { "C3", "C#3", "D3", "D#3", "E3", "F3", "F#3", "G3", "G#3", "A3", "A#3", "B3" };

    /// <summary>
    /// Adds a Button and returns it, so callers can reach onClick directly.
    /// </summary>
    static Button Btn(GameObject g) { return g.AddComponent<Button>(); }

    /// <summary>
    /// Sets a BoxCollider's size to w × h × d and returns the same object so calls can be chained.
    /// </summary>
    static GameObject Box(GameObject g, float w, float h, float d)
    {
        g.AddComponent<BoxCollider>().size = new Vector3(w, h, d);
        return g;
    }

    /// <summary>The keyboard: KeyboardTop, the keys' root with KeySlide, and the 24 keys
    /// key_0..key_23.</summary>
    static GameObject Keyboard(GameObject parent)
    {
        // The keys hang under a Keys root that carries KeySlide. KeySlideButton also targets this
        // root.
        var top = Obj("KeyboardTop", parent);
        var root = Obj("Keys", top, 2, -4, 0);
        root.AddComponent<KeySlide>().slideTime = 0.5f;
        // Counts white keys. Each white key sits at x = -4.55 + 0.7 * white, and each black key
        // sits half a step to the left of the next white key. Tracing it: C is at -4.55, C# at
        // -4.2, D at -3.85. The 14 white keys end at 4.55, so the row is centred on the root.
        int white = 0;
        for (int i = 0; i < 24; i++)
        {
            // A key is black when its note name contains '#', so the pattern repeats every 12
            // keys.
            bool black = NoteNames[i % 12].Contains("#");
            float x = -4.55f + 0.7f * (black ? white - 0.5f : white);
            // Black keys are raised by 0.6 and brought 0.2 forward in z, and they get a smaller
            // collider (0.4 × 1) than white keys (0.65 × 2).
            var key = Obj("key_" + i, root, x, black ? 0.6f : 0, black ? -0.2f : 0);
            key.AddComponent<KeyMovement>();
            Rend(key, black ? "KeyBlack" : "KeyWhite");
            Box(key, black ? 0.4f : 0.65f, black ? 1f : 2f, 0.5f);
            if (!black) white++;
        }
        return top;
    }

    /// <summary>A character's parts, each with its animator scripts.</summary>
    static GameObject CharacterPrefab(string name)
    {
        // Each part's texture is named from the prefab name. For example, Thumb0Flat uses
        // Thumb0Flat_body, Thumb0Flat_eye and so on.
        var root = Obj(name);
        var body = Obj("Body", root);
        Rend(body, name + "_body");
        body.AddComponent<AnimateTileBodyTexture>();
        body.AddComponent<BodyMovement>().xSpeed = 30;
        // FaceTop sits 1 unit forward in z, and the eye and mouth are children of it.
        var face = Obj("FaceTop", root, 0, 0, -1);
        face.AddComponent<BodyTopCameraPosAdjust>();
        Rend(Obj("Eye", face), name + "_eye").gameObject.AddComponent<AnimateTileEyeTexture>();
        Rend(Obj("Mouth", face, 0, -0.3f, 0), name + "_mouth").gameObject.AddComponent<AnimateTileMouthTexture>();
        Rend(Obj("Hair", root, 0, 0.8f, 0), name + "_hair").gameObject.AddComponent<AnimateTileHairTexture>();
        Rend(Obj("Hand", root, 0.6f, 0, 0), name + "_hand").gameObject.AddComponent<AnimateTileHandTexture>();
        return root;
    }

    /// <summary>
    /// waruBodyB is the only part of the warusoma that gets a collider, sized 3 × 3 × 1.
    /// </summary>
    static GameObject WarusomaPrefab()
    {
        var root = Obj("WarusomaKuro");
        var body = Obj("waruBody", root);
        Rend(body, "waru_body");
        body.AddComponent<WaruBodyMovement>().ySpeed = 90;
        Box(Rend(Obj("waruBodyB", root), "waru_body_dropped").gameObject, 3, 3, 1);
        var face = Obj("FaceTop", root, 0, 0.5f, -1);
        Rend(Obj("WaruEye", face), "waru_eye").gameObject.AddComponent<AnimateTileEyeTextureWaru>();
        Rend(Obj("PlaneWarusomaSwipeCounter", root, 0, 2.5f, -1), "WarusomaSwipeCounter0");
        return root;
    }

    /// <summary>
    /// Registers 5 fingers × 2 pitches × 3 shifts = 30 character prefabs, with names like
    /// Index1Sharp, plus the warusoma. Because name is declared inside the loop body, each template
    /// lambda captures its own value.
    /// </summary>
    static void RegisterCharacterPrefabs()
    {
        foreach (var finger in Fingers)
            for (int pitch = 0; pitch < 2; pitch++)
                foreach (var shift in Shifts)
                {
                    string name = finger + pitch + shift;
                    Resources.Register("Prefabs/Characters/" + name, Engine.Template(() => CharacterPrefab(name)));
                }
        Resources.Register("Prefabs/Characters/WarusomaKuro", Engine.Template(WarusomaPrefab));
    }

    /// <summary>The warusoma lands on the keys (y -4), in front of them on the camera's ray.</summary>
    static readonly Vector3 WarusomaLandingLeft = new Vector3(-4, -4, -1), WarusomaLandingRight = new Vector3(4, -4, -1);

    /// <summary>CharacterManager, with the character prefabs registered and the warusoma's
    /// landing spots over the keyboard.</summary>
    static GameObject CharacterManagerObject()
    {
        // Runs the registration on every call. StageCommon and CharacterTest both call this, so
        // registration repeats each time a scene is built.
        RegisterCharacterPrefabs();
        var characters = Obj("CharacterManager");
        var manager = characters.AddComponent<CharacterManager>();
        manager.mwTargetPosLeft = WarusomaLandingLeft;
        manager.mwTargetPosRight = WarusomaLandingRight;
        return characters;
    }

    /// <summary>The sound effect objects that MoveWarusoma finds.</summary>
    static void SoundEffects()
    {
        var se = Obj("SE");
        Sound(se, null);
        // The SE player's clips are ordered on-keyboard, swipe, then z-axis. The SE object's own
        // sound gets no clip.
        se.AddComponent<SEPlayer>().sounds = new[] { "se_on_keyboard", "se_swipe", "se_zaxis" }.Select(AudioClip.Create).ToArray();
        Sound(Obj("SEWarBeam"), "se_war_beam");
        Sound(Obj("SEWarusomaStart"), "se_warusoma_start");
    }

    /// <summary>
    /// Builds a row of count images, each 60 wide, starting at x and stepping by 60, all showing
    /// num0. For example, five digits at x 1500 land at 1500, 1560, and so on up to 1740. Creation
    /// order is left to right, which is the order Children reads them back in.
    /// </summary>
    static GameObject Digits(string name, GameObject parent, int count, float x, float y)
    {
        var g = Ui(name, parent, x, y, 60 * count, 80);
        for (int i = 0; i < count; i++) Img(name + "Digit" + i, g, "num0", x + 60 * i, y, 60, 80);
        return g;
    }

    /// <summary>
    /// Returns direct children only, in transform order.
    /// </summary>
    static GameObject[] Children(GameObject g) { return Enumerable.Range(0, g.transform.childCount).Select(i => g.transform.GetChild(i).gameObject).ToArray(); }

    /// <summary>What both GamePlay scenes hold besides the stage's runner.</summary>
    static GameObject StageCommon(GameObject canvas)
    {
        MainCamera();
        var keyboard = Keyboard(null);
        var color = keyboard.AddComponent<KeyColor>();
        // Five materials, one per finger, in the Fingers order.
        color.materialList = new[] { "KeyThamb", "KeyIndex", "KeyMiddle", "KeyRing", "KeyLittle" }.Select(Mat).ToArray();
        color.BPM = 102;
        // KeyTouch is added disabled. Only ClassicGamePlay enables it.
        keyboard.AddComponent<KeyTouch>().enabled = false;

        var sounds = Obj("CRIKeySound");
        sounds.AddComponent<CriAtomSource>();
        sounds.AddComponent<CRIKeySound>();

        var characters = CharacterManagerObject();

        SoundEffects();

        var particles = Obj("ParticleManager");
        var pm = particles.AddComponent<ParticleManager>();
        // Ten fire objects cycle through the textures fire1 to fire5 using i % 5 + 1. For example,
        // i = 7 uses fire3.
        pm.fire1Objects = Enumerable.Range(0, 10).Select(i => { var f = Obj("Fire1_" + i, particles); Rend(f, "fire" + (i % 5 + 1)); return f; }).ToArray();
        pm.warusomaTrail = Obj("WarusomaTrail", particles);
        Rend(pm.warusomaTrail, "trail");
        // The trail and hit objects start inactive.
        pm.warusomaTrail.SetActive(false);
        pm.warusomaHit = Obj("WarusomaHit", particles);
        Rend(pm.warusomaHit, "hit");
        pm.warusomaHit.SetActive(false);
        pm.fire1LifeTime = 1;
        pm.fire1UpSpeed = 2;
        pm.trailSpeed = 20;
        pm.trailTime = 1;
        pm.warusomaHitTime = 1;

        var dome = Obj("DomeTop");
        var move = dome.AddComponent<DomeMovement>();
        move.zMoveRange = new Vector2(4, 8);
        move.rotRange = new Vector2(20, 60);
        move.forwardSpeed = move.backwardSpeed = 2;
        move.forwardRotSpeed = move.backwardRotSpeed = 10;
        var domeSet = dome.AddComponent<DomeMaterialSet>();
        // Eight materials: indices 0 to 3 are dome_forest_0 to 3, and indices 4 to 7 are
        // dome_city_0 to 3 by i % 4. For example, i = 5 gives dome_city_1.
        domeSet.materials = Enumerable.Range(0, 8).Select(i => Mat((i < 4 ? "dome_forest_" : "dome_city_") + i % 4)).ToArray();
        // Four dome parts at z 30, all using the same dome texture.
        domeSet.domeParts = Enumerable.Range(0, 4).Select(i => { var p = Obj("DomePart" + i, dome, 0, 0, 30); Rend(p, "dome"); return p; }).ToArray();

        var oneScore = Ui("OneScoreDisp", canvas, 960, 700, 240, 80);
        var one = oneScore.AddComponent<OneScoreDisp>();
        // The sign image comes first, then the hundreds, tens and ones images, stepping 60 from x
        // 900.
        one.plusObject = Img("OneScorePlus", oneScore, "plus", 900, 700, 60, 80);
        one.plus100Object = Img("OneScore100", oneScore, "num0", 960, 700, 60, 80);
        one.plus10Object = Img("OneScore10", oneScore, "num0", 1020, 700, 60, 80);
        one.plus1Object = Img("OneScore1", oneScore, "num0", 1080, 700, 60, 80);
        one.numberSprites = Sprites("num", 10);
        // Sign sprites are ordered plus first, then minus.
        one.plusMinusSprites = new[] { Sprite.Create("plus"), Sprite.Create("minus") };
        var total = Digits("TotalScoreDisp", canvas, 5, 1500, 1000).AddComponent<TotalScoreDisp>();
        var digits = Children(total.gameObject);
        // The leftmost child is the ten-thousands digit. This relies on Children returning the
        // images in the order Digits made them.
        total.score10000Obj = digits[0]; total.score1000Obj = digits[1]; total.score100Obj = digits[2]; total.score10Obj = digits[3]; total.score1Obj = digits[4];
        total.numberSprites = Sprites("num", 10);
        var loop = Digits("LoopCountDisp", canvas, 1, 100, 1000).AddComponent<LoopCountDisp>();
        loop.loopCountObj = Children(loop.gameObject)[0];
        loop.numberSprites = Sprites("num", 10);

        var scores = Obj("ScoreManager").AddComponent<ScoreManager>();
        scores.oneScoreDisp = oneScore;
        scores.totalScoreDisp = total.gameObject;
        scores.loopCountDisp = loop.gameObject;
        // One score scale per level: 1, 1.5 and 2.
        scores.ScoreScaleByLevels = new[] { 1f, 1.5f, 2f };

        var indicator = Obj("WaruRemoverIndicator").AddComponent<WaruRemoverIndicator>();
        indicator.green = Sprites("liquid_green", 3);
        indicator.red = Sprites("liquid_red", 3);
        indicator.icon = new[] { Sprite.Create("remover_icon"), Sprite.Create("remover_icon_empty") };
        indicator.iconObject = Img("ImageWD_Icon", canvas, "remover_icon", 1800, 200, 80, 80);
        Img("ImageWD_Tube", canvas, "remover_tube", 1800, 500, 80, 600);
        // Ten liquid images are stacked from y 250 to 700 in steps of 50, inside a tube that is
        // 600 tall, centred at 500, so it spans 200 to 800. The top line sits at 800.
        indicator.liquidObjects = Enumerable.Range(0, 10).Select(i => Img("ImageWD_" + i, canvas, "liquid_green0", 1800, 250 + 50 * i, 60, 50)).ToArray();
        indicator.topLine = Img("ImageWD_TopLine", canvas, "remover_top_line", 1800, 800, 60, 4);
        indicator.startTime = 0.5f;
        indicator.animTime = 1;
        indicator.animSpeed = 20;
        indicator.animWidth = 0.1f;

        // The left button (dir 0) goes at x 100 and the right button (dir 1) at x 1820. Each uses
        // a sprite named after its object.
        foreach (var (name, dir, x) in new[] { ("KeySlideButtonToLeft", 0, 100f), ("KeySlideButtonToRight", 1, 1820f) })
        {
            var b = Img(name, canvas, name, x, 200, 120, 120);
            Btn(b);
            var slide = b.AddComponent<KeySlideButton>();
            slide.dir = dir;
            // Both buttons target the Keys root that holds KeySlide, not KeyboardTop.
            slide.keyRoot = keyboard.transform.FindChild("Keys").gameObject;
            b.AddComponent<KeySlideButtonScaleAnim>();
        }

        foreach (var name in new[] { "ImageGameStart", "ImageGameClear" })
        {
            // The start and clear images are built hidden.
            var image = Img(name, canvas, name, 960, 540, 800, 300);
            image.AddComponent<ImageFader>();
            image.SetActive(false);
        }

        // The warning starts hidden. ClassicGamePlay passes it to KeyMidi.
        var warning = Label("TextMidiDeviceLeftEnd", canvas, "Set the MIDI keyboard's left end in MIDI setup", 960, 900);
        warning.SetActive(false);
        var back = Img("BackButton", canvas, "back", 100, 1000, 120, 80);
        Btn(back);
        back.AddComponent<BackToStageSelectButton>();
        // Returns KeyboardTop, which ClassicGamePlay uses and GamePlay ignores.
        return keyboard;
    }

    /// <summary>ResultTop (the result panel by character) and HighScoreTop (name entry).</summary>
    static void ResultPanels(GameObject canvas)
    {
        var resultTop = Img("ResultTop", canvas, "result_base", 960, 540, 1920, 1080);
        var scroll = Ui("ScrollView", resultTop, 960, 540, 1920, 800);
        var content = Ui("Content", scroll, 0, 0, 1920, 756);
        var result = content.AddComponent<AddResultByCharacter>();
        // The five total-score digit images, ordered left to right.
        result.totalScoreObj = Children(Digits("ResultTotalScore", resultTop, 5, 1300, 950));
        result.totalScoreNumberSprite = Sprites("num", 10);
        result.furusomaCountSprite = Sprites("count", 10);
        result.resultCharaSprite = ResultCharaSprites();
        // The result templates have no parent. ResultChara is made without a sprite.
        result.charaImageObject = Engine.Template(() => Img("ResultChara", null, null, 0, 0, 200, 200));
        result.crossImageObject = Engine.Template(() => Img("ResultCross", null, "cross", 0, 0, 60, 60));
        result.numberImageObject = Engine.Template(() => Img("ResultCount", null, "count0", 0, 0, 80, 120));

        var highScoreTop = Img("HighScoreTop", canvas, "high_score_base", 960, 540, 1200, 800);
        var inGame = highScoreTop.AddComponent<HighScoreInGamePlay>();
        inGame.gameObjectImageNumber = Children(Digits("HighScoreDigits", highScoreTop, 5, 700, 700));
        inGame.SpriteNumber = Sprites("num", 10);
        var nameInput = Ui("InputFieldName", highScoreTop, 960, 500, 600, 80);
        nameInput.AddComponent<InputField>();
        var tooLong = Label("TextNameTooLong", highScoreTop, "Up to 10 letters", 960, 400);
        tooLong.SetActive(false);
        var ok = Img("HighScoreOKButton", highScoreTop, "ok", 960, 250, 200, 100);
        var okScript = ok.AddComponent<HighScoreOkButton>();
        okScript.highScoreTop = highScoreTop;
        okScript.highScoreNameInput = nameInput;
        okScript.highScoreNameTooLong = tooLong;
        // The high score OK button's click is wired to okScript.onClicked here. ResultOKButton's
        // Button gets no listener in this method.
        Btn(ok).onClick.AddListener(okScript.onClicked);
        // The high score panel is hidden before the result panel is finished, and both panels end
        // up hidden.
        highScoreTop.SetActive(false);

        var resultOk = Img("ResultOKButton", resultTop, "ok", 960, 100, 200, 100);
        Btn(resultOk);
        var okButton = resultOk.AddComponent<ResultOKButton>();
        okButton.resultTop = resultTop;
        okButton.highScoreTop = highScoreTop;
        resultTop.SetActive(false);
    }

    /// <summary>The free play buttons and loop toggle, hidden until a free stage shows them.</summary>
    static void FreePlayControls(GameObject canvas)
    {
        foreach (var (name, dir) in new[] { ("ButtonFwdOnFreePlay", FwdBwdOnFreePlayButton.FwdBwdDirection.Fwd), ("ButtonBwdOnFreePlay", FwdBwdOnFreePlayButton.FwdBwdDirection.Bwd) })
        {
            // The forward button goes at x 1700 and the backward button at x 1500. Both start
            // hidden.
            var b = Img(name, canvas, name, dir == FwdBwdOnFreePlayButton.FwdBwdDirection.Fwd ? 1700 : 1500, 100, 150, 100);
            Btn(b);
            b.AddComponent<FwdBwdOnFreePlayButton>().direction = dir;
            b.SetActive(false);
        }
        var loop = Img("ToggleLoopOnFreePlay", canvas, "loop", 1300, 100, 150, 100);
        loop.AddComponent<Toggle>();
        loop.AddComponent<LoopOnFreePlayToggle>();
        // The loop toggle starts hidden like the buttons above.
        loop.SetActive(false);
    }

    static void GamePlay()
    {
        var canvas = Ui("Canvas", null, 960, 540, 1920, 1080);
        // The keyboard that StageCommon returns is not used in this scene.
        StageCommon(canvas);
        ResultPanels(canvas);
        ResultByCharacterView(canvas);
        // Both managers are built side by side, each with its own CriAtomSource. GameManager is
        // for the regular stage and GameManagerFree for free play.
        foreach (var name in new[] { "GameManager", "GameManagerFree" })
        {
            var manager = Obj(name);
            manager.AddComponent<CriAtomSource>();
            if (name == "GameManager") manager.AddComponent<GameManager>(); else manager.AddComponent<GameManagerFree>();
        }
        FreePlayControls(canvas);
    }
}
