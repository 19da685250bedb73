// Stand-in for Anti-Cheat Toolkit's ObscuredULong: a plain ulong wrapper (no obfuscation) with implicit conversions both ways.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredULong : IEquatable<ObscuredULong>
    {
        /// <summary>
        /// No tamper check here; ACTk's ObscuredULong can report a memory edit to
        /// ObscuredCheatingDetector.
        /// </summary>
        private ulong m_Value;

        private ObscuredULong(ulong value)
        {
            m_Value = value;
        }

        public static implicit operator ObscuredULong(ulong value)
        {
            return new ObscuredULong(value);
        }

        public static implicit operator ulong(ObscuredULong value)
        {
            return value.m_Value;
        }

        public bool Equals(ObscuredULong other)
        {
            return m_Value.Equals(other.m_Value);
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredULong && Equals((ObscuredULong)obj);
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
