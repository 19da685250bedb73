// Stand-in for Anti-Cheat Toolkit's ObscuredUShort: a plain ushort wrapper (no obfuscation) with implicit conversions both ways.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredUShort : IEquatable<ObscuredUShort>
    {
        /// <summary>
        /// No tamper check here; ACTk's ObscuredUShort can report a memory edit to
        /// ObscuredCheatingDetector.
        /// </summary>
        private ushort m_Value;

        private ObscuredUShort(ushort value)
        {
            m_Value = value;
        }

        public static implicit operator ObscuredUShort(ushort value)
        {
            return new ObscuredUShort(value);
        }

        public static implicit operator ushort(ObscuredUShort value)
        {
            return value.m_Value;
        }

        public bool Equals(ObscuredUShort other)
        {
            return m_Value.Equals(other.m_Value);
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredUShort && Equals((ObscuredUShort)obj);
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
