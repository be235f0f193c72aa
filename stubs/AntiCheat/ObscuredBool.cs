// Stand-in for the Anti-Cheat Toolkit's ObscuredBool: keeps the value XOR-masked in memory beside a
// plain decoy, behaves as the plain bool, and raises onCheatingDetected when the decoy was changed
// behind its back (what a memory editor does).
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    [Serializable]
    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        public static event Action onCheatingDetected;

        private bool m_pHidden;
        private bool m_pFake;
        private bool m_bSet;

        private ObscuredBool(bool value)
        {
            m_pHidden = Mask(value);
            m_pFake = value;
            m_bSet = true;
        }

        private static bool Mask(bool value)
        {
            return !value;
        }

        private bool GetValue()
        {
            if (!m_bSet)
            {
                return default(bool);
            }
            bool pValue = Mask(m_pHidden);
            if (pValue != m_pFake && onCheatingDetected != null)
            {
                onCheatingDetected();
            }
            return pValue;
        }

        public static implicit operator ObscuredBool(bool value)
        {
            return new ObscuredBool(value);
        }

        public static implicit operator bool(ObscuredBool value)
        {
            return value.GetValue();
        }

        public bool Equals(ObscuredBool other)
        {
            return GetValue() == other.GetValue();
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredBool && Equals((ObscuredBool)obj);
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
