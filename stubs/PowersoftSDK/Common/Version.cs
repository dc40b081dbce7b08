// Stands in for the Powersoft Armonia SDK's WCF data contract (PowersoftSDK.Audio.Common.WCFService, no package): only the members 051_ArmoniaClient calls.
namespace PowersoftSDK.Audio.Common.WCFService.Common
{
    public class Version
    {
        public int Major { get; set; }
        public int Minor { get; set; }
        public int Revision { get; set; }
        public int Build { get; set; }
    }
}
