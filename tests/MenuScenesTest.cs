/*
 * Follows the scene chain from Splash to Title, Launch and LevelSelect by timing alone. The splash
 * image's alpha fades in, holds and fades out before Title opens. Title waits about a second after
 * a tap or a click before opening Launch. A click in Launch starts the camera flight and the
 * music, then requests LevelSelect.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuScenesTest : GameTest
{
    [Fact]
    public void SplashFadesTheLogoInAndOutThenOpensTitle()
    {
        Host.Start();
        Host.Run(1.2f);
        // Sampled partway through the fade-in, and checked only after the full-alpha sample is
        // taken.
        float rising = Get<Image>("SplashImage").color.a;
        Host.Run(1.0f);
        Assert.True(rising > 0.5f && rising < 1);
        Assert.Equal(1f, Get<Image>("SplashImage").color.a);
        Host.Run(2.4f);
        Assert.True(Get<Image>("SplashImage").color.a > 0.8f);
        Host.Run(0.8f);
        Assert.True(Get<Image>("SplashImage").color.a < 0.2f);
        Host.Run(0.5f);
        Assert.Equal("Title", Engine.CurrentScene);
    }

    [Fact]
    public void TitleOpensLaunchAfterTheSoundsWaitOnATapOrAClick()
    {
        Host.Start(scene: "Title");
        // 0.8 s after the tap the scene is still Title, and Launch has opened by 1.0 s.
        Do("tap TitleImage", "run 0.8");
        Assert.Equal("Title", Engine.CurrentScene);
        Do("run 0.2");
        Assert.Equal("Launch", Engine.CurrentScene);

        // Reloading Title checks that a mouse click takes the same path as a tap.
        Engine.LoadScene("Title");
        Do("click TitleImage", "run 1.1");
        Assert.Equal("Launch", Engine.CurrentScene);
    }

    [Fact]
    public void LaunchClickFliesTheCameraThenRequestsLevelSelect()
    {
        Host.Start(scene: "Launch");
        Do("run 0.5");
        Assert.False(Logged("LaunchBGM plays"));
        Do("click Sky");
        Assert.True(Logged("Main Camera plays launch_start"));
        Do("run 1.6");
        Assert.True(Logged("LaunchBGM plays launch_bgm"));
        Assert.Equal(0f, Get<AudioSource>("ForwardSound").volume);
        Assert.Equal(0f, Get<AudioSource>("ReverseSound").volume);
        Do("run 0.5");
        // The camera ends at z 6, compared with zero decimal places.
        Assert.Equal(6f, Camera.main.transform.position.z, 0);
        Assert.False(Active("Canopy"));
        Assert.True(Get<Animator>("PenguinRobot").stopped);
        Do("run 1.1");
        Assert.True(Logged("[scene] LevelSelect"));
    }
}
