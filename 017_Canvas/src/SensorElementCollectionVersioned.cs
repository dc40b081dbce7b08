/*
 * A ranked job exposes located, tinted items, a weight, an id and a Finished event, alongside the
 * inherited Updated event.
 */
using System;
using System.Collections.Generic;
using S4.Core;
using Vector = S4.Core.Point3D;

namespace Canvas
{
    public interface IJob : IRanked
    {
        IEnumerable<IItem> Items { get; }
        double Weight { get; }
        event Action Finished;
        ulong Id { get; }
    }
    public interface IItem
    {
        Vector Location { get; }
        System.Drawing.Color Tint { get; }
    }
}
