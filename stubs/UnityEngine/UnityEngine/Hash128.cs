// Stand-in for UnityEngine.Hash128 (Unity engine): a 128-bit hash written as 32 hex digits (as asset bundle manifests give them).
using System;
using System.Globalization;

namespace UnityEngine
{
    public partial struct Hash128 : IEquatable<Hash128>
    {
        ulong m_Hi;
        ulong m_Lo;

        public Hash128(ulong u64_0, ulong u64_1)
        {
            m_Hi = u64_0;
            m_Lo = u64_1;
        }

        public bool isValid
        {
            get { return m_Hi != 0 || m_Lo != 0; }
        }

        // Up to 32 hex digits; anything else gives the invalid (all zero) hash.
        public static Hash128 Parse(string hashString)
        {
            if (string.IsNullOrEmpty(hashString) || hashString.Length > 32)
            {
                return default(Hash128);
            }
            string s = hashString.PadRight(32, '0');
            ulong hi, lo;
            if (!ulong.TryParse(s.Substring(0, 16), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out hi)
                || !ulong.TryParse(s.Substring(16), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out lo))
            {
                return default(Hash128);
            }
            return new Hash128(hi, lo);
        }

        public override string ToString()
        {
            return m_Hi.ToString("x16") + m_Lo.ToString("x16");
        }

        public bool Equals(Hash128 other)
        {
            return m_Hi == other.m_Hi && m_Lo == other.m_Lo;
        }

        public override bool Equals(object obj)
        {
            return obj is Hash128 h && Equals(h);
        }

        public override int GetHashCode()
        {
            return m_Hi.GetHashCode() ^ m_Lo.GetHashCode();
        }

        public static bool operator ==(Hash128 a, Hash128 b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(Hash128 a, Hash128 b)
        {
            return !a.Equals(b);
        }
    }
}
