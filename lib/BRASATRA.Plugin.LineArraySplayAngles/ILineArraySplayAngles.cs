using System.Collections.Generic;
using BRASATRA.Plugin.LineArrayMechanics;

namespace BRASATRA.Plugin.LineArraySplayAngles
{
    /// <summary>
    /// Lets a plug-in read the splay angles an element allows and set one of them.
    /// </summary>
    [PluginModuleId("LineArraySplayAngles", PluginInstanceModuleType.Editor)]
    public interface ILineArraySplayAngles
    {
        void SetAngleToNextElement(IElement element, Angle angle);
        IEnumerable<Angle> GetAvailableAnglesToNextElement(IElement element);
    }
}
