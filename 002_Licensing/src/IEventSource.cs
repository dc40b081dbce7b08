/*
 * Supplies the current interval segments and raises SegmentsChanged, which takes no arguments.
 */
using System;
using System.Collections.Generic;

namespace Licensing
{
    internal interface IEventSource
    {
        event System.Action SegmentsChanged;
        System.Collections.Generic.IEnumerable<s4ge.Interval> GetSegments();
    }
}
