using System;

namespace Shared
{
    /// <summary>
    /// Raises events through a delegate read once by the caller, so a handler removed meanwhile does
    /// not cause a null call.
    /// </summary>
    public static class EventUtil
    {
        public static void SafeInvoke<T1, T2>(Action<T1, T2> handler, T1 first, T2 second)
        {
            handler?.Invoke(first, second);
        }
    }
}
