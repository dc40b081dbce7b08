// Stands in for the Powersoft Armonia SDK's WCF data contract (PowersoftSDK.Audio.Common.WCFService, no package): only the members 051_ArmoniaClient calls.
namespace PowersoftSDK.Audio.Common.WCFService.DataContracts.ProcessingConfiguration
{
    /// <summary>
    /// The settings of one channel; a null block is one the device sets itself.
    /// </summary>
    public class Channel
    {
        public int SampleRateInHz { get; set; }
        public double? Delay { get; set; }
        public FIR FIR { get; set; }
        public double? Gain { get; set; }
        public bool? PolarityInverter { get; set; }
    }
}
