/*
 * Exposes a line array's flown state and its elements read-only, with one change event for each of
 * them.
 */
using System.Collections.Generic;

namespace BRASATRA.Plugin.LineArrayMechanics
{
    [PluginModuleId("LineArrayMechanics", PluginInstanceModuleType.Data)]
    public interface ILineArrayMechanics
    {
        bool IsFlown { get; }

        IEnumerable<IElement> Elements { get; }
        event System.Action ElementsChanged;
        event System.Action IsFlownChanged;
    }
}
