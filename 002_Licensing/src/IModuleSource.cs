/*
 * Lists the module handlers for sound source items of type T.
 */
using System.Collections.Generic;

namespace Licensing
{
    internal interface IModuleSource<T> where T : Licensing.ISoundSourceItem
    {
        System.Collections.Generic.IEnumerable<Licensing.IModuleHandler<T>> ModuleAdapters { get; }
    }
}
