/*
 * Exposes an editor module's current pinpoint selection and a notification when it changes.
 */
using System.Collections.Generic;

namespace BRASATRA.Plugin.LineArraySuspension
{
    [PluginModuleId("LineArraySuspension", PluginInstanceModuleType.Editor)]
    public interface ILineArraySuspension
    {
        IEnumerable<Pinpoint> SelectedPinpoints { get; }
        /// <summary>
        /// Passes no arguments, so handlers must read SelectedPinpoints again to get the new
        /// selection.
        /// </summary>
        event System.Action SelectedPinpointsChanged;
    }
}
