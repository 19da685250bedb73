// Stand-in for Anti-Cheat Toolkit's ObscuredFloat: a plain float wrapper (no obfuscation) with implicit conversions both ways.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>
    {
        /// <summary>
        /// No tamper check here; ACTk's ObscuredFloat can report a memory edit to
        /// ObscuredCheatingDetector.
        /// </summary>
        private float m_Value;

        private ObscuredFloat(float value)
        {
            m_Value = value;
        }

        public static implicit operator ObscuredFloat(float value)
        {
            return new ObscuredFloat(value);
        }

        public static implicit operator float(ObscuredFloat value)
        {
            return value.m_Value;
        }

        public bool Equals(ObscuredFloat other)
        {
            return m_Value.Equals(other.m_Value);
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredFloat && Equals((ObscuredFloat)obj);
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
