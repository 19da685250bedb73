// Stand-in for Anti-Cheat Toolkit's ObscuredUInt: a plain uint wrapper (no obfuscation) with implicit conversions both ways.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredUInt : IEquatable<ObscuredUInt>
    {
        /// <summary>
        /// No tamper check here; ACTk's ObscuredUInt can report a memory edit to
        /// ObscuredCheatingDetector.
        /// </summary>
        private uint m_Value;

        private ObscuredUInt(uint value)
        {
            m_Value = value;
        }

        public static implicit operator ObscuredUInt(uint value)
        {
            return new ObscuredUInt(value);
        }

        public static implicit operator uint(ObscuredUInt value)
        {
            return value.m_Value;
        }

        public bool Equals(ObscuredUInt other)
        {
            return m_Value.Equals(other.m_Value);
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredUInt && Equals((ObscuredUInt)obj);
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
