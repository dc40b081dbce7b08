/*
 * Maps each LoopMode to its own sequence of scope strings, and keeps DefaultScopes as a separate
 * sequence.
 */
using System.Collections.Generic;

namespace Licensing
{
    public interface IAudienceMap
    {
        System.Collections.Generic.IDictionary<Licensing.LoopMode, System.Collections.Generic.IEnumerable<string>> ChannelScopes { get; }
        System.Collections.Generic.IEnumerable<string> DefaultScopes { get; }
    }
}
