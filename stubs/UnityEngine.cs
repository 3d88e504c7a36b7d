// Stand-in for the Unity engine's core (UnityEngine): objects with Unity's null rule, the scene
// hierarchy, the MonoBehaviour life cycle with coroutines, time and logging. The engine itself is not
// rebuilt: Player plays its part for the host and the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool _destroyed;
        private string _name = "";

        public virtual string name { get { return _name; } set { _name = value; } }

        private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o._destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        /// <summary>
        /// Reference identity only, so a destroyed object's Equals(null) is false here, while
        /// Unity's Equals follows the same null rule as == and gives true.
        /// </summary>
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }
        /// <summary>
        /// Only the name, where Unity's ToString adds the type in brackets, as in "Cube
        /// (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name; }

        public static void Destroy(Object obj)
        {
            // Takes effect at once, with any OnDisable and OnDestroy called now; Unity defers the
            // destruction to the end of the current frame, so the object still exists until then.
            if (!IsNull(obj)) obj.DestroyNow();
        }

        internal virtual void DestroyNow() { _destroyed = true; }

        /// <summary>Keeps a root object through UnloadScene.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            (target as GameObject ?? ((Component)target).gameObject)._kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            var all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>Components on active objects only, in creation order.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var go in Player._objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (var c in go._components)
                        if (c is T) found.Add((T)(Object)c);
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _kept;
        private bool _activeSelf = true;

        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            transform.gameObject = this;
            _components.Add(transform);
            Player._objects.Add(this);
            foreach (var t in components)
                if (t != typeof(RectTransform)) AddComponent(t);
        }

        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                return !_destroyed && _activeSelf &&
                       (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (_destroyed || _activeSelf == value) return;
            _activeSelf = value;
            Player.Refresh(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            _components.Add(c);
            var b = c as MonoBehaviour;
            if (b != null) Player._behaviours.Add(b);
            Player.Refresh(this);
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (var c in _components)
                if (c is T) return (T)c;
            return null;
        }

        public T[] GetComponents<T>() where T : Component
        {
            var list = new List<T>();
            foreach (var c in _components)
                if (c is T) list.Add((T)c);
            return list.ToArray();
        }

        /// <summary>Calls the method on every behaviour of this object that has one.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            var argc = value == null ? 0 : 1;
            var received = false;
            foreach (var c in _components.ToArray())
            {
                var b = c as MonoBehaviour;
                if (b != null && Player.Invoke(b, methodName, argc, value)) received = true;
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>Active objects only.</summary>
        public static GameObject Find(string name)
        {
            foreach (var go in Player._objects)
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        internal override void DestroyNow()
        {
            foreach (var child in transform._children.ToArray()) child.gameObject.DestroyNow();
            foreach (var c in _components.ToArray()) c.DestroyNow();
            _destroyed = true;
            Player._objects.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

        public T GetComponentInChildren<T>(bool includeInactive = false) where T : Component
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>This object first, then its children depth first.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
        {
            var list = new List<T>();
            Collect(transform, list, includeInactive);
            return list.ToArray();
        }

        private static void Collect<T>(Transform t, List<T> list, bool includeInactive) where T : Component
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            list.AddRange(t.gameObject.GetComponents<T>());
            foreach (var child in t._children) Collect(child, list, includeInactive);
        }

        public T GetComponentInParent<T>() where T : Component
        {
            // Inactive objects are searched too; Unity's GetComponentInParent without
            // includeInactive only returns components on active objects.
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return null;
        }

        internal override void DestroyNow()
        {
            _destroyed = true;
            gameObject._components.Remove(this);
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                Player.Refresh(gameObject);
            }
        }

        public bool isActiveAndEnabled { get { return _enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken, _live, _started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Player.StartRoutine(this, routine); }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.Stop();
        }

        internal override void DestroyNow()
        {
            if (_live)
            {
                _live = false;
                Player.Invoke(this, "OnDisable");
            }
            Player.StopAll(this);
            if (_awoken) Player.Invoke(this, "OnDestroy");
            base.DestroyNow();
            Player._behaviours.Remove(this);
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float _seconds;
        public WaitForSeconds(float seconds) { _seconds = seconds; }
    }

    public sealed class WaitUntil : YieldInstruction
    {
        internal readonly Func<bool> _predicate;
        public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour _owner;
        private readonly IEnumerator _routine;
        private object _wait;
        private double _until;
        internal bool _done;
        internal int _frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _routine = routine;
        }

        internal void Advance()
        {
            _frame = Time.frameCount;
            if (!_routine.MoveNext())
            {
                Stop();
                return;
            }
            _wait = _routine.Current;
            var seconds = _wait as WaitForSeconds;
            if (seconds != null) _until = Player._time + seconds._seconds - 1e-6;
        }

        internal bool Ready()
        {
            if (_wait is WaitForSeconds) return Player._time >= _until;
            if (_wait is WaitUntil) return ((WaitUntil)_wait)._predicate();
            if (_wait is Coroutine) return ((Coroutine)_wait)._done;
            // Any other yielded value, null or a bare IEnumerator alike, resumes on the next
            // frame; Unity would run a yielded IEnumerator as a nested coroutine and wait for it
            // to finish.
            return true;
        }

        internal void Stop()
        {
            _done = true;
            Player._routines.Remove(this);
        }
    }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }

    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName) { }
    }

    public static class Time
    {
        private static readonly Stopwatch _clock = Stopwatch.StartNew();
        public static float time { get { return (float)Player._time; } }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float realtimeSinceStartup { get { return (float)_clock.Elapsed.TotalSeconds; } }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) { Application.Log(message, LogType.Log); }
        public static void LogError(object message) { Application.Log(message, LogType.Error); }
        public static void LogException(Exception exception) { Application.Log(exception, LogType.Exception); }
    }

    /// <summary>
    /// The host's side of the engine: it plays the scene that the host built. Objects built before
    /// Play get no messages; Play runs OnValidate once (the editor's saved state), then Awake and
    /// OnEnable for the active objects in creation order.
    /// </summary>
    public static class Player
    {
        internal static readonly List<GameObject> _objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> _routines = new List<Coroutine>();
        internal static readonly List<Func<bool>> _tickers = new List<Func<bool>>();
        internal static readonly List<string> _screenshots = new List<string>();
        private static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
        internal static double _time;
        private static bool _playing;

        public static void Play()
        {
            _playing = true;
            foreach (var b in _behaviours.ToArray()) Invoke(b, "OnValidate");
            foreach (var go in _objects.ToArray()) Wake(go);
        }

        /// <summary>Plays one frame of dt seconds of game time.</summary>
        public static void Step(float dt)
        {
            Time.frameCount++;
            Time.deltaTime = dt;
            _time += dt;
            foreach (var b in _behaviours.ToArray())
            {
                if (!b._live || b._started) continue;
                b._started = true;
                Invoke(b, "Start");
            }
            // No FixedUpdate or LateUpdate is ever called, unlike the engine's frame.
            foreach (var b in _behaviours.ToArray())
                if (b._live && b._started) Invoke(b, "Update");
            foreach (var tick in _tickers.ToArray())
                if (!tick()) _tickers.Remove(tick);
            foreach (var c in _routines.ToArray())
            {
                if (c._done || c._frame == Time.frameCount) continue;
                try
                {
                    if (c.Ready()) c.Advance();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.Stop();
                }
            }
            // OnGUI runs once per frame here; the engine may call it several times a frame, once
            // for each GUI event such as layout and repaint.
            foreach (var b in _behaviours.ToArray())
                if (b._live) Invoke(b, "OnGUI");
            foreach (var file in _screenshots.ToArray()) Application.WriteScreenshot(file);
            _screenshots.Clear();
        }

        /// <summary>Plays frames of 1/20 s until the given game time has passed.</summary>
        public static void Run(float seconds)
        {
            for (var t = 0f; t < seconds - 1e-4f; t += 0.05f) Step(0.05f);
        }

        /// <summary>Destroys everything without messages and sets the time to 0.</summary>
        public static void Reset()
        {
            _playing = false;
            foreach (var go in _objects.ToArray()) go._destroyed = true;
            foreach (var b in _behaviours) b._destroyed = true;
            _objects.Clear();
            _behaviours.Clear();
            _routines.Clear();
            _tickers.Clear();
            _screenshots.Clear();
            _time = 0;
            Time.frameCount = 0;
            Vuforia.VuforiaARController._instance = null;
            Vuforia.VuforiaRuntime._instance = null;
            Vuforia.CameraDevice._instance = null;
        }

        /// <summary>
        /// Ends the scene as loading another one does: every root not kept by DontDestroyOnLoad is
        /// destroyed with its messages. The host then builds the next scene and calls Play.
        /// </summary>
        public static void UnloadScene()
        {
            _playing = false;
            foreach (var go in _objects.ToArray())
                if (!go._destroyed && go.transform.parent == null && !go._kept) go.DestroyNow();
        }

        internal static void Refresh(GameObject go)
        {
            if (!_playing) return;
            Wake(go);
            foreach (var child in go.transform._children.ToArray()) Refresh(child.gameObject);
        }

        private static void Wake(GameObject go)
        {
            foreach (var c in go._components.ToArray())
            {
                var b = c as MonoBehaviour;
                if (b == null || b._destroyed) continue;
                if (!b._awoken && go.activeInHierarchy)
                {
                    b._awoken = true;
                    Invoke(b, "Awake");
                }
                var live = b._awoken && !b._destroyed && b.isActiveAndEnabled;
                if (live && !b._live)
                {
                    b._live = true;
                    Invoke(b, "OnEnable");
                }
                else if (!live && b._live)
                {
                    b._live = false;
                    Invoke(b, "OnDisable");
                }
                if (!go.activeInHierarchy) StopAll(b);
            }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(owner, routine);
            _routines.Add(c);
            c.Advance();
            return c;
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var c in _routines.ToArray())
                if (c._owner == (object)owner) c.Stop();
        }

        internal static void AddTicker(Func<bool> tick) { _tickers.Add(tick); }

        /// <summary>
        /// Calls a message by name: the most derived declaration with that many parameters, of any
        /// access. Exceptions are logged, as the engine does.
        /// </summary>
        internal static bool Invoke(MonoBehaviour b, string name, int argc = 0, object arg = null)
        {
            var key = b.GetType().FullName + "." + name + "/" + argc;
            MethodInfo m;
            if (!_methods.TryGetValue(key, out m))
            {
                for (var t = b.GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (var candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public |
                                                           BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (candidate.Name == name && candidate.GetParameters().Length == argc) m = candidate;
                _methods[key] = m;
            }
            if (m == null) return false;
            try
            {
                var type = argc == 0 ? null : m.GetParameters()[0].ParameterType;
                var args = argc == 0 ? null : new[] { type.IsEnum ? Enum.Parse(type, arg.ToString()) : Convert.ChangeType(arg, type) };
                m.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }
    }
}
