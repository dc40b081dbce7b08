// Stands in for the Powersoft Armonia SDK's WCF data contract (PowersoftSDK.Audio.Common.WCFService, no package): only the members 051_ArmoniaClient calls.
namespace PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema
{
    /// <summary>
    /// Whether a block of a channel is there. 051's mappers name the values two ways: Standard is
    /// Enabled, Optional (there, switched off) is Disabled, NotAvailable (no block to set) is Dynamic.
    /// </summary>
    public enum BlockAvailability
    {
        Standard,
        NotAvailable,
        Optional,
        Enabled = Standard,
        Dynamic = NotAvailable,
        Disabled = Optional
    }
}
