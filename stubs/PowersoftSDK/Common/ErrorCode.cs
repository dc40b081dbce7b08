// Stands in for the Powersoft Armonia SDK's WCF data contract (PowersoftSDK.Audio.Common.WCFService, no package): the codes the stand-in service answers with.
namespace PowersoftSDK.Audio.Common.WCFService.Common
{
    public enum ErrorCode
    {
        None,
        UnknownDeviceType
    }
}
