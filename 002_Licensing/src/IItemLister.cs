/*
 * Lists the sound source type names for a license.
 */
using System.Collections.Generic;

namespace Licensing
{
    internal interface IItemLister
    {
        System.Collections.Generic.IEnumerable<string> GetSoundSourceTypes(eaba.License license);
    }
}
