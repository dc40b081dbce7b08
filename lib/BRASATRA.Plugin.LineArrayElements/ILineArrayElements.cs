using System.Collections.Generic;

namespace BRASATRA.Plugin.LineArrayElements
{
    /// <summary>
    /// Lets a plug-in replace the elements of a line array; the host applies the sequence only
    /// when it matches the array's table.
    /// </summary>
    [PluginModuleId("LineArrayElements", PluginInstanceModuleType.Editor)]
    public interface ILineArrayElements
    {
        void SetElements(IEnumerable<IElementWithAngle> elements);
    }
}
