// Stands in for the Powersoft Armonia SDK's WCF data contract (PowersoftSDK.Audio.Common.WCFService, no package): only the members 051_ArmoniaClient calls.
namespace PowersoftSDK.Audio.Common.WCFService.DataContracts.ProcessingConfiguration
{
    /// <summary>
    /// The device an input or output is connected to.
    /// </summary>
    public class DeviceInfo
    {
        public string Description { get; set; }
        public string Label { get; set; }
        public DeviceInfo SubDevice { get; set; }
        public DeviceType Type { get; set; }
        public long Id { get; set; }
    }
}
