/*
 * Combines several audible-state handles into a single IHandle.
 */
using System.Collections.Generic;

namespace Licensing
{
    internal interface IHandleCombiner
    {
        Licensing.IHandle Combine(System.Collections.Generic.IEnumerable<Licensing.IHandle> handles);
    }
}
