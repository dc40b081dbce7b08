// Stands in for the Powersoft Armonia SDK's WCF service contract (PowersoftSDK.Audio.Common.WCFService, no package): the operations 051_ArmoniaClient calls.
using System.ServiceModel;
using PowersoftSDK.Audio.Common.WCFService.Common;
using PowersoftSDK.Audio.Common.WCFService.DataContracts;
using PowersoftSDK.Audio.Common.WCFService.DataContracts.ProcessingConfiguration;
using PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema;

namespace PowersoftSDK.Audio.Common.WCFService
{
    /// <summary>
    /// The amplifier service: every operation answers with its reply lines.
    /// </summary>
    [ServiceContract]
    public interface IArmoniaWCFService
    {
        [OperationContract]
        ReturnMessage[] GetSupportedDeviceTypes(out DSPTypeInfo[] types);

        [OperationContract]
        ReturnMessage[] GetDeviceTypeSchema(DSPTypeInfo type, out DSPSchema schema);

        [OperationContract]
        ReturnMessage[] SetProcessingConfiguration(LogicalProcessingGroup[] groups);
    }
}
