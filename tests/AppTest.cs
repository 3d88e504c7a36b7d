using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using Xunit;

// The engine stand-in is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the example's scene as the app starts it, and drives it with the host's typed commands.
/// </summary>
public abstract class AppTest : IDisposable
{
    protected Scene Scene;
    protected readonly List<string> Log = new List<string>();

    protected AppTest()
    {
        Player.Reset();
        Scene.PrepareDevice();
        Scene = Scene.Build();
        Application.logMessageReceived += Capture;
        Player.Play();
        Player.Step(0.05f);
        VuforiaARController.Instance.Start();
    }

    /// <summary>Ends the scene with its messages, so that ARContentPart's static group is empty again.</summary>
    public void Dispose()
    {
        Player.UnloadScene();
        Application.logMessageReceived -= Capture;
    }

    private void Capture(string condition, string stackTrace, LogType type) { Log.Add(condition); }

    protected void Do(params string[] commands)
    {
        foreach (var command in commands)
        {
            Assert.True(Program.Run(Scene, command.Split(' ')), command);
            Player.Step(0.05f);
        }
    }

    protected static bool Shown(string name) { return (Program.Shown() + ",").Contains(" " + name + ","); }

    protected bool Logged(string line) { return Log.Contains(line); }

    protected static T Get<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

    protected static bool Triggered(string animator, string trigger) { return Get<Animator>(animator).GetBool(trigger); }

    /// <summary>The Cytropac marker in view and its first-time popup closed: the pump menu is up.</summary>
    protected void OpenCytropac() { Do("tap WelcomeScreenClose", "find 2", "wait 3", "tap CytropacFtueClose"); }
}
