/*
 * Delegate taking four object arguments, marked obsolete in favour of System.Action<T1, T2, T3,
 * T4>.
 */
using System;

namespace Geometry
{
    [Obsolete("Use System.Action<T1, T2, T3, T4> instead. This will be removed at some point.")]
    public delegate void LegacyAction4(object arg1, object arg2, object arg3, object arg4);
}
