/*
 * Extends the abstract manager with fields for a Unity GameObject, a MonoBehaviour, and cached
 * WaitForSeconds values.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.CrashLog
{
    public class UnityCoroutineManager : CoroutineManager
    {
        private GameObject m_GameObject;
        private MonoBehaviour m_CoroutineHost;
        /// <summary>
        /// Maps long keys to WaitForSeconds instances.
        /// </summary>
        private Dictionary<long, WaitForSeconds> m_PooledWaitForSeconds;

        private class CoroutineHost : MonoBehaviour
        {
        }
    }
}
