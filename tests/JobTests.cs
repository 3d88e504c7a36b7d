/*
 * Runs one xUnit test for each app feature. Each test starts from the scene AppTest has built,
 * played for one 0.05 s step and given a started camera. Tests send typed host commands through
 * Do, which asserts that each command is accepted and then advances the player by 0.05 s. Results
 * are read from the names Program.Shown lists, the captured log lines, animator parameters and
 * files under Application.persistentDataPath. Timed checks count those extra steps, so a check
 * placed just before and another just after a delay bracket it.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using Xunit;

/// <summary>One short test for each job of the app, from its start in the host.</summary>
public class JobTests : AppTest
{
    [Fact]
    public void LaunchShowsOnlyWelcomeThenScanning()
    {
        // Exact equality, unlike the Shown helper, proves the welcome screen is the only thing
        // listed at launch.
        Assert.Equal("shown: WelcomeScreen", Program.Shown());

        Do("tap WelcomeScreenClose");

        Assert.True(Shown("ExperienceScreen") && Shown("ScanningState"));
        Assert.False(Shown("BotBar"));
        Assert.Equal(ProjectConstants.ExperienceScreenValues.TopBarTextScanning, Get<Text>("TopBarText").text);
    }

    [Fact]
    public void FindMarkerOpensAndClosesTheHelpDialog()
    {
        Do("tap WelcomeScreenClose", "tap FindMarker");

        Assert.True(Shown("FindTriggerDialog"));
        Assert.True(Logged("Flurry LogEvent: " + ProjectConstants.AnalyticsEvents.LocateMarkerScreenOpened));
        Assert.True(Logged("Sound Click"));

        Do("tap FindTriggerDialogClose");
        Assert.False(Shown("FindTriggerDialog"));
    }

    [Fact]
    public void GetMarkersCopiesThePdfOnceAndStartsTheMailChooser()
    {
        var apk = Application.dataPath;
        // Pointing dataPath at a path that does not exist makes the first copy fail, so the PDF
        // must not yet be in persistentDataPath.
        Application.dataPath = apk + ".missing";
        Do("tap WelcomeScreenClose", "tap FindMarker", "tap GetMarkers");
        var pdf = Path.Combine(Application.persistentDataPath, "NWJ_NovDec17_Doe_AR_HQ.pdf");
        Assert.False(File.Exists(pdf));

        Application.dataPath = apk;
        Do("tap GetMarkers", "tap GetMarkers");
        // The copy is compared with the PDF in the project's StreamingAssets folder, read relative
        // to the test's working directory.
        Assert.Equal(File.ReadAllBytes("../../../../StreamingAssets/NWJ_NovDec17_Doe_AR_HQ.pdf"), File.ReadAllBytes(pdf));
        // Two rewrite messages are expected: one from the failed tap and one from the first tap
        // after dataPath is restored. The third tap finds the copy already there and logs none.
        Assert.Equal(2, Log.Count(l => l == "File didn't exist. ReWriting."));
        // Only the last startActivity line is checked, so an earlier chooser line cannot satisfy
        // the asserts.
        var chooser = Log.Last(l => l.StartsWith("startActivity"));
        Assert.StartsWith("startActivity: chooser \"Send mail\" intent action=android.intent.action.SEND type=message/rfc822 " +
                          "selector=intent action=android.intent.action.SENDTO data=mailto: android.intent.extra.SUBJECT=Check out", chooser);
        Assert.Contains(" android.intent.extra.TEXT=Check this out!", chooser);
        Assert.EndsWith(" android.intent.extra.STREAM=file://" + pdf, chooser);
    }

    [Fact]
    public void TrackingSwitchesStatesAndBackToScanning()
    {
        Do("tap WelcomeScreenClose", "find 0");
        Assert.True(Shown("RoboticArmsState"));
        Assert.Equal(ProjectConstants.ExperienceScreenValues.TopBarTextExperience, Get<Text>("TopBarText").text);

        Do("find 2");
        Assert.True(Shown("CytropacState"));
        Assert.False(Shown("RoboticArmsState"));
        Assert.True(Logged("Flurry BeginLogEvent: " + ProjectConstants.AnalyticsEvents.CytropacSession));

        // With both markers lost, the pump state stays up and the popup then shows instead of
        // scanning. The 2.8 s and 0.3 s waits bracket the popup's delay counted from find 2, and
        // ScanningState returns only once the popup is closed.
        Do("lose 0", "lose 2", "wait 2.8");
        Assert.True(Shown("CytropacState"));
        Do("wait 0.3");
        Assert.True(Shown("CytropacFtue"));
        Assert.False(Shown("ScanningState"));
        Do("tap CytropacFtueClose");
        Assert.True(Shown("ScanningState"));
    }

    [Fact]
    public void ContentShowsOnFoundAndHidesThenDeactivatesOnLost()
    {
        Do("find 2");
        var content = GameObject.Find("CytropacContent");
        Assert.Equal(Vector3.zero, content.transform.localPosition);

        // Three seconds after the loss, the content is parked at y = 1000 but kept active. Only
        // after 3.5 s more is it deactivated.
        Do("lose 2", "wait 3");
        Assert.Equal(new Vector3(0, 1000, 0), content.transform.localPosition);
        Assert.True(content.activeSelf);

        Do("wait 3.5");
        Assert.False(content.activeSelf);
    }

    [Fact]
    public void FtueAppearsAfterThreeSecondsAndItsCloseBringsTheMenu()
    {
        // Counting the 0.05 s step after each command, the first check falls about 2.95 s after
        // find 2 and the second about 3.2 s, so the three-second delay lies between them. The
        // About popup opened meanwhile gives way to the first-time popup.
        Do("tap WelcomeScreenClose", "find 2", "tap LearnMore", "wait 2.8");
        Assert.False(Shown("CytropacFtue"));
        Assert.True(Shown("AboutPopup"));

        Do("wait 0.2");
        Assert.True(Shown("CytropacFtue"));
        Assert.False(Shown("AboutPopup"));

        Do("tap CytropacFtueClose");
        Assert.True(Shown("BotBar") && Shown("PumpMenu"));
    }

    [Fact]
    public void LearnMoreLogsAndShowsTheAboutPopup()
    {
        Do("tap WelcomeScreenClose", "tap LearnMore");

        Assert.True(Logged("Flurry LogEvent: " + ProjectConstants.AnalyticsEvents.AboutScreenOpened));
        Assert.True(Logged("Sound Click"));
        Assert.True(Shown("AboutPopup"));
    }

    [Fact]
    public void CaptureWritesThePhotoAndShowsItOnTheShareScreen()
    {
        OpenCytropac();
        Do("tap Capture");
        Assert.True(Logged("Sound Take_Picture"));
        Assert.True(Shown("ScreenshotScreen"));
        Assert.False(Shown("ExperienceScreen"));

        Do("wait 0.5");
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "NWJ_AR_App.png")));
        Assert.True(Shown("ShareScreen"));
        Assert.False(Shown("ScreenshotScreen"));
        var image = Get<Image>("ScreenshotImage");
        // 1080 is the Screen.width the tests run with, so the texture is screen-wide, while the
        // image on the share screen is laid out 450 wide.
        Assert.Equal(1080, image.sprite.texture.width);
        Assert.Equal(450, image.rectTransform.rect.width, 3);

        Do("tap ShareScreenClose", "tap Capture", "wait 0.5");
        // The first capture's file still exists, so the second capture is named with a -2 suffix
        // instead of overwriting it.
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "NWJ_AR_App-2.png")));
    }

    [Fact]
    public void ShareStartsTheShareChooserAndClosingReturnsToTheExperience()
    {
        OpenCytropac();
        Do("tap Capture", "wait 0.5", "tap Share");

        var chooser = Log.Last(l => l.StartsWith("startActivity"));
        Assert.StartsWith("startActivity: chooser \"Share Via\" intent action=android.intent.action.SEND type=image/*", chooser);
        Assert.EndsWith(" android.intent.extra.STREAM=file://" + Path.Combine(Application.persistentDataPath, "NWJ_AR_App.png"), chooser);

        Do("tap ShareScreenClose");
        Assert.True(Shown("ExperienceScreen") && Shown("CytropacState"));
    }

    [Fact]
    public void VisualizeExplodesThePumpAndShowsThePanelNearestTheCamera()
    {
        OpenCytropac();
        Do("look 0 0.1 -0.3", "tap VisualizeButton3D");

        Assert.True(Get<Toggle>("VisualizeToggle").isOn);
        Assert.True(Triggered("Pump", "Explode") && Triggered("Pump", "VisualizeButton"));
        Assert.True(Logged("Flurry BeginLogEvent: Cytropac Module Session Module=Visualize"));
        Assert.True(Logged("Flurry LogEvent: Cytropac Module Started Module=Visualize"));
        Assert.True(Logged("Sound Cytropac_Visualize_1"));
        // Counting steps, the detail panel is still hidden about 3.6 s after the tap and shown by
        // about 4.65 s, with Bone0 scaled to twice its size.
        Do("wait 3.5");
        Assert.False(Shown("Detail0"));

        Do("wait 1");
        Assert.True(Shown("Detail0"));
        Assert.Equal(Vector3.one * 2, GameObject.Find("Bone0").transform.localScale);

        Do("look 0.6 0.1 -0.3", "wait 1");
        Assert.True(Shown("Detail1"));
        Assert.False(Shown("Detail0"));
    }

    [Fact]
    public void InstructPausesAtEachStepAndEndsAtStepThree()
    {
        OpenCytropac();
        // The anim command fires the pump's step-1 animation event by hand. The step pauses both
        // the animator (InstructSpeed 0) and the step's sound, and closing the step's panel
        // resumes both.
        Do("tap InstructToggle", "anim Pump OnInstructStep 1");
        Assert.True(Triggered("Pump", "Instruct"));
        Assert.Equal(0, Get<Animator>("Pump").GetFloat("InstructSpeed"));
        Assert.True(Shown("InstructStep1"));
        Assert.True(Logged("Sound Cytropac_Instruct_1: paused"));

        Do("tap InstructStep1Close");
        Assert.Equal(1, Get<Animator>("Pump").GetFloat("InstructSpeed"));
        Assert.True(Logged("Sound Cytropac_Instruct_1: playing"));

        // Step 3 is the last: closing its panel sets the release trigger and turns the toggle off.
        Do("anim Pump OnInstructStep 3", "tap InstructStep3Close");
        Assert.True(Triggered("Pump", "InstructButtonRelease"));
        Assert.False(Get<Toggle>("InstructToggle").isOn);
    }

    [Fact]
    public void InteractShowsTheArmAndTheSliderSetsItsSpeed()
    {
        OpenCytropac();
        Do("tap InteractToggle");
        Assert.True(Shown("InteractHighlight") && Shown("InteractWelcome"));
        Assert.True(Triggered("HoloArm", "Show"));

        Do("tap InteractWelcomeClose");
        Assert.True(Shown("InteractSlider"));

        // PumpRuleTests checks that this speed returns to 1 once the arm is hidden.
        Do("slide Slider 0.5");
        Assert.Equal(2, Get<Animator>("HoloArm").speed);
    }

    [Fact]
    public void AnimationEventsPlaySoundsShowPanelsAndSetTriggers()
    {
        // The anim commands fire animation events without the animators playing. DisplayPanel 1
        // shows VisualizeARPanel1, which is gone again after wait 2.
        Do("find 2", "anim Pump OnCytropacSpawn", "anim Pump OnCytropacVisualizeEnding", "anim MainSpread DisplayPanel 1");
        Assert.True(Logged("Sound Intro_MainSpread") && Logged("Sound Cytropac_Visualize_2"));
        Assert.True(Shown("VisualizeARPanel1"));
        Do("wait 2");
        Assert.False(Shown("VisualizeARPanel1"));

        Do("anim Pump SetTransparency On");
        Assert.Equal("Transparent", Get<MeshRenderer>("PumpBody").sharedMaterial.name);

        Do("find 0", "anim FlightHelper TriggerFlight", "anim MaskHelper HideMask", "anim PlaneHelper TriggerInBetween");
        // The drone trigger is matched as any log line that starts with Flight0 and ends in 1, 2
        // or 3, not as one fixed name.
        Assert.Contains(Log, l => l.StartsWith("Drone animator: trigger Flight0") && "123".Contains(l[l.Length - 1]));
        Assert.True(Triggered("Mask", "Hide") && Triggered("Plane", "InBetween"));
    }

    [Fact]
    public void WorldPanelsFaceTheCameraFluctuateAndFollow()
    {
        // After 0.9 s, the panels' forward axis points from the camera to them. The uptime text,
        // read without its percent sign, only has to fall between 97.4 and 97.6.
        Do("find 0", "wait 0.9");
        var panels = GameObject.Find("ArmsPanels").transform;
        var camera = Scene.Camera.transform.position;
        Assert.Equal((panels.position - camera).normalized, panels.forward);
        Assert.False(GameObject.Find("ArmParticles").GetComponent<ParticleSystem>().emission.enabled);
        var uptime = float.Parse(Get<Text>("UptimePanelText").text.TrimEnd('%'));
        Assert.InRange(uptime, 97.4f, 97.6f);
        Assert.Equal("9 h", Get<Text>("DowntimePanelText").text);
        var uptimePanel = Get<UIElement>("UptimePanel");
        // Hiding both panels through their animation events and then re-showing one must still
        // leave the panel group turning toward the camera after it moves.
        Do("anim UptimePanel Hide", "anim DowntimePanel Hide");
        // Switched on and off while hidden, as an animation may, it sends one more hide event.
        uptimePanel.gameObject.SetActive(true);
        uptimePanel.gameObject.SetActive(false);
        uptimePanel.gameObject.SetActive(true);
        uptimePanel.Show();
        Do("look 0.5 0.4 -0.6", "wait 0.1");
        Assert.Equal((panels.position - Scene.Camera.transform.position).normalized, panels.forward);

        Do("find 2", "wait 0.1");
        var particles = GameObject.Find("ArmParticles");
        Assert.Equal(GameObject.Find("HoloArm").transform.position, particles.transform.position);
        Assert.True(particles.GetComponent<ParticleSystem>().emission.enabled);
        // 6.6 s is longer than the 3 s plus 3.5 s after which the content test sees the content
        // deactivated.
        Do("lose 2", "wait 6.6");
        Assert.False(particles.GetComponent<ParticleSystem>().emission.enabled);

        var logo = GameObject.Find("Logo").transform;
        // GameObject.Find also misses inactive objects, so a null here covers a guide that is
        // deactivated as well as one that is destroyed.
        Assert.Equal(Scene.Markers[2].transform, logo.parent);
        Assert.Equal(new Vector3(0, 0.05f, 0), logo.localPosition);
        Assert.Null(GameObject.Find("MarkerGuide"));
        Do("find 2");
        // Vector3.zero - Vector3.forward is (0, 0, -1), so the panel's local rotation must turn
        // its forward axis to point backward.
        Assert.Equal(Vector3.zero - Vector3.forward, GameObject.Find("VisualizeARPanel1").transform.localRotation * Vector3.forward);
    }

    [Fact]
    public void VuforiaStartSetsAutofocusAndResumeSetsItAgain()
    {
        // The constructor's VuforiaARController.Start has already set continuous autofocus.
        // Switching to normal focus shows that pausing leaves the mode alone and resuming restores
        // it.
        Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, CameraDevice.Instance.CurrentFocusMode);
        CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_NORMAL);

        Do("pause");
        Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_NORMAL, CameraDevice.Instance.CurrentFocusMode);
        Do("resume");
        Assert.Equal(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO, CameraDevice.Instance.CurrentFocusMode);

        VuforiaRuntime.Instance.ReportInitError(VuforiaUnity.InitError.INIT_LICENSE_ERROR_NO_NETWORK_PERMANENT);
        Assert.True(Logged("Vuforia: No network available. Please make sure you are connected to the internet."));
    }

    [Fact]
    public void ReporterDrawsItsLogsOnEveryGuiPass()
    {
        Debug.Log("hello from a test");
        // One 0.05 s step is enough for the Reporter to have drawn the logged line.
        Player.Step(0.05f);

        Assert.Contains("Log: hello from a test", Get<Reporter>("Reporter").drawnLines);
    }
}
