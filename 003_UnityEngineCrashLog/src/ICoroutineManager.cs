namespace UnityEngine.CrashLog
{
    /// <summary>
    /// Marker for the managers that run crash-log coroutines; CoroutineManager implements it.
    /// </summary>
    public interface ICoroutineManager
    {
    }
}
