// Stand-in for Unity's Input: the mouse buttons (the first touch) hold what the host set. A press or
// a release set between frames is "down" or "up" during the next frame only.
namespace UnityEngine
{
    public static partial class Input
    {
        private static readonly bool[] s_vPressed = new bool[3];
        private static readonly int[] s_vDownFrame = { -1, -1, -1 };
        private static readonly int[] s_vUpFrame = { -1, -1, -1 };

        /// <summary>The host presses or releases a button; the change shows in the next frame.</summary>
        public static void SetMouseButton(int button, bool pressed)
        {
            if (s_vPressed[button] == pressed)
            {
                return;
            }
            s_vPressed[button] = pressed;
            if (pressed)
            {
                s_vDownFrame[button] = Time.frameCount + 1;
            }
            else
            {
                s_vUpFrame[button] = Time.frameCount + 1;
            }
        }

        public static bool GetMouseButton(int button)
        {
            return s_vPressed[button];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return s_vPressed[button] && s_vDownFrame[button] == Time.frameCount;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return !s_vPressed[button] && s_vUpFrame[button] == Time.frameCount;
        }
    }
}
