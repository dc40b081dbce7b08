using System.Collections.Generic;

namespace Licensing
{
    /// <summary>
    /// The optimizer targets of all areas, as a snapshot.
    /// </summary>
    internal interface ITargetInfoList
    {
        IList<IReceiverAreaTargetInfo> TargetInfos { get; }
    }
}
