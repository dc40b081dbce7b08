// Stands in for the Powersoft Armonia SDK's WCF data contract (PowersoftSDK.Audio.Common.WCFService, no package): only the members 051_ArmoniaClient calls.
namespace PowersoftSDK.Audio.Common.WCFService.Common
{
    /// <summary>
    /// One reply line of a service operation; an Error-level line means the operation failed.
    /// </summary>
    public class ReturnMessage
    {
        public ErrorCode Code { get; set; }
        public ErrorLevel Level { get; set; }
        public string Message { get; set; }
    }
}
