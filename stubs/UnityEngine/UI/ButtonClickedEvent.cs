// Stand-in for Unity's UI Button click event (UnityEngine.UI): runs the listeners added to onClick
// when it is invoked (the host plays the pointer's part).
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public partial class Button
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

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }
}
