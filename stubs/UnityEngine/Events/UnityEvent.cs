// Stand-in for Unity's UnityEngine.Events: an inspector-set list of callbacks, invoked in order.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [System.Serializable]
    public partial class UnityEvent
    {
        /// <summary>
        /// Only code-added listeners; Unity also calls inspector-set persistent ones.
        /// </summary>
        private readonly List<UnityAction> m_lCalls = new List<UnityAction>();

        public void AddListener(UnityAction call) { m_lCalls.Add(call); }
        public void RemoveListener(UnityAction call) { m_lCalls.Remove(call); }
        public void RemoveAllListeners() { m_lCalls.Clear(); }

        public void Invoke()
        {
            foreach (UnityAction dCall in m_lCalls.ToArray())
            {
                dCall();
            }
        }
    }
}
