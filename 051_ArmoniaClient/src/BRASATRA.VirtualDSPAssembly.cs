/*
 * Sets the assembly's title, product and version metadata, and exposes the same version string
 * plus a build label and build date parts as compile-time constants in BuildConstants.
 */
using System.Net.NetworkInformation;
using System.ServiceModel;
using PowersoftSDK.Audio.Common.WCFService;
using PowersoftSDK.Audio.Common.WCFService.Common;
using s4vd;
using PowersoftSDK.Audio.Common.WCFService.DataContracts.ProcessingConfiguration;

[assembly: System.Reflection.AssemblyDescriptionAttribute("")]
[assembly: System.Reflection.AssemblyFileVersionAttribute("1.10.0.55")]
[assembly: System.Reflection.AssemblyProductAttribute("BRASATRA.VirtualDSP.Driver.Armonia")]
[assembly: System.Reflection.AssemblyTitleAttribute("BRASATRA.VirtualDSP.Driver.Armonia")]
[assembly: System.Reflection.AssemblyVersionAttribute("1.10.0.55")]

namespace ArmoniaClient {
    // This defines version of the driver

    internal static class BuildConstants
    {
        /// <summary>
        /// Matches the assembly version attributes above, so change all of them together when the
        /// version changes.
        /// </summary>
        internal const string FullVersion = "1.10.0.55";
        internal const string BuildLabel = "";
        /// <summary>
        /// The build date parts are strings, not numbers, so any code using them as numbers has to
        /// parse them.
        /// </summary>
        internal const string BuildYear = "2021";
        internal const string BuildMonth = "5";
        internal const string BuildDay = "11";
    }
}
