// Stand-in for Anti-Cheat Toolkit's ObscuredString: a class holding a plain string (no obfuscation),
// with implicit conversions both ways and value equality (==, !=, Equals).
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public sealed class ObscuredString : IEquatable<ObscuredString>
    {
        /// <summary>
        /// Held with no tamper check, so no edit of it is ever reported, unlike ACTk's obscured
        /// types, which can report memory edits to ObscuredCheatingDetector.
        /// </summary>
        private readonly string m_Value;

        private ObscuredString(string value)
        {
            m_Value = value;
        }

        public static implicit operator ObscuredString(string value)
        {
            return value == null ? null : new ObscuredString(value);
        }

        public static implicit operator string(ObscuredString value)
        {
            return ReferenceEquals(value, null) ? null : value.m_Value;
        }

        public static bool operator ==(ObscuredString a, ObscuredString b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null))
            {
                return false;
            }
            return string.Equals(a.m_Value, b.m_Value);
        }

        public static bool operator !=(ObscuredString a, ObscuredString b)
        {
            return !(a == b);
        }

        public bool Equals(ObscuredString other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            if (obj is string)
            {
                return string.Equals(m_Value, (string)obj);
            }
            return Equals(obj as ObscuredString);
        }

        public override int GetHashCode()
        {
            return m_Value.GetHashCode();
        }

        public override string ToString()
        {
            return m_Value;
        }
    }
}
