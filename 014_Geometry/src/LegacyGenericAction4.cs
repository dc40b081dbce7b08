using System;

namespace Geometry
{
    /// <summary>
    /// The fourth parameter is declared as T4.
    /// </summary>
    [Obsolete("Use System.Action<T1, T2, T3, T4> instead. This will be removed at some point.")]
    public delegate void LegacyGenericAction4<T1, T2, T3, T4>(T1 arg1, T2 arg2, T3 arg3, T4 arg4);
}
