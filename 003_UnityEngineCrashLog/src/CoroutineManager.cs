/*
 * Abstract base giving subclasses a shared, protected list of coroutines.
 */
using System.Collections.Generic;

namespace UnityEngine.CrashLog
{
    public abstract class CoroutineManager : ICoroutineManager
    {
        protected List<ICoroutine> m_Coroutines;
    }
}
