using System.Collections.Generic;

namespace S4.SignalNetwork.Objects.Interfaces
{
    /// <summary>
    /// The audience areas an optimisation aims at (002 also calls it hfap).
    /// </summary>
    public interface ILevelResult
    {
        IList<IShapeArea> Items { get; }
    }
}
