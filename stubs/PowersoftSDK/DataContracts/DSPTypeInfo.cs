// Stands in for the Powersoft Armonia SDK's WCF data contract (PowersoftSDK.Audio.Common.WCFService, no package): only the members 051_ArmoniaClient calls.
using PowersoftSDK.Audio.Common.WCFService.Common;

namespace PowersoftSDK.Audio.Common.WCFService.DataContracts
{
    /// <summary>
    /// A device type the service knows, by its unique name.
    /// </summary>
    public class DSPTypeInfo
    {
        public string UniqueTypeName { get; set; }
        public Version VersionNo { get; set; }
    }
}
