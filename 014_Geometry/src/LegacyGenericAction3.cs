/*
 * Generic delegate with three typed arguments, marked obsolete in favour of System.Action<T1, T2,
 * T3>.
 */
using System;

namespace Geometry
{
    [Obsolete("Use System.Action<T1, T2, T3> instead. This will be removed at some point.")]
    public delegate void LegacyGenericAction3<T1, T2, T3>(T1 arg1, T2 arg2, T3 arg3);
}
