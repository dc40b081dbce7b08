/*
 * Base contract for items with an integer rank and an Updated event.
 */
using System;
using S4.Core;

namespace Canvas
{
    public interface IRanked
    {
        int Rank { get; }
        event Action Updated;
    }
}
