/*
 * Sends a whole collection of sound source items in one call.
 */
using System.Collections.Generic;

namespace Licensing
{
    internal interface IItemCollectionSink
    {
        void SendFirs(System.Collections.Generic.ICollection<Licensing.ISoundSourceItem> soundSources);
    }
}
