// Stand-in for UnityEngine.AnimationCurve and UnityEngine.Keyframe (Unity engine): keyframed float curve,
// cubic Hermite between keys using out/in tangents, clamped to the end values outside the key range.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WeightedMode
    {
        None = 0,
        In = 1,
        Out = 2,
        Both = 3
    }

    [Serializable]
    public partial struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;
        public float inWeight;
        public float outWeight;
        public WeightedMode weightedMode;

        public Keyframe(float time, float value)
            : this(time, value, 0f, 0f)
        {
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
            inWeight = 1f / 3f;
            outWeight = 1f / 3f;
            weightedMode = WeightedMode.None;
        }

        // Weights are kept but not applied: the evaluation is the unweighted Hermite one.
        public Keyframe(float time, float value, float inTangent, float outTangent, float inWeight, float outWeight)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
            this.inWeight = inWeight;
            this.outWeight = outWeight;
            weightedMode = WeightedMode.None;
        }
    }

    [Serializable]
    public partial class AnimationCurve : IEquatable<AnimationCurve>
    {
        [SerializeField] private Keyframe[] m_Curve;

        public AnimationCurve()
        {
            m_Curve = new Keyframe[0];
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            SetKeys(keys);
        }

        private Keyframe[] Curve
        {
            get
            {
                if (m_Curve == null) m_Curve = new Keyframe[0];
                return m_Curve;
            }
        }

        public Keyframe[] keys
        {
            get { return (Keyframe[])Curve.Clone(); }
            set { SetKeys(value); }
        }

        public int length { get { return Curve.Length; } }

        public Keyframe this[int index] { get { return Curve[index]; } }

        private void SetKeys(Keyframe[] keys)
        {
            var list = new List<Keyframe>(keys ?? new Keyframe[0]);
            // stable sort by time
            m_Curve = new Keyframe[list.Count];
            int n = 0;
            foreach (Keyframe k in SortByTime(list)) m_Curve[n++] = k;
        }

        private static IEnumerable<Keyframe> SortByTime(List<Keyframe> list)
        {
            var indexed = new List<KeyValuePair<int, Keyframe>>();
            for (int i = 0; i < list.Count; i++) indexed.Add(new KeyValuePair<int, Keyframe>(i, list[i]));
            indexed.Sort((a, b) =>
            {
                int c = a.Value.time.CompareTo(b.Value.time);
                return c != 0 ? c : a.Key.CompareTo(b.Key);
            });
            foreach (var pair in indexed) yield return pair.Value;
        }

        // Returns the new key's index, or -1 when a key already sits at that time.
        public int AddKey(Keyframe key)
        {
            Keyframe[] curve = Curve;
            int index = 0;
            while (index < curve.Length && curve[index].time < key.time) index++;
            if (index < curve.Length && curve[index].time == key.time) return -1;
            var list = new List<Keyframe>(curve);
            list.Insert(index, key);
            m_Curve = list.ToArray();
            return index;
        }

        // Adds a key whose tangents make the curve smooth through it and its neighbours.
        public int AddKey(float time, float value)
        {
            int index = AddKey(new Keyframe(time, value));
            if (index >= 0) SmoothTangents(index, 0f);
            return index;
        }

        public int MoveKey(int index, Keyframe key)
        {
            RemoveKey(index);
            int newIndex = AddKey(key);
            return newIndex;
        }

        public void RemoveKey(int index)
        {
            var list = new List<Keyframe>(Curve);
            list.RemoveAt(index);
            m_Curve = list.ToArray();
        }

        /// <summary>
        /// The weight argument is ignored in this stub: an inner key gets the slope between its two
        /// neighbours as both tangents, and the first and last keys get flat tangents, whereas in
        /// Unity the weight takes part in the smoothing.
        /// </summary>
        public void SmoothTangents(int index, float weight)
        {
            Keyframe[] curve = Curve;
            if (index < 0 || index >= curve.Length) return;
            float tangent = 0f;
            if (curve.Length > 1)
            {
                Keyframe prev = curve[Math.Max(0, index - 1)];
                Keyframe next = curve[Math.Min(curve.Length - 1, index + 1)];
                float dt = next.time - prev.time;
                if (index > 0 && index < curve.Length - 1 && dt > 0f) tangent = (next.value - prev.value) / dt;
            }
            curve[index].inTangent = tangent;
            curve[index].outTangent = tangent;
        }

        public float Evaluate(float time)
        {
            Keyframe[] curve = Curve;
            int count = curve.Length;
            if (count == 0) return 0f;
            if (count == 1 || time <= curve[0].time) return curve[0].value;
            if (time >= curve[count - 1].time) return curve[count - 1].value;

            int i = 0;
            while (i < count - 2 && time >= curve[i + 1].time) i++;
            Keyframe k0 = curve[i];
            Keyframe k1 = curve[i + 1];
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            float m0 = k0.outTangent;
            float m1 = k1.inTangent;
            if (float.IsInfinity(m0) || float.IsInfinity(m1)) return k0.value;

            float s = (time - k0.time) / dt;
            float s2 = s * s;
            float s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * k0.value + h10 * dt * m0 + h01 * k1.value + h11 * dt * m1;
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }

        public static AnimationCurve Constant(float timeStart, float timeEnd, float value)
        {
            return Linear(timeStart, value, timeEnd, value);
        }

        public override bool Equals(object o) { return Equals(o as AnimationCurve); }

        public bool Equals(AnimationCurve other)
        {
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(this, other)) return true;
            Keyframe[] a = Curve, b = other.Curve;
            if (a.Length != b.Length) return false;
            for (int i = 0; i < a.Length; i++)
            {
                if (!a[i].Equals(b[i])) return false;
            }
            return true;
        }

        public override int GetHashCode() { return Curve.Length; }
    }
}
