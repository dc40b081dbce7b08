// Stands in for the Powersoft Armonia SDK's WCF data contract (PowersoftSDK.Audio.Common.WCFService, no package): only the members 051_ArmoniaClient calls.
namespace PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema
{
    public class DelaySchema
    {
        public BlockAvailability BlockAvailable { get; set; }
        public double MaxDelayInSeconds { get; set; }
        public double SteppingInSeconds { get; set; }
    }
}
