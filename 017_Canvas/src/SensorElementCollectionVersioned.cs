using System;
using System.Collections.Generic;
using s4co;

namespace Canvas
{
    /// <summary>
    /// A weighted set of coloured items. Finished is raised on completion.
    /// </summary>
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
