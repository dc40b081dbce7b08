// Stands in for the Powersoft Armonia SDK's WCF data contract (PowersoftSDK.Audio.Common.WCFService, no package): only the members 051_ArmoniaClient calls.
using PowersoftSDK.Audio.Common.WCFService.DataContracts;

namespace PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema
{
    /// <summary>
    /// What one device type offers: its inputs and outputs and the blocks of their channels.
    /// </summary>
    public class DSPSchema
    {
        public InputSchema[] Inputs { get; set; }
        public OutputSchema[] Outputs { get; set; }
        public ChannelSchema InputChannels { get; set; }
        public ChannelSchema OutputChannels { get; set; }
        public string Label { get; set; }
        public int MaxOutputsPerInput { get; set; }
        public int MinOutputsPerInput { get; set; }
        public DSPTypeInfo DSPType { get; set; }
    }
}
