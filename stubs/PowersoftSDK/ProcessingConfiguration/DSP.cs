// Stands in for the Powersoft Armonia SDK's WCF data contract (PowersoftSDK.Audio.Common.WCFService, no package): only the members 051_ArmoniaClient calls.
using PowersoftSDK.Audio.Common.WCFService.DataContracts;

namespace PowersoftSDK.Audio.Common.WCFService.DataContracts.ProcessingConfiguration
{
    public class DSP
    {
        public DSPTypeInfo DSPType { get; set; }
        public string Label { get; set; }
        public long UniqueId { get; set; }
        public InputChannel[] Inputs { get; set; }
    }
}
