/*
 * Delegate taking one object argument, marked obsolete in favour of System.Action<T>.
 */
using System;

namespace Geometry
{
    [Obsolete("Use System.Action<T> instead. This will be removed at some point.")]
    public delegate void LegacyAction1(object obj);
}
