// Stand-in for Unity's UnityEngine.Events and UnityEngine.UI: events, buttons, toggles in groups,
// sliders and graphics whose mesh (a quad) passes through the mesh effects on their object. Nothing is
// drawn; the rebuilt vertex stream is kept for reading.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { _listeners.Add(call); }
        public void RemoveListener(UnityAction call) { _listeners.Remove(call); }

        public void Invoke()
        {
            foreach (var call in _listeners.ToArray()) call();
        }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> _listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { _listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { _listeners.Remove(call); }

        public void Invoke(T0 arg0)
        {
            foreach (var call in _listeners.ToArray()) call(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : MonoBehaviour
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        private ToggleGroup _group;
        private bool _isOn;

        public ToggleGroup group
        {
            get { return _group; }
            set
            {
                if (_group != null) _group._toggles.Remove(this);
                _group = value;
                if (_group != null) _group._toggles.Add(this);
            }
        }

        /// <summary>A change raises onValueChanged; turning on turns the group's others off first.</summary>
        public bool isOn
        {
            get { return _isOn; }
            set
            {
                // Turning off is never refused here; Unity keeps a toggle on when it is the last
                // one on in an active group whose allowSwitchOff is false.
                if (_isOn == value) return;
                _isOn = value;
                if (value && _group != null) _group.NotifyToggleOn(this);
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        internal readonly List<Toggle> _toggles = new List<Toggle>();

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (var other in _toggles.ToArray())
                if (other != toggle) other.isOn = false;
        }

        public void SetAllTogglesOff()
        {
            foreach (var toggle in _toggles.ToArray()) toggle.isOn = false;
        }
    }

    public class Slider : MonoBehaviour
    {
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        private float _value;

        /// <summary>Clamped to 0..1; a change raises onValueChanged.</summary>
        public float value
        {
            get { return _value; }
            set
            {
                // The range is fixed to 0..1, with no minValue, maxValue or wholeNumbers, which
                // Unity's Slider uses to set its range.
                var clamped = Mathf.Clamp01(value);
                if (_value == clamped) return;
                _value = clamped;
                onValueChanged.Invoke(clamped);
            }
        }
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }

    public class VertexHelper
    {
        private readonly List<UIVertex> _stream = new List<UIVertex>();

        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            stream.AddRange(_stream);
        }

        public void Clear() { _stream.Clear(); }
        public void AddUIVertexTriangleStream(List<UIVertex> verts) { _stream.AddRange(verts); }
    }

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        /// <summary>The mesh of the last rebuild: a triangle stream.</summary>
        public readonly List<UIVertex> vertexStream = new List<UIVertex>();

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        /// <summary>Rebuilds the quad of the rect at once and passes it through the mesh effects.</summary>
        public void SetVerticesDirty()
        {
            var r = rectTransform == null ? new Rect(0, 0, 0, 0) : rectTransform.rect;
            var corners = new[]
            {
                new Vector3(r.x, r.y), new Vector3(r.x, r.y + r.height),
                new Vector3(r.x + r.width, r.y + r.height), new Vector3(r.x + r.width, r.y)
            };
            var quad = new List<UIVertex>();
            foreach (var i in new[] { 0, 1, 2, 2, 3, 0 })
                quad.Add(new UIVertex { position = corners[i], color = color });
            var helper = new VertexHelper();
            helper.AddUIVertexTriangleStream(quad);
            foreach (var effect in gameObject.GetComponents<BaseMeshEffect>())
                effect.ModifyMesh(helper);
            helper.GetUIVertexStream(vertexStream);
        }
    }

    public class Text : Graphic
    {
        private string _text = "";

        public string text
        {
            get { return _text; }
            set
            {
                _text = value;
                // Only the one quad of the rect is built, whatever the string holds; Unity's Text
                // builds quads for its glyphs.
                SetVerticesDirty();
            }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public abstract class BaseMeshEffect : MonoBehaviour
    {
        protected Graphic graphic { get { return GetComponent<Graphic>(); } }

        public bool IsActive() { return isActiveAndEnabled; }

        public abstract void ModifyMesh(VertexHelper vh);
    }
}
