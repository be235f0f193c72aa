namespace UnityEngine.CrashLog
{
    /// <summary>
    /// One routine held by a coroutine manager.
    /// </summary>
    public interface ICoroutine
    {
    }
}
