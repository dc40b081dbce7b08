using System.ComponentModel;

namespace Licensing
{
    /// <summary>
    /// An area's optimizer target as the target list hands it out; PropertyChanged names each
    /// setting that changed.
    /// </summary>
    internal interface IReceiverAreaTargetInfo : INotifyPropertyChanged
    {
        string Name { get; }
    }
}
