// Stand-in for the Anti-Cheat Toolkit's ObscuredString: keeps the value XOR-masked in memory beside a
// plain decoy, behaves as the plain string, and raises onCheatingDetected when the decoy was changed
// behind its back (what a memory editor does).
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Each character is XORed with one fixed value with no way to change it, unlike the toolkit's
    /// type, which lets its crypto key be changed.
    /// </summary>
    [Serializable]
    public struct ObscuredString : IEquatable<ObscuredString>
    {
        public static event Action onCheatingDetected;

        private string m_pHidden;
        private string m_pFake;
        private bool m_bSet;

        private ObscuredString(string value)
        {
            m_pHidden = Mask(value);
            m_pFake = value;
            m_bSet = true;
        }

        private static string Mask(string value)
        {
            if (value == null)
            {
                return null;
            }
            char[] vChars = value.ToCharArray();
            for (int i = 0; i < vChars.Length; i++)
            {
                vChars[i] = (char)(vChars[i] ^ 0x2B);
            }
            return new string(vChars);
        }

        private string GetValue()
        {
            if (!m_bSet)
            {
                return default(string);
            }
            string pValue = Mask(m_pHidden);
            if (pValue != m_pFake && onCheatingDetected != null)
            {
                onCheatingDetected();
            }
            return pValue;
        }

        public static implicit operator ObscuredString(string value)
        {
            return new ObscuredString(value);
        }

        public static implicit operator string(ObscuredString value)
        {
            return value.GetValue();
        }

        public bool Equals(ObscuredString other)
        {
            return GetValue() == other.GetValue();
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredString && Equals((ObscuredString)obj);
        }

        public override int GetHashCode()
        {
            object pValue = GetValue();
            return pValue == null ? 0 : pValue.GetHashCode();
        }

        public override string ToString()
        {
            return (string)GetValue();
        }
    }
}
