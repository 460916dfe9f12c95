// The scenes, as Unity's scene files would hold them: each builder makes the scene's objects and
// sets their inspector fields. Sprites, materials and clips are blank placeholders named for what
// they show.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>Build indices follow this order.</summary>
    public static void Register(bool classic)
    {
        // Registration order sets the build indices: Splash is 0, Title 1, and so on to ModeSelect
        // 8. The 1 given to SplashImage.nextScene below equals Title's index, so reordering these
        // lines changes which scene an index picks.
        Engine.AddScene("Splash", Splash);
        Engine.AddScene("Title", Title);
        Engine.AddScene("Launch", Launch);
        Engine.AddScene("LevelSelect", LevelSelect);
        // Either builder is registered under GamePlay, so other scenes can name it without knowing
        // which one classic chose.
        Engine.AddScene("GamePlay", classic ? ClassicGamePlay : GamePlay);
        Engine.AddScene("HighScore", HighScore);
        Engine.AddScene("MidiSetup", MidiSetup);
        Engine.AddScene("CharacterTest", CharacterTest);
        Engine.AddScene("ModeSelect", ModeSelect);
    }

    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        var g = new GameObject(name);
        // Parented without keeping world position, so the localPosition set next is relative to
        // the parent, or to the world when parent is null.
        if (parent != null) g.transform.SetParent(parent.transform, false);
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    static GameObject Ui(string name, GameObject parent, float x = 0, float y = 0, float w = 100, float h = 100)
    {
        var g = Obj(name, parent);
        // Obj is called here without coordinates, so localPosition stays at zero and placement
        // goes only through anchoredPosition and sizeDelta.
        var rt = g.AddComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(x, y);
        rt.sizeDelta = new Vector2(w, h);
        return g;
    }

    static GameObject Img(string name, GameObject parent, string sprite, float x = 0, float y = 0, float w = 100, float h = 100)
    {
        var g = Ui(name, parent, x, y, w, h);
        // A null sprite name leaves the Image with no sprite.
        g.AddComponent<Image>().sprite = sprite == null ? null : Sprite.Create(sprite);
        return g;
    }

    static GameObject Label(string name, GameObject parent, string text, float x = 0, float y = 0)
    {
        // Every label gets the same 400 by 60 box; only its anchored position varies.
        var g = Ui(name, parent, x, y, 400, 60);
        g.AddComponent<Text>().text = text;
        return g;
    }

    static Sprite[] Sprites(string prefix, int count)
    {
        // Names are the prefix plus an index from 0, so Sprites("walk", 3) gives walk0, walk1 and
        // walk2.
        return Enumerable.Range(0, count).Select(i => Sprite.Create(prefix + i)).ToArray();
    }

    /// <summary>
    /// The constructor names the material after the shader, Standard, and the initializer then
    /// renames it, so Mat("sky") yields a material called sky.
    /// </summary>
    static Material Mat(string name) { return new Material(Shader.Find("Standard")) { name = name }; }

    static Renderer Rend(GameObject g, string material)
    {
        var r = g.AddComponent<Renderer>();
        // Each call makes a fresh material, so no two renderers built here share one.
        r.material = Mat(material);
        return r;
    }

    static AudioSource Sound(GameObject g, string clip)
    {
        var a = g.AddComponent<AudioSource>();
        a.clip = AudioClip.Create(clip);
        return a;
    }

    static GameObject MainCamera(float x = 0, float y = 0, float z = -10)
    {
        // With the defaults the camera sits 10 units back, at (0, 0, -10).
        var cam = Obj("Main Camera", null, x, y, z);
        cam.AddComponent<Camera>();
        return cam;
    }

    static void Splash()
    {
        MainCamera();
        var canvas = Ui("Canvas", null, 960, 540, 1920, 1080);
        var logo = Img("SplashImage", canvas, "logo", 960, 540, 800, 400);
        logo.AddComponent<SplashImage>().nextScene = 1;
    }

    static void Title()
    {
        MainCamera();
        var canvas = Ui("Canvas", null, 960, 540, 1920, 1080);
        Img("TitleImage", canvas, "title", 960, 540, 1920, 1080);
        var tap = Obj("TapToNextScene");
        var next = tap.AddComponent<TapToNextScene>();
        next.nextStage = "Launch";
        next.waitForSeTime = 1.0f;
    }

    static void Launch()
    {
        // Launch raises the camera one unit. The moveTarget set below keeps the same x and y and
        // differs only in z, which goes from -10 to 6.
        var cam = MainCamera(0, 1, -10);
        Sound(cam, "launch_start");
        var canopy = Obj("Canopy", null, 0, 1, -5);
        Rend(canopy, "canopy");
        var robot = Obj("PenguinRobot", null, 0, -1, 2);
        robot.AddComponent<Animator>();
        var forward = Obj("ForwardSound");
        // Sound returns the AudioSource, so volume is set on the component directly.
        Sound(forward, "engine_forward").volume = 1;
        forward.AddComponent<FadeoutSound>().fadeTime = 1.5f;
        var reverse = Obj("ReverseSound");
        Sound(reverse, "engine_reverse").volume = 1;
        reverse.AddComponent<FadeoutSound>().fadeTime = 1.5f;
        var animate = cam.AddComponent<LaunchCameraAnimate>();
        animate.canopyObject = canopy;
        animate.penguinRobotObject = robot;
        animate.forwardSoundSource = forward;
        animate.reverseSoundSource = reverse;
        animate.moveTarget = new Vector3(0, 1, 6);
        animate.moveTime = 2;
        animate.stopTime = 1;
        animate.nextSceneName = "LevelSelect";

        var bgm = Obj("LaunchBGM");
        Sound(bgm, "launch_bgm");
        // A delay of 1.5, the same value as both engine sounds' fadeTime.
        bgm.AddComponent<StartPlaySoundWithDelay>().deleyTime = 1.5f;

        var planet = Obj("Planet", null, 0, -8, 20).AddComponent<TopMovement>();
        planet.yMove = 0.5f;
        planet.moveSpeed = 1;
        var sky = Obj("Sky", null, 0, 0, 40);
        Rend(sky, "sky");
        sky.AddComponent<ScrollTexture>().scrollSpeed = 0.05f;
        // RobotHands is a child of the robot, so its (0, 0.5, 0) is local to the robot's position.
        Obj("RobotHands", robot, 0, 0.5f, 0).AddComponent<RotateHands>().rotSpeed = 5;

        var canvas = Ui("Canvas", null, 960, 540, 1920, 1080);
        var logo = Img("LaunchLogo", canvas, "launch_logo", 0, 0, 600, 200);
        logo.AddComponent<FitToScreen>().originalPos = new Vector2(960, 200);
        Img("LaunchFrame", canvas, "launch_frame", 960, 540, 1920, 1080).AddComponent<FItToScreenSizeOnly>();
    }
}
