// Stand-in for the Unity engine's device side (UnityEngine): application paths and logging, the
// screen, screenshots, textures, sprites, WWW, the Animator, particles, cameras and materials. No
// renderer: a screenshot is a blank Screen-sized PNG, and an Animator logs what it is set to.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static string persistentDataPath { get; set; } = Path.GetTempPath();
        public static string dataPath { get; set; } = "";

        /// <summary>Written to persistentDataPath at the end of the frame.</summary>
        public static void CaptureScreenshot(string filename) { Player._screenshots.Add(filename); }

        internal static void WriteScreenshot(string filename)
        {
            using (var file = File.Create(Path.Combine(persistentDataPath, filename)))
                new ImageWriter().WritePng(new byte[Screen.width * Screen.height * 3], Screen.width, Screen.height,
                    StbImageWriteSharp.ColorComponents.RedGreenBlue, file);
        }

        internal static void Log(object message, LogType type)
        {
            var text = message == null ? "Null" : message.ToString();
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            if (logMessageReceived != null) logMessageReceived(text, "", type);
        }
    }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Takes the image's size; bytes that do not decode leave an 8x8 texture.</summary>
        public bool LoadImage(byte[] data)
        {
            try
            {
                var image = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
                width = image.Width;
                height = image.Height;
                return true;
            }
            catch (Exception)
            {
                width = height = 8;
                return false;
            }
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }

    /// <summary>
    /// Loads at once from file:// or from an entry of a zip, jar:file://zip!/entry; error is set
    /// when there is no such file.
    /// </summary>
    public class WWW : IDisposable
    {
        public byte[] bytes { get; private set; }
        public bool isDone { get { return true; } }
        public string error { get; private set; }

        public WWW(string url)
        {
            bytes = new byte[0];
            error = "Not Found";
            if (url.StartsWith("jar:file://"))
            {
                var parts = url.Substring("jar:file://".Length).Split(new[] { "!/" }, 2, StringSplitOptions.None);
                if (!File.Exists(parts[0])) return;
                using (var zip = ZipFile.OpenRead(parts[0]))
                {
                    var entry = zip.GetEntry(parts[1]);
                    if (entry == null) return;
                    using (var stream = entry.Open())
                    using (var copy = new MemoryStream())
                    {
                        stream.CopyTo(copy);
                        bytes = copy.ToArray();
                        error = null;
                    }
                }
            }
            else if (url.StartsWith("file://") && File.Exists(url.Substring(7)))
            {
                bytes = File.ReadAllBytes(url.Substring(7));
                error = null;
            }
        }

        public void Dispose() { }
    }

    public class Animator : Behaviour
    {
        private readonly HashSet<string> _triggers = new HashSet<string>();
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private float _speed = 1f;

        public float speed
        {
            get { return _speed; }
            set
            {
                _speed = value;
                Debug.Log(name + " animator: speed " + value);
            }
        }

        public void SetTrigger(string name)
        {
            _triggers.Add(name);
            Debug.Log(this.name + " animator: trigger " + name);
        }

        public void ResetTrigger(string name) { _triggers.Remove(name); }

        public void SetFloat(string name, float value)
        {
            _floats[name] = value;
            Debug.Log(this.name + " animator: " + name + " " + value);
        }

        /// <summary>A trigger reads as a bool that is true while it is set.</summary>
        public bool GetBool(string name) { return _triggers.Contains(name); }

        public float GetFloat(string name)
        {
            float value;
            return _floats.TryGetValue(name, out value) ? value : 0f;
        }
    }

    public class ParticleSystem : Component
    {
        private bool _emitting = true;

        public EmissionModule emission { get { return new EmissionModule(this); } }

        public struct EmissionModule
        {
            private readonly ParticleSystem _system;

            internal EmissionModule(ParticleSystem system) { _system = system; }

            public bool enabled { get { return _system._emitting; } set { _system._emitting = value; } }
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>The first active camera.</summary>
        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>())
                    if (c.enabled) return c;
                return null;
            }
        }
    }

    public class Material : Object { }

    public class MeshRenderer : Component
    {
        public Material sharedMaterial { get; set; }
    }
}
