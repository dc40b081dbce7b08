/*
 * Delegate taking two object arguments, marked obsolete in favour of System.Action<T1, T2>.
 */
using System;

namespace Geometry
{
    [Obsolete("Use System.Action<T1, T2> instead. This will be removed at some point.")]
    public delegate void LegacyAction2(object arg1, object arg2);
}
