/*
 * Builds a descriptor from a system, passing the model name, version text, manufacturer and
 * description as value, text, label and units.
 */
using TELVETIX.Base;

using System.ComponentModel.Composition;
using System.Globalization;

namespace SpeakerProfiles
{
    [Export]
    public class ModelDescriptorFactory : IModelDescriptorFactory
    {
        public IModelDescriptor CreateDescriptor(GeneralSystem system)
        {
            // The invariant culture and two decimals turn a version of 2 into "2.00" in any
            // locale.
            string text = string.Format(CultureInfo.InvariantCulture, "{0:F2}", system.Version);
            return new ModelDescriptor(system.ModelName, text, system.Manufacturer, system.Description);
        }
    }
}
