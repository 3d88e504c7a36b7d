/*
 * Checks the pump's mode rules after OpenCytropac has brought up the pump menu. It covers which
 * animation events a mode ignores, what leaving or reselecting a mode resets, and which detail
 * panel Visualize shows as the camera moves.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The pump's modes and its visualize panels.</summary>
public class PumpRuleTests : AppTest
{
    [Fact]
    public void InstructStepsAreIgnoredOutsideInstruct()
    {
        OpenCytropac();
        Do("tap VisualizeToggle", "anim Pump OnInstructStep 1");

        Assert.False(Shown("InstructStep1"));
        // Outside Instruct, the step event neither shows the step panel nor pauses the animator,
        // whose InstructSpeed stays 1.
        Assert.Equal(1, Get<Animator>("Pump").GetFloat("InstructSpeed"));
    }

    [Fact]
    public void ArmSpeedIsDroppedWhileHiddenAndResetOnHide()
    {
        OpenCytropac();
        Do("tap InteractToggle", "tap InteractWelcomeClose", "slide Slider 0.5", "tap VisualizeToggle");
        Assert.True(Triggered("HoloArm", "Hide"));
        // Leaving Interact hides the arm and resets its speed from 2 to 1. A slider change made
        // while the arm is hidden is dropped.
        Assert.Equal(1, Get<Animator>("HoloArm").speed);

        Do("slide Slider 0.75");
        Assert.Equal(1, Get<Animator>("HoloArm").speed);
    }

    [Fact]
    public void ModeChangeEndsTheModuleSessionAndReselectingRestartsIt()
    {
        OpenCytropac();
        Do("tap InstructToggle", "anim Pump OnInstructStep 2", "tap InteractButton3D");

        Assert.True(Logged("Flurry EndLogEvent: Cytropac Module Session Module=Instruct"));
        Assert.True(Triggered("Pump", "CloseInstruct"));
        Assert.False(Get<Toggle>("InstructToggle").isOn);
        Assert.False(Shown("InstructStep2"));

        Log.Clear();
        // Reselecting the current Interact mode brings its welcome back and hides the slider, yet
        // logs no new session begin.
        Do("tap InteractWelcomeClose", "tap InteractButton3D");
        Assert.True(Shown("InteractWelcome"));
        Assert.False(Shown("InteractSlider"));
        Assert.False(Logged("Flurry BeginLogEvent: Cytropac Module Session Module=Interact"));
    }

    [Fact]
    public void VisualizePrefersTheApproachedPartWhenTwoAreClose()
    {
        OpenCytropac();
        Do("look -0.2 0.1 -0.3", "tap VisualizeToggle", "wait 4.5");
        Assert.True(Shown("Detail0"));

        // Moving from x = -0.2 to 0.28 switches the panel to Detail1 within about 0.35 s.
        Do("look 0.28 0.1 -0.3", "wait 0.3");
        Assert.True(Shown("Detail1"));
    }

    [Fact]
    public void LeavingVisualizeHidesItsPanelsAndScalesBack()
    {
        OpenCytropac();
        Do("tap VisualizeToggle", "wait 3", "tap InteractToggle", "wait 2");

        Assert.False(Shown("Detail0") || Shown("Detail1"));
        Assert.Equal(Vector3.one, GameObject.Find("Bone0").transform.localScale);
    }
}
