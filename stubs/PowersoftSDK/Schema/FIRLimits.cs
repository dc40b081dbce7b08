// Stands in for the Powersoft Armonia SDK's WCF data contract (PowersoftSDK.Audio.Common.WCFService, no package): only the members 051_ArmoniaClient calls.
namespace PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema
{
    /// <summary>
    /// The tap counts a FIR block takes at one sample rate (Hz).
    /// </summary>
    public class FIRLimits
    {
        public int SampleRate { get; set; }
        public int MinTaps { get; set; }
        public int MaxTaps { get; set; }
    }
}
