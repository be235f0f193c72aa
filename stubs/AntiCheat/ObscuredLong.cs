// Stand-in for the Anti-Cheat Toolkit's ObscuredLong: keeps the value XOR-masked in memory beside a
// plain decoy, behaves as the plain long, and raises onCheatingDetected when the decoy was changed
// behind its back (what a memory editor does).
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// The mask is one fixed XOR constant with no way to change it, unlike the toolkit's type,
    /// which lets its crypto key be changed.
    /// </summary>
    [Serializable]
    public struct ObscuredLong : IEquatable<ObscuredLong>
    {
        public static event Action onCheatingDetected;

        private long m_pHidden;
        private long m_pFake;
        private bool m_bSet;

        private ObscuredLong(long value)
        {
            m_pHidden = Mask(value);
            m_pFake = value;
            m_bSet = true;
        }

        private static long Mask(long value)
        {
            return value ^ 0x3E91C27A5B64D08FL;
        }

        private long GetValue()
        {
            if (!m_bSet)
            {
                return default(long);
            }
            long pValue = Mask(m_pHidden);
            if (pValue != m_pFake && onCheatingDetected != null)
            {
                onCheatingDetected();
            }
            return pValue;
        }

        public static implicit operator ObscuredLong(long value)
        {
            return new ObscuredLong(value);
        }

        public static implicit operator long(ObscuredLong value)
        {
            return value.GetValue();
        }

        public static ObscuredLong operator ++(ObscuredLong value)
        {
            return value.GetValue() + 1;
        }

        public static ObscuredLong operator --(ObscuredLong value)
        {
            return value.GetValue() - 1;
        }

        public bool Equals(ObscuredLong other)
        {
            return GetValue() == other.GetValue();
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredLong && Equals((ObscuredLong)obj);
        }

        public override int GetHashCode()
        {
            return GetValue().GetHashCode();
        }

        public override string ToString()
        {
            return GetValue().ToString();
        }
    }
}
