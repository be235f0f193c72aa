// Stand-in for UnityEngine.UI.Button (Unity UI): holds its interactable state and runs its click
// listeners when onClick is invoked (the host plays the pointer's part).
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public partial class Button : MonoBehaviour
    {
        public class ButtonClickedEvent
        {
            private readonly List<UnityAction> m_lListeners = new List<UnityAction>();

            public void AddListener(UnityAction call)
            {
                m_lListeners.Add(call);
            }

            public void RemoveListener(UnityAction call)
            {
                m_lListeners.Remove(call);
            }

            public void Invoke()
            {
                foreach (UnityAction dCall in m_lListeners.ToArray())
                {
                    dCall();
                }
            }
        }

        public bool interactable = true;

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }
}
