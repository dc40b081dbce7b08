// Stands in for the Powersoft Armonia SDK's WCF data contract (PowersoftSDK.Audio.Common.WCFService, no package): only the members 051_ArmoniaClient calls.
namespace PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema
{
    public class ChannelSchema
    {
        public int[] SampleRates { get; set; }
        public DelaySchema Delay { get; set; }
        public FIRSchema FIR { get; set; }
        public GainSchema Gain { get; set; }
        public IIRCascadeSchema IIR { get; set; }
        public PolarityInverterSchema PolarityInverter { get; set; }
    }
}
