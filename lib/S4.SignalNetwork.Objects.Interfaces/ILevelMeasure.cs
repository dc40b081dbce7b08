using System.Collections.Generic;

namespace S4.SignalNetwork.Objects.Interfaces
{
    /// <summary>
    /// The channels of a sound source that an optimisation adjusts (002 also calls it hfam).
    /// </summary>
    public interface ILevelMeasure
    {
        IList<SourceChannel> Channels { get; }
    }
}
