// Stand-in for Unity's Input: only the key presses that the host reports. A key the host presses
// before a frame reads as pressed down during that frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Escape = 27,
    }

    public static partial class Input
    {
        private static readonly Dictionary<KeyCode, int> s_dKeyDownFrame = new Dictionary<KeyCode, int>();

        /// <summary>Host entry: the key goes down before the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            s_dKeyDownFrame[key] = Time.frameCount + 1;
        }

        /// <summary>Forgets the keys pressed (the frame count starts again after EngineHost.Reset).</summary>
        internal static void ClearKeys()
        {
            s_dKeyDownFrame.Clear();
        }

        public static bool GetKeyDown(KeyCode key)
        {
            int iFrame;
            return s_dKeyDownFrame.TryGetValue(key, out iFrame) && iFrame == Time.frameCount;
        }
    }
}
