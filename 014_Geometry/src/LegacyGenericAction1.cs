/*
 * Generic delegate with one typed argument, marked obsolete in favour of System.Action<T>.
 */
using System;

namespace Geometry
{
    [Obsolete("Use System.Action<T> instead. This will be removed at some point.")]
    public delegate void LegacyGenericAction1<T>(T obj);
}
