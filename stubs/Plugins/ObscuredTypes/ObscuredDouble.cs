// Stand-in for Anti-Cheat Toolkit's ObscuredDouble: a plain double wrapper (no obfuscation) with implicit conversions both ways.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredDouble : IEquatable<ObscuredDouble>
    {
        /// <summary>
        /// No tamper check here; ACTk's ObscuredDouble can report a memory edit to
        /// ObscuredCheatingDetector.
        /// </summary>
        private double m_Value;

        private ObscuredDouble(double value)
        {
            m_Value = value;
        }

        public static implicit operator ObscuredDouble(double value)
        {
            return new ObscuredDouble(value);
        }

        public static implicit operator double(ObscuredDouble value)
        {
            return value.m_Value;
        }

        public bool Equals(ObscuredDouble other)
        {
            return m_Value.Equals(other.m_Value);
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredDouble && Equals((ObscuredDouble)obj);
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
