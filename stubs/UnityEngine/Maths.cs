// Stand-in for the engine's maths structs and helpers: Rect, Bounds, Ray, Matrix4x4, Random, LayerMask, WrapMode, AnimationCurve, Keyframe.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

        public void Set(float x, float y, float width, float height) { this = new Rect(x, y, width, height); }

        public bool Contains(Vector2 point) { return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height; }
    }

    public struct Bounds
    {
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }

        public Vector3 center { get; set; }
        public Vector3 size { get; set; }
    }

    public struct Ray
    {
        internal Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }

        public Vector3 origin { get; }
        public Vector3 direction { get; }
    }

    /// <summary>A 4x4 matrix, kept as a 4 by 4 array; only scales and products are asked for.</summary>
    public struct Matrix4x4
    {
        private float[,] _cells;

        private float Cell(int row, int column) { return _cells == null ? 0f : _cells[row, column]; }

        internal static Matrix4x4 identity { get { return Scale(Vector3.one); } }

        public static Matrix4x4 Scale(Vector3 v)
        {
            var m = new Matrix4x4 { _cells = new float[4, 4] };
            m._cells[0, 0] = v.x;
            m._cells[1, 1] = v.y;
            m._cells[2, 2] = v.z;
            m._cells[3, 3] = 1f;
            return m;
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            var r = new Matrix4x4 { _cells = new float[4, 4] };
            for (int row = 0; row < 4; row++)
                for (int col = 0; col < 4; col++)
                    for (int k = 0; k < 4; k++) r._cells[row, col] += a.Cell(row, k) * b.Cell(k, col);
            return r;
        }
    }

    public static class Random
    {
        private static int _seed = Environment.TickCount;
        private static System.Random _random = new System.Random(_seed);

        public static int seed
        {
            get { return _seed; }
            set { _seed = value; _random = new System.Random(value); }
        }

        /// <summary>A number from 0 up to 1.</summary>
        public static float value { get { return (float)_random.NextDouble(); } }

        public static float Range(float min, float max) { return min + (max - min) * value; }

        /// <summary>An int from min up to (not including) max, or min when max is not above min.</summary>
        public static int Range(int min, int max) { return max <= min ? min : _random.Next(min, max); }

        /// <summary>A point in the ball of radius 1, drawn until one falls inside.</summary>
        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.sqrMagnitude <= 1f) return v;
                }
            }
        }
    }

    public struct LayerMask
    {
        private static readonly List<string> _names = new List<string>();

        /// <summary>
        /// The game's own layers, numbered from 8 (the numbers below are the engine's own) in the order their names
        /// are first asked for; a name keeps its number.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (_names)
            {
                int i = _names.IndexOf(layerName);
                if (i < 0)
                {
                    if (_names.Count >= 24) return -1;
                    _names.Add(layerName);
                    i = _names.Count - 1;
                }
                return 8 + i;
            }
        }
    }

    public enum WrapMode { Default, Loop }

    public struct Keyframe
    {
        public float time;
        public float value;
        internal float _inTangent;
        internal float _outTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            _inTangent = inTangent;
            _outTangent = outTangent;
        }
    }

    /// <summary>Keys joined by cubic Hermite segments from their tangents, held at the ends.</summary>
    [Serializable]
    public class AnimationCurve
    {
        private readonly List<Keyframe> _keys = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys)
        {
            if (keys != null) foreach (Keyframe k in keys) AddKey(k);
        }

        public Keyframe[] keys
        {
            get { return _keys.ToArray(); }
            set
            {
                _keys.Clear();
                if (value != null) foreach (Keyframe k in value) AddKey(k);
            }
        }

        private void AddKey(Keyframe key)
        {
            int i = 0;
            while (i < _keys.Count && _keys[i].time < key.time) i++;
            if (i < _keys.Count && _keys[i].time == key.time) return;
            _keys.Insert(i, key);
        }

        public float Evaluate(float time)
        {
            int n = _keys.Count;
            if (n == 0) return 0f;
            if (n == 1 || time <= _keys[0].time) return _keys[0].value;
            if (time >= _keys[n - 1].time) return _keys[n - 1].value;
            int i = 1;
            while (_keys[i].time < time) i++;
            Keyframe a = _keys[i - 1], b = _keys[i];
            float dt = b.time - a.time;
            if (dt <= 0f) return b.value;
            if (float.IsInfinity(a._outTangent) || float.IsInfinity(b._inTangent)) return a.value;
            float s = (time - a.time) / dt;
            float s2 = s * s, s3 = s2 * s;
            float m0 = a._outTangent * dt, m1 = b._inTangent * dt;
            return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * m0 + (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * m1;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float tangent = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }
    }
}
