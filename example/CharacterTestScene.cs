// CharacterTest: the character and warusoma test buttons, a keyboard played through KeyHitCheck,
// and the helpers that have no place in the other scenes.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Builds a test scene around a CharacterManager and three sample characters, with no stage
    /// runner, so the characters, warusoma and key helpers can be tried on their own.
    /// </summary>
    static void CharacterTest()
    {
        MainCamera();
        var canvas = Ui("Canvas", null, 960, 540, 1920, 1080);
        var characters = CharacterManagerObject();
        characters.AddComponent<CharacterGenTest>();
        SoundEffects();
        var particles = Obj("ParticleManager").AddComponent<ParticleManager>();
        // The particle manager gets an empty fire list here, unlike the ten fire objects
        // StageCommon builds, while the trail and hit objects still exist as children.
        particles.fire1Objects = new GameObject[0];
        particles.warusomaTrail = Obj("WarusomaTrail", particles.gameObject);
        particles.warusomaHit = Obj("WarusomaHit", particles.gameObject);

        // Three characters sit in a row at x = -4 + 4 * i, which is -4, 0 and 4. Each moves at BPM
        // 102, the same tempo StageCommon gives KeyColor.
        var testCharacters = Enumerable.Range(0, 3).Select(i =>
        {
            var c = CharacterPrefab("TestCharacter" + i);
            c.transform.localPosition = new Vector3(-4 + 4 * i, 2, 10);
            c.AddComponent<MoveFurusoma>().BPM = 102;
            return c;
        }).ToArray();
        // The third character starts inactive, but CatchTestButton still receives all three, the
        // inactive one included.
        testCharacters[2].SetActive(false);
        SceneButton<CatchTestButton>("CatchTestButton", canvas, 200, 1000).GetComponent<CatchTestButton>().gameObjects = testCharacters;
        var warusoma = SceneButton<WarusomaButton>("WarusomaButton", canvas, 500, 1000).GetComponent<WarusomaButton>();
        warusoma.characterManager = characters;
        // The button's target is the same vector CharacterManagerObject sets as the manager's
        // right landing spot.
        warusoma.targetPos = WarusomaLandingRight;
        var move = SceneButton<StartMoveTestButton>("StartMoveTestButton", canvas, 800, 1000);
        move.GetComponent<StartMoveTestButton>().testObject = testCharacters[0];
        var slider = Ui("SlideCountSlider", canvas, 1100, 1000, 300, 40);
        slider.AddComponent<Slider>();
        // The slider's jumpStartButton is the move button's GameObject, not its
        // StartMoveTestButton component.
        slider.AddComponent<SlideCountSlider>().jumpStartButton = move;

        var keyboard = Keyboard(null);
        var keySound = Obj("KeySound");
        Sound(keySound, null);
        // Makes 24 clips, key_sound_0 to key_sound_23, one for each key that Keyboard builds.
        keySound.AddComponent<PlaySoundByKey>().sounds = Enumerable.Range(0, 24).Select(i => AudioClip.Create("key_sound_" + i)).ToArray();
        var hit = keyboard.AddComponent<KeyHitCheck>();
        hit.keySoundSource = keySound;
        hit.charactorManagerObject = characters;
        var indicator = Obj("KeyPositionSlideIndicator", null, 0, -1.5f, 0);
        Rend(indicator, "slide_indicator");
        // The material list is ordered right first, then left.
        indicator.AddComponent<KeyPositionSlideIndicator>().materialList = new[] { Mat("slide_right"), Mat("slide_left") };

        // The image starts on swipe_count0 and is given ten sprites from the swipe_count set.
        Img("WarusomaSwipeCountImage", canvas, "swipe_count0", 300, 300, 80, 80).AddComponent<WarusomaSwipeCount>().numberSprites = Sprites("swipe_count", 10);
        Obj("SwipeCountLoader").AddComponent<WarusomaSwipeCountCSVLoader>();
        // key_12 starts the keyboard's second octave. ClassicGamePlay names clip index 12 with
        // octave 12 / 12 + 3 = 4, which is why the label reads C4.
        Label("KeyLabel", canvas, "C4").AddComponent<SetScreenPositionFrom3DObject>().targetObject = keyboard.transform.FindChild("Keys").FindChild("key_12").gameObject;
    }
}
