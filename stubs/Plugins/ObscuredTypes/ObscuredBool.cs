// Stand-in for Anti-Cheat Toolkit's ObscuredBool: a plain bool wrapper (no obfuscation) with implicit conversions both ways.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        /// <summary>
        /// No tamper check here; ACTk's ObscuredBool can report a memory edit to
        /// ObscuredCheatingDetector.
        /// </summary>
        private bool m_Value;

        private ObscuredBool(bool value)
        {
            m_Value = value;
        }

        public static implicit operator ObscuredBool(bool value)
        {
            return new ObscuredBool(value);
        }

        public static implicit operator bool(ObscuredBool value)
        {
            return value.m_Value;
        }

        public bool Equals(ObscuredBool other)
        {
            return m_Value.Equals(other.m_Value);
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredBool && Equals((ObscuredBool)obj);
        }

        public override int GetHashCode()
        {
            return m_Value.GetHashCode();
        }

        public override string ToString()
        {
            return m_Value.ToString();
        }
    }
}
