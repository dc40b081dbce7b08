/*
 * Delegate taking three object arguments, marked obsolete in favour of System.Action<T1, T2, T3>.
 */
using System;

namespace Geometry
{
    [Obsolete("Use System.Action<T1, T2, T3> instead. This will be removed at some point.")]
    public delegate void LegacyAction3(object arg1, object arg2, object arg3);
}
