// Stand-ins for the plug-ins the app calls: DOTween (DG.Tweening), Audio Toolkit's AudioController,
// Flurry analytics (Analytics) and the Logs Viewer's Reporter. No sound device and no network: sounds
// and analytics events are logged, and the Reporter keeps the lines it would draw.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>Moves localScale linearly to endValue over duration seconds of game time.</summary>
        public static void DOScale(this Transform target, Vector3 endValue, float duration)
        {
            var from = target.localScale;
            var start = Time.time;
            Player.AddTicker(() =>
            {
                if (!target) return false;
                // Linear in time and returning nothing, while DOTween's DOScale returns a Tweener
                // and eases with DOTween's default ease, OutQuad.
                var k = duration <= 0 ? 1f : Mathf.Clamp01((Time.time - start) / duration);
                target.localScale = from + (endValue - from) * k;
                return k < 1f;
            });
        }
    }
}

namespace Analytics
{
    public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        /// <summary>Found in the scene, or created there.</summary>
        public static T Instance
        {
            get
            {
                if (!_instance) _instance = FindObjectOfType<T>();
                if (!_instance) _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                return _instance;
            }
        }
    }

    public class Flurry : MonoSingleton<Flurry>
    {
        public void LogEvent(string eventName) { Send("LogEvent", eventName, null); }
        public void LogEvent(string eventName, Dictionary<string, string> parameters) { Send("LogEvent", eventName, parameters); }
        public void BeginLogEvent(string eventName) { Send("BeginLogEvent", eventName, null); }
        public void BeginLogEvent(string eventName, Dictionary<string, string> parameters) { Send("BeginLogEvent", eventName, parameters); }
        public void EndLogEvent(string eventName) { Send("EndLogEvent", eventName, null); }
        public void EndLogEvent(string eventName, Dictionary<string, string> parameters) { Send("EndLogEvent", eventName, parameters); }

        private static void Send(string call, string eventName, Dictionary<string, string> parameters)
        {
            var text = "Flurry " + call + ": " + eventName;
            if (parameters != null)
                foreach (var parameter in parameters) text += " " + parameter.Key + "=" + parameter.Value;
            Debug.Log(text);
        }
    }
}

public class AudioObject
{
    private readonly string _audioID;

    internal AudioObject(string audioID) { _audioID = audioID; }

    public bool IsPaused { get; private set; }

    public void FadeOut(float fadeOutLength) { Debug.Log("Sound " + _audioID + ": fade out over " + fadeOutLength + " s"); }

    public void Pause()
    {
        IsPaused = true;
        Debug.Log("Sound " + _audioID + ": paused");
    }

    public void Unpause()
    {
        IsPaused = false;
        Debug.Log("Sound " + _audioID + ": playing");
    }
}

public static class AudioController
{
    public static AudioObject Play(string audioID) { return Play(audioID, 1f); }

    public static AudioObject Play(string audioID, float volume, float delay = 0f)
    {
        Debug.Log("Sound " + audioID + (delay > 0 ? " after " + delay + " s" : ""));
        return new AudioObject(audioID);
    }

    public static AudioObject Play(string audioID, Vector3 worldPosition, Transform parentObj)
    {
        return Play(audioID, worldPosition, parentObj, 1f);
    }

    public static AudioObject Play(string audioID, Vector3 worldPosition, Transform parentObj, float volume, float delay = 0f)
    {
        // worldPosition and parentObj are dropped, so the logged sound has no place; Audio Toolkit
        // plays it at that position under that parent.
        return Play(audioID, volume, delay);
    }
}

public class Reporter : MonoBehaviour
{
    private readonly List<string> _logs = new List<string>();

    /// <summary>The lines of the last draw.</summary>
    public readonly List<string> drawnLines = new List<string>();

    private void OnEnable() { Application.logMessageReceived += HandleLog; }
    private void OnDisable() { Application.logMessageReceived -= HandleLog; }

    private void HandleLog(string condition, string stackTrace, LogType type) { _logs.Add(type + ": " + condition); }

    public void OnGUIDraw()
    {
        drawnLines.Clear();
        drawnLines.AddRange(_logs);
    }
}
