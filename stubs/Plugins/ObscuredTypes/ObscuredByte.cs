// Stand-in for Anti-Cheat Toolkit's ObscuredByte: a plain byte wrapper (no obfuscation) with implicit conversions both ways.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredByte : IEquatable<ObscuredByte>
    {
        /// <summary>
        /// No tamper check here; ACTk's ObscuredByte can report a memory edit to
        /// ObscuredCheatingDetector.
        /// </summary>
        private byte m_Value;

        private ObscuredByte(byte value)
        {
            m_Value = value;
        }

        public static implicit operator ObscuredByte(byte value)
        {
            return new ObscuredByte(value);
        }

        public static implicit operator byte(ObscuredByte value)
        {
            return value.m_Value;
        }

        public bool Equals(ObscuredByte other)
        {
            return m_Value.Equals(other.m_Value);
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredByte && Equals((ObscuredByte)obj);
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
