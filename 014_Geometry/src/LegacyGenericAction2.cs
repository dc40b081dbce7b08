/*
 * Generic delegate with two typed arguments, marked obsolete in favour of System.Action<T1, T2>.
 */
using System;

namespace Geometry
{
    [Obsolete("Use System.Action<T1, T2> instead. This will be removed at some point.")]
    public delegate void LegacyGenericAction2<T1, T2>(T1 arg1, T2 arg2);
}
