/*
 * Holds a list of doubles behind one private lock, so each member call is atomic but a sequence of
 * calls is not. Snapshot returns a copy. Resizing pads with zeros or drops items from the end.
 * Out-of-range indexes read as 0 and ignore writes.
 */
using S4.Core.Data.Objects;
using BRASATRA.ObjectModel.Interfaces;
using System.Collections.Generic;

namespace Licensing;

internal class ThreadSafeDoubleList : Agents.DataObject
{
    private readonly List<double> _delays;
    private readonly object _lock = new();

    public ThreadSafeDoubleList() 
        : base(DataObjectType.DataObject)
    {
        _delays = new();
    }

    public IList<double> Snapshot()
    {
        lock (_lock)
            return new List<double>(_delays);
    }

    public int Count
    {
        get { lock (_lock) return _delays.Count; }
        set
        {
            lock (_lock)
            {
                while (_delays.Count > value) _delays.RemoveAt(_delays.Count - 1);
                while (_delays.Count < value) _delays.Add(0);
            }
        }
    }

    public double this[int i]
    {
        get { lock (_lock) return (i < _delays.Count && i >= 0) ? _delays[i] : 0; }
        set { lock (_lock) if (i < _delays.Count && i >= 0) _delays[i] = value; }
    }
}
