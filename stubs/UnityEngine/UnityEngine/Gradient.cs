// Stand-in for UnityEngine.Gradient, GradientColorKey, GradientAlphaKey, GradientMode (Unity engine): colour gradient evaluation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum GradientMode
    {
        Blend = 0,
        Fixed = 1
    }

    [Serializable]
    public partial struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    [Serializable]
    public partial struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    [Serializable]
    public partial class Gradient : IEquatable<Gradient>
    {
        [SerializeField] private GradientColorKey[] m_ColorKeys;
        [SerializeField] private GradientAlphaKey[] m_AlphaKeys;
        [SerializeField] private GradientMode m_Mode;

        // Unity's default gradient: opaque white from 0 to 1.
        public Gradient()
        {
            m_ColorKeys = new[] { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
            m_AlphaKeys = new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
            m_Mode = GradientMode.Blend;
        }

        public GradientColorKey[] colorKeys
        {
            get { return m_ColorKeys == null ? new GradientColorKey[0] : (GradientColorKey[])m_ColorKeys.Clone(); }
            set
            {
                var list = new List<GradientColorKey>(value ?? new GradientColorKey[0]);
                StableSort(list, k => k.time);
                m_ColorKeys = list.ToArray();
            }
        }

        public GradientAlphaKey[] alphaKeys
        {
            get { return m_AlphaKeys == null ? new GradientAlphaKey[0] : (GradientAlphaKey[])m_AlphaKeys.Clone(); }
            set
            {
                var list = new List<GradientAlphaKey>(value ?? new GradientAlphaKey[0]);
                StableSort(list, k => k.time);
                m_AlphaKeys = list.ToArray();
            }
        }

        public GradientMode mode { get { return m_Mode; } set { m_Mode = value; } }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        private static void StableSort<T>(List<T> list, Func<T, float> time)
        {
            var indexed = new List<KeyValuePair<int, T>>();
            for (int i = 0; i < list.Count; i++) indexed.Add(new KeyValuePair<int, T>(i, list[i]));
            indexed.Sort((a, b) =>
            {
                int c = time(a.Value).CompareTo(time(b.Value));
                return c != 0 ? c : a.Key.CompareTo(b.Key);
            });
            list.Clear();
            foreach (var pair in indexed) list.Add(pair.Value);
        }

        public Color Evaluate(float time)
        {
            Color color = Color.white;
            GradientColorKey[] ck = m_ColorKeys;
            if (ck != null && ck.Length > 0)
            {
                int i = Segment(ck.Length, k => ck[k].time, time, out float s);
                if (i < 0) color = ck[0].color;
                else if (i >= ck.Length) color = ck[ck.Length - 1].color;
                else color = Color.LerpUnclamped(ck[i].color, ck[i + 1].color, s);
            }
            float alpha = 1f;
            GradientAlphaKey[] ak = m_AlphaKeys;
            if (ak != null && ak.Length > 0)
            {
                int i = Segment(ak.Length, k => ak[k].time, time, out float s);
                if (i < 0) alpha = ak[0].alpha;
                else if (i >= ak.Length) alpha = ak[ak.Length - 1].alpha;
                else alpha = ak[i].alpha + (ak[i + 1].alpha - ak[i].alpha) * s;
            }
            color.a = alpha;
            return color;
        }

        // Returns -1 (before/at the first key), count (after the last key), or the segment i with blend factor s
        // (s is 0 or 1 in Fixed mode: the next key's value holds up to and including that key's time).
        private int Segment(int count, Func<int, float> time, float t, out float s)
        {
            s = 0f;
            if (t <= time(0)) return -1;
            if (t >= time(count - 1)) return count;
            int i = 0;
            while (i < count - 2 && t > time(i + 1)) i++;
            float t0 = time(i), t1 = time(i + 1);
            if (m_Mode == GradientMode.Fixed) s = 1f;
            else s = t1 > t0 ? (t - t0) / (t1 - t0) : 1f;
            return i;
        }

        public override bool Equals(object o) { return Equals(o as Gradient); }

        public bool Equals(Gradient other)
        {
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(this, other)) return true;
            if (m_Mode != other.m_Mode) return false;
            GradientColorKey[] a = colorKeys, b = other.colorKeys;
            GradientAlphaKey[] c = alphaKeys, d = other.alphaKeys;
            if (a.Length != b.Length || c.Length != d.Length) return false;
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i].time != b[i].time || !a[i].color.Equals(b[i].color)) return false;
            }
            for (int i = 0; i < c.Length; i++)
            {
                if (c[i].time != d[i].time || c[i].alpha != d[i].alpha) return false;
            }
            return true;
        }

        public override int GetHashCode() { return (int)m_Mode; }
    }
}
