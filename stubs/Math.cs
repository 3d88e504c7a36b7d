// Stand-in for the Unity engine's math and transform types (UnityEngine): vectors, quaternions in
// Unity's left-handed frame with its Z-X-Y Euler order, colours, rects and the Transform hierarchy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        /// <summary>
        /// Exact float comparison, unlike Unity's Vector2 ==, which counts two vectors as equal
        /// when their difference is shorter than about 1e-5, as Vector3 == below does.
        /// </summary>
        public static bool operator ==(Vector2 a, Vector2 b) { return a.x == b.x && a.y == b.y; }
        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
        public override bool Equals(object o) { return o is Vector2 && this == (Vector2)o; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode(); }
        public override string ToString() { return "(" + x.ToString("F2") + ", " + y.ToString("F2") + ")"; }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0f) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

        public float magnitude { get { return Mathf.Sqrt(x * x + y * y + z * z); } }
        public Vector3 normalized { get { var m = magnitude; return m > 1e-5f ? this / m : zero; } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator *(float d, Vector3 a) { return a * d; }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
        public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

        public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

        public static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }

        public override bool Equals(object o) { return o is Vector3 && this == (Vector3)o; }
        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }

        public override string ToString()
        {
            return "(" + x.ToString("F2") + ", " + y.ToString("F2") + ", " + z.ToString("F2") + ")";
        }
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            var half = angle * Mathf.Deg2Rad * 0.5f;
            var a = axis.normalized * (float)Math.Sin(half);
            return new Quaternion(a.x, a.y, a.z, (float)Math.Cos(half));
        }

        /// <summary>Rotates about z, then x, then y.</summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
        }

        public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

        public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var u = new Vector3(q.x, q.y, q.z);
            var t = 2f * Vector3.Cross(u, v);
            return v + q.w * t + Vector3.Cross(u, t);
        }

        /// <summary>The rotation whose forward is the given direction and whose up is nearest upwards.</summary>
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            // A zero forward makes f, r and u all zero, so the last branch runs with s = 2 and
            // gives (0, 0, 0.5, 0), which is not a unit rotation; Unity's LookRotation instead
            // logs that the viewing vector is zero and returns the identity.
            var f = forward.normalized;
            var r = Vector3.Cross(upwards, f).normalized;
            var u = Vector3.Cross(f, r);
            float trace = r.x + u.y + f.z, s;
            if (trace > 0)
            {
                s = Mathf.Sqrt(trace + 1) * 2;
                return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, 0.25f * s);
            }
            if (r.x > u.y && r.x > f.z)
            {
                s = Mathf.Sqrt(1 + r.x - u.y - f.z) * 2;
                return new Quaternion(0.25f * s, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
            }
            if (u.y > f.z)
            {
                s = Mathf.Sqrt(1 + u.y - r.x - f.z) * 2;
                return new Quaternion((u.x + r.y) / s, 0.25f * s, (f.y + u.z) / s, (f.x - r.z) / s);
            }
            s = Mathf.Sqrt(1 + f.z - r.x - u.y) * 2;
            return new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, 0.25f * s, (r.y - u.x) / s);
        }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Infinity = float.PositiveInfinity;
        public const float Deg2Rad = PI / 180f;

        public static int Max(int a, int b) { return Math.Max(a, b); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
        public static float Clamp01(float f) { return f < 0 ? 0 : f > 1 ? 1 : f; }
    }

    public static class Random
    {
        private static readonly System.Random _random = new System.Random();

        /// <summary>
        /// NextDouble stays below 1, so max itself never comes back here, whereas Unity documents
        /// its float Range as able to return max.
        /// </summary>
        public static float Range(float min, float max) { return min + (float)_random.NextDouble() * (max - min); }

        /// <summary>max is exclusive.</summary>
        public static int Range(int min, int max) { return _random.Next(min, max); }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1); } }
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static implicit operator Color32(Color c)
        {
            return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
        }

        private static byte ToByte(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255f); }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public class Transform : Component
    {
        private Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get { return _parent; } set { SetParent(value); } }

        public Vector3 lossyScale
        {
            // A plain per-axis product up the chain; Unity's lossyScale also reflects the
            // rotations between levels, so the two can differ under a rotated parent with
            // non-uniform scale.
            get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get
            {
                if (_parent == null) return localPosition;
                return _parent.rotation * Vector3.Scale(_parent.lossyScale, localPosition) + _parent.position;
            }
            set
            {
                if (_parent == null)
                {
                    localPosition = value;
                    return;
                }
                var local = Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
                var s = _parent.lossyScale;
                localPosition = new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
            }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            var pos = position;
            var rot = rotation;
            var scale = lossyScale;
            if (_parent != null) _parent._children.Remove(this);
            _parent = newParent;
            if (newParent != null) newParent._children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                var s = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(scale.x / s.x, scale.y / s.y, scale.z / s.z);
            }
            Player.Refresh(gameObject);
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            rotation = Quaternion.LookRotation(worldPosition - position, worldUp);
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

        /// <summary>
        /// The size is always centred on the object's position; in Unity rect also depends on the
        /// pivot and anchors, and matches this only for a centred pivot with anchors that meet.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);
        }
    }
}
