// Stands in for the Powersoft Armonia SDK's WCF data contract (PowersoftSDK.Audio.Common.WCFService, no package): only the members 051_ArmoniaClient calls.
namespace PowersoftSDK.Audio.Common.WCFService.DataContracts.ProcessingConfiguration
{
    public class FIR
    {
        public double[] Taps { get; set; }
        public bool Enabled { get; set; }
    }
}
