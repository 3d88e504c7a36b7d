/*
 * Drives the app with scripted tap, find, lose and wait commands, then checks which state screens
 * and content objects exist: lost markers keep content alive for a delay, switching marker sets
 * resets counts, and complex content re-parents between tracked parts.
 */
using System;
using System.Collections;
using UnityEngine;
using Xunit;

/// <summary>Markers, tracking sets and the content under them.</summary>
public class TrackingRuleTests : AppTest
{
    [Fact]
    public void FoundAgainRestartsTheThreeSecondExtendedWindow()
    {
        Do("tap WelcomeScreenClose", "find 0", "wait 3", "tap RoboticArmsFtueClose");
        // The second lose restarts the timer: 2.8 s later the arms state remains, though 4.8 s
        // have passed since the first lose, and scanning returns only at 3.0 s.
        Do("lose 0", "wait 2", "find 0", "lose 0", "wait 2.8");
        Assert.True(Shown("RoboticArmsState"));
        Do("wait 0.2");
        Assert.True(Shown("ScanningState"));
    }

    [Fact]
    public void ChangingSetDropsTheOldSetsExtendedMarkersAndCountsAgainFromZero()
    {
        Do("tap WelcomeScreenClose", "find 0", "lose 0", "find 2");
        Assert.False(GameObject.Find("ArmLeft").transform.localPosition == Vector3.zero);
        Assert.True(Shown("CytropacState"));

        Do("find 0", "lose 2", "wait 3.1");
        Assert.True(Shown("RoboticArmsState"));
        Do("tap RoboticArmsFtueClose", "lose 0", "wait 3.1");
        Assert.True(Shown("ScanningState"));
        Do("find 1");
        Assert.True(Shown("RoboticArmsState"));
    }

    [Fact]
    public void ContentFoundAgainInsideTheDisableDelayStaysActive()
    {
        // Finding marker 2 again after the 3.1 s wait keeps the content active and at its local
        // origin through a further 4 s.
        Do("find 2", "lose 2", "wait 3.1", "find 2", "wait 4");

        var content = GameObject.Find("CytropacContent");
        Assert.NotNull(content);
        Assert.Equal(Vector3.zero, content.transform.localPosition);
    }

    [Fact]
    public void AnyPartFoundActivatesAllPartsUntilNoneIsTracked()
    {
        Do("find 1");
        Assert.NotNull(GameObject.Find("ArmLeft"));

        Do("find 0", "lose 1", "wait 3.1", "wait 4");
        Assert.NotNull(GameObject.Find("ArmRight"));
        // Content is still present 6.3 s after the last tracked part is lost but is gone by 6.6 s.
        Do("lose 0", "wait 3.1", "wait 3.2");
        Assert.NotNull(GameObject.Find("ArmRight"));
        Do("wait 0.3");
        Assert.Null(GameObject.Find("ArmRight"));
        Assert.Null(GameObject.Find("ArmLeft"));
    }

    [Fact]
    public void ComplexContentPivotsOntoTheTrackedPartOnlyAfterSetup()
    {
        var arms = UnityEngine.Object.FindObjectOfType<ARComplexContent>();
        var heard = 0;
        arms.OnTrackingChanged += (content, tracking) => heard++;
        Do("find 1", "lose 1", "wait 3.1");
        // After marker 1 is found and lost, the arms are expected under the transform of
        // Markers[0].
        Assert.Equal(Scene.Markers[0].transform, arms.transform.parent);

        Do("find 0", "find 1");
        var pose = arms.transform.position;
        Do("lose 0", "wait 3.1");

        Assert.Equal("ArmsAnchor1", arms.transform.parent.name);
        Assert.Equal(pose, arms.transform.position);
        // Re-parenting onto ArmsAnchor1 must keep the world position captured while both markers
        // were tracked, and five tracking-change events are expected across this sequence.
        Assert.Equal(5, heard);

        Do("lose 1", "wait 7", "find 0");
        Assert.NotNull(GameObject.Find("ArmLeft"));
    }

    [Fact]
    public void AnotherSceneKeepsSurvivingRoutinesAndCountsTheArmsPartsFromZero()
    {
        var ticks = 0;
        CorUtility.RunCoroutine(Ticks(() => ticks++), surviveSceneChange: true);
        Do("find 0");

        // The coroutine started with surviveSceneChange keeps ticking across unload and rebuild,
        // while the rebuilt scene's arms content is gone 7 s after marker 0 is lost.
        Player.UnloadScene();
        Scene = Scene.Build();
        Player.Play();
        Player.Step(0.05f);
        var before = ticks;
        Do("find 0", "lose 0", "wait 7");
        Assert.True(ticks > before);
        Assert.Null(GameObject.Find("ArmLeft"));
    }

    private static IEnumerator Ticks(Action tick)
    {
        while (true)
        {
            tick();
            yield return null;
        }
    }
}
