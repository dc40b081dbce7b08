using System.ComponentModel;
using S4.Core;

namespace S4.SignalNetwork.Objects.Interfaces
{
    /// <summary>
    /// A receiver offered for selection; PropertyChanged names Label or Location.
    /// </summary>
    public interface ISelectableReceiver : INotifyPropertyChanged
    {
        string Label { get; }

        Point3D Location { get; }

        int ElementCount { get; }
    }
}
