// Stand-in for the Unity engine's Java bridge (AndroidJavaClass, AndroidJavaObject) and the Android
// classes that ShareManager names: Intent, Uri, File and UnityPlayer's current activity. There is no
// Android device: startActivity logs the chooser's title and the wrapped intent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        private readonly string _className;
        private readonly Dictionary<string, object> _fields = new Dictionary<string, object>();
        private readonly Dictionary<string, object> _extras = new Dictionary<string, object>();

        public AndroidJavaObject(string className, params object[] args)
        {
            _className = className;
            if (args.Length > 0) _fields[className == "android.content.Intent" ? "action" : "value"] = args[0];
            if (args.Length > 1) _fields["data"] = args[1];
        }

        public void Call(string methodName, params object[] args) { Call<object>(methodName, args); }

        public T Call<T>(string methodName, params object[] args)
        {
            switch (methodName)
            {
                case "setAction":
                case "setType":
                case "setData":
                case "setSelector":
                    _fields[methodName.Substring(3).ToLowerInvariant()] = args[0];
                    return (T)(object)this;
                case "putExtra":
                    _extras[(string)args[0]] = args[1];
                    return (T)(object)this;
                case "exists":
                    return (T)(object)File.Exists((string)_fields["value"]);
                case "startActivity":
                    var chooser = (AndroidJavaObject)args[0];
                    Debug.Log("startActivity: chooser \"" + chooser._extras["android.intent.extra.TITLE"] + "\" " +
                              chooser._extras["android.intent.extra.INTENT"].ToString());
                    return default(T);
            }
            throw new InvalidOperationException("No method " + methodName + " on " + _className);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            switch (methodName)
            {
                case "parse":
                    return (T)(object)new AndroidJavaObject("android.net.Uri", args[0]);
                case "fromFile":
                    return (T)(object)new AndroidJavaObject("android.net.Uri", "file://" + ((AndroidJavaObject)args[0])._fields["value"]);
                case "createChooser":
                    var chooser = new AndroidJavaObject("android.content.Intent", "android.intent.action.CHOOSER");
                    chooser._extras["android.intent.extra.INTENT"] = args[0];
                    chooser._extras["android.intent.extra.TITLE"] = args[1];
                    return (T)(object)chooser;
            }
            throw new InvalidOperationException("No static method " + methodName + " on " + _className);
        }

        /// <summary>Intent's ACTION_X and EXTRA_X constants, and UnityPlayer.currentActivity.</summary>
        public T GetStatic<T>(string fieldName)
        {
            if (fieldName == "currentActivity") return (T)(object)new AndroidJavaObject("android.app.Activity");
            if (fieldName.StartsWith("ACTION_")) return (T)(object)("android.intent.action." + fieldName.Substring(7));
            if (fieldName.StartsWith("EXTRA_")) return (T)(object)("android.intent.extra." + fieldName.Substring(6));
            throw new InvalidOperationException("No static field " + fieldName + " on " + _className);
        }

        public void Dispose() { }

        /// <summary>A Uri is its text; an Intent lists its action, type, data, selector and extras.</summary>
        public override string ToString()
        {
            if (_className != "android.content.Intent") return _fields["value"].ToString();
            var text = new StringBuilder("intent");
            foreach (var field in _fields) text.Append(" " + field.Key + "=" + field.Value);
            foreach (var extra in _extras) text.Append(" " + extra.Key + "=" + extra.Value);
            return text.ToString();
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
