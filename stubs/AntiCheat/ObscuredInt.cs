// Stand-in for the Anti-Cheat Toolkit's ObscuredInt: keeps the value XOR-masked in memory beside a
// plain decoy, behaves as the plain int, and raises onCheatingDetected when the decoy was changed
// behind its back (what a memory editor does).
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// The mask is one fixed XOR constant with no way to change it, unlike the toolkit's type,
    /// which lets its crypto key be changed.
    /// </summary>
    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        public static event Action onCheatingDetected;

        private int m_pHidden;
        private int m_pFake;
        private bool m_bSet;

        private ObscuredInt(int value)
        {
            m_pHidden = Mask(value);
            m_pFake = value;
            m_bSet = true;
        }

        private static int Mask(int value)
        {
            return value ^ 0x5A3C71E2;
        }

        private int GetValue()
        {
            if (!m_bSet)
            {
                return default(int);
            }
            int pValue = Mask(m_pHidden);
            if (pValue != m_pFake && onCheatingDetected != null)
            {
                onCheatingDetected();
            }
            return pValue;
        }

        public static implicit operator ObscuredInt(int value)
        {
            return new ObscuredInt(value);
        }

        public static implicit operator int(ObscuredInt value)
        {
            return value.GetValue();
        }

        public static ObscuredInt operator ++(ObscuredInt value)
        {
            return value.GetValue() + 1;
        }

        public static ObscuredInt operator --(ObscuredInt value)
        {
            return value.GetValue() - 1;
        }

        public bool Equals(ObscuredInt other)
        {
            return GetValue() == other.GetValue();
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredInt && Equals((ObscuredInt)obj);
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
