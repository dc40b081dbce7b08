/*
 * Internal contract that exposes a sequence of doubles and an event for when they change.
 */
using System;
using System.Collections.Generic;

namespace Geometry
{
    internal interface IValueSource
    {
        event Action ValuesChanged;
        IEnumerable<double> Values { get; }
    }
}
