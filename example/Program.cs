// The example host: plays the app's scene on the engine stand-in and reads typed commands, one a
// line, from standard input. After each command one frame plays, then the shown UI elements are
// listed. Start with --init-error NAME to report that Vuforia init error instead of starting.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

public static class Program
{
    public static void Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Scene.PrepareDevice();
        Console.WriteLine("persistentDataPath: " + Application.persistentDataPath);
        var scene = Scene.Build();
        Player.Play();
        Player.Step(0.05f);
        if (args.Length == 2 && args[0] == "--init-error")
            VuforiaRuntime.Instance.ReportInitError((VuforiaUnity.InitError)Enum.Parse(typeof(VuforiaUnity.InitError), args[1]));
        else
            VuforiaARController.Instance.Start();
        Console.WriteLine(Shown());

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "quit") break;
            Console.WriteLine("> " + line.Trim());
            try
            {
                if (!Run(scene, words)) continue;
            }
            catch (Exception e)
            {
                Console.WriteLine("Exception: " + e.Message);
            }
            Player.Step(0.05f);
            Console.WriteLine(Shown());
        }
    }

    /// <summary>Carries out one command; false, with a line saying why, when it is not known.</summary>
    public static bool Run(Scene scene, string[] words)
    {
        var arg = words.Length > 1 ? words[1] : "";
        var target = GameObject.Find(arg);
        int marker;
        switch (words[0])
        {
            case "find":
            case "lose":
                if (!int.TryParse(arg, out marker) || marker < 0 || marker > 2) return Unknown("marker " + arg);
                scene.Markers[marker].SetInView(words[0] == "find");
                return true;
            case "tap":
                var button = target == null ? null : target.GetComponent<Button>();
                var toggle = target == null ? null : target.GetComponent<Toggle>();
                if (button != null) button.onClick.Invoke();
                else if (toggle != null) toggle.isOn = true;
                else return Unknown("button " + arg);
                return true;
            case "slide":
                var slider = target == null ? null : target.GetComponent<Slider>();
                float value;
                if (slider == null || words.Length < 3 || !float.TryParse(words[2], out value)) return Unknown("slider " + arg);
                slider.value = value;
                return true;
            case "anim":
                if (target == null || words.Length < 3) return Unknown("object " + arg);
                target.SendMessage(words[2], words.Length > 3 ? words[3] : null);
                return true;
            case "wait":
                float seconds;
                if (!float.TryParse(arg, out seconds)) return Unknown("time " + arg);
                Player.Run(seconds);
                return true;
            case "look":
                float x, y, z;
                if (words.Length < 4 || !float.TryParse(words[1], out x) || !float.TryParse(words[2], out y) ||
                    !float.TryParse(words[3], out z)) return Unknown("position");
                scene.Camera.transform.position = new Vector3(x, y, z);
                return true;
            case "pause":
            case "resume":
                VuforiaARController.Instance.SetPaused(words[0] == "pause");
                return true;
        }
        return Unknown("command " + words[0]);
    }

    private static bool Unknown(string what)
    {
        Console.WriteLine("Unknown " + what);
        return false;
    }

    /// <summary>The shown UI elements: IsShown and active in the hierarchy.</summary>
    public static string Shown()
    {
        var names = new List<string>();
        foreach (var element in UnityEngine.Object.FindObjectsOfType<UIElement>())
            if (element.IsShown) names.Add(element.name);
        return "shown: " + string.Join(", ", names);
    }
}
