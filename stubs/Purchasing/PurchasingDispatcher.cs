// Stand-in for Unity IAP (a billing service, not rebuilt): runs the service's answers on the next frame.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    internal class PurchasingDispatcher : MonoBehaviour
    {
        internal readonly List<Action> m_lQueue = new List<Action>();

        private void Update()
        {
            Action[] vActions = m_lQueue.ToArray();
            m_lQueue.Clear();
            foreach (Action dAction in vActions)
            {
                dAction();
            }
        }
    }
}
