// Stands in for the Powersoft Armonia SDK's WCF data contract (PowersoftSDK.Audio.Common.WCFService, no package): only the members 051_ArmoniaClient calls.
namespace PowersoftSDK.Audio.Common.WCFService.DataContracts.ProcessingConfiguration
{
    /// <summary>
    /// A named group of DSP instances sent to the service in one configuration.
    /// </summary>
    public class LogicalProcessingGroup
    {
        public long UniqueId { get; set; }
        public string Label { get; set; }
        public DSP[] DSPs { get; set; }
    }
}
