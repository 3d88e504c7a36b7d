/*
 * Checks edge cases of the screen flow: the first-time popup's delay and one-time showing, pump
 * buttons before that popup closes, a capture with no AppManager, screenshot naming, a narrow
 * screen, and an init error without a message. Two tests change static engine state, the loaded
 * scene or Screen.width, and handle it themselves.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using Xunit;

/// <summary>The experience states, the menu, the capture and the share manager.</summary>
public class ScreenRuleTests : AppTest
{
    [Fact]
    public void FtueDelayStopsWhenTheStateHidesAndTheDialogShowsOnce()
    {
        // find 0 about 1.1 s after find 2 replaces the pump state. Three seconds later the pump
        // popup has still not shown, so hiding the state stops its countdown.
        Do("tap WelcomeScreenClose", "find 2", "wait 1", "find 0", "wait 3");
        Assert.False(Shown("CytropacFtue"));

        // With the arms popup closed, finding marker 2 again starts a fresh three-second wait and
        // the popup shows.
        Do("tap RoboticArmsFtueClose", "lose 2", "find 2", "wait 3");
        Assert.True(Shown("CytropacFtue"));
        // Once closed, the popup does not return after later finds, and the pump menu shows
        // directly.
        Do("tap CytropacFtueClose", "lose 0", "find 0", "lose 2", "find 2", "wait 3.5");
        Assert.False(Shown("CytropacFtue"));
        Assert.True(Shown("PumpMenu"));
    }

    [Fact]
    public void PumpButtonsAreIgnoredUntilTheFtueClosed()
    {
        Do("tap WelcomeScreenClose", "find 2", "tap VisualizeButton3D");
        Assert.False(Triggered("Pump", "Explode"));

        Do("wait 3", "tap VisualizeButton3D");
        Assert.True(Shown("CytropacFtue"));
        Assert.False(Triggered("Pump", "Explode"));

        Do("tap CytropacFtueClose", "tap VisualizeButton3D");
        Assert.True(Triggered("Pump", "Explode"));
    }

    [Fact]
    public void CaptureWithoutSubscriberStaysOnTheExperience()
    {
        // Rebuilds the scene without its AppManager, so the capture tap has no subscriber. The new
        // scene is passed to Program.Run directly, because the Scene field still holds the
        // unloaded one.
        Player.UnloadScene();
        var scene = Scene.Build();
        UnityEngine.Object.Destroy(GameObject.Find("AppManager"));
        Player.Play();
        Player.Step(0.05f);

        Assert.True(Program.Run(scene, new[] { "tap", "WelcomeScreenClose" }));
        Assert.True(Program.Run(scene, new[] { "tap", "Capture" }));
        Player.Step(0.05f);

        Assert.True(Logged("No subscriber to capture button"));
        Assert.True(Shown("ExperienceScreen"));
        Assert.False(Shown("ScreenshotScreen"));
    }

    [Fact]
    public void ScreenshotNameSkipsFilesThatExist()
    {
        // Empty files already take the base name and -2, so the capture must move on to -3.
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "NWJ_AR_App.png"), "");
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "NWJ_AR_App-2.png"), "");
        OpenCytropac();
        Do("tap Capture", "wait 0.5");

        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "NWJ_AR_App-3.png")));
        Assert.True(Shown("ShareScreen"));
    }

    [Fact]
    public void LoadRetriesWhileTheImageIsNarrowerThan100()
    {
        OpenCytropac();
        // An 80-pixel-wide screen gives a captured image narrower than 100. The share screen is
        // not up after one second but is after the next, still 80 wide.
        Screen.width = 80;
        try
        {
            Do("tap Capture", "wait 1");
            Assert.False(Shown("ShareScreen"));
            Do("wait 1");
            Assert.True(Shown("ShareScreen"));
            Assert.Equal(80, Get<Image>("ScreenshotImage").sprite.texture.width);
        }
        finally
        {
            // Screen.width is static, and other tests expect 1080-wide captures.
            Screen.width = 1080;
        }
    }

    [Fact]
    public void InitErrorWithoutMessageIsLoggedAsUnknown()
    {
        // INIT_NO_CAMERA_ACCESS has no message of its own, so the log reads Unknown.
        VuforiaRuntime.Instance.ReportInitError(VuforiaUnity.InitError.INIT_NO_CAMERA_ACCESS);

        Assert.True(Logged("Vuforia: Unknown"));
    }
}
