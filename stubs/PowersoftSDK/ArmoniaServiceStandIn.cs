// Stands in for the Armonia amplifier service that the Powersoft SDK's IArmoniaWCFService reaches (a device service,
// no package): a plain service on this machine that answers schema queries from the schemas it holds and keeps the
// configurations it is sent. It speaks BasicHttpBinding, the binding Mono's WCF can serve and call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using PowersoftSDK.Audio.Common.WCFService.Common;
using PowersoftSDK.Audio.Common.WCFService.DataContracts;
using PowersoftSDK.Audio.Common.WCFService.DataContracts.ProcessingConfiguration;
using PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema;

namespace PowersoftSDK.Audio.Common.WCFService
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public class ArmoniaServiceStandIn : IArmoniaWCFService
    {
        private readonly List<DSPSchema> schemas;
        private readonly List<LogicalProcessingGroup> received = new List<LogicalProcessingGroup>();
        private ServiceHost host;

        public ArmoniaServiceStandIn(IEnumerable<DSPSchema> schemas)
        {
            this.schemas = schemas.ToList();
        }

        /// <summary>
        /// The groups that SetProcessingConfiguration accepted, in the order they came.
        /// </summary>
        public IList<LogicalProcessingGroup> Received => received;

        public void Open(Uri address)
        {
            BasicHttpBinding binding = new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue };
            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            host = new ServiceHost(this, address);
            host.AddServiceEndpoint(typeof(IArmoniaWCFService), binding, "");
            host.Open();
        }

        public void Close()
        {
            host.Close();
        }

        public ReturnMessage[] GetSupportedDeviceTypes(out DSPTypeInfo[] types)
        {
            types = schemas.Select(schema => schema.DSPType).ToArray();
            return new ReturnMessage[0];
        }

        public ReturnMessage[] GetDeviceTypeSchema(DSPTypeInfo type, out DSPSchema schema)
        {
            schema = Find(type);
            return schema == null ? Unknown(type) : new ReturnMessage[0];
        }

        /// <summary>
        /// A group naming a device type that is not held is refused whole.
        /// </summary>
        public ReturnMessage[] SetProcessingConfiguration(LogicalProcessingGroup[] groups)
        {
            DSP unknown = groups.SelectMany(group => group.DSPs).FirstOrDefault(dsp => Find(dsp.DSPType) == null);
            if (unknown != null)
            {
                return Unknown(unknown.DSPType);
            }
            received.AddRange(groups);
            return new ReturnMessage[0];
        }

        private DSPSchema Find(DSPTypeInfo type)
        {
            return schemas.FirstOrDefault(schema => schema.DSPType.UniqueTypeName == type?.UniqueTypeName);
        }

        private static ReturnMessage[] Unknown(DSPTypeInfo type)
        {
            return new[] { new ReturnMessage { Code = ErrorCode.UnknownDeviceType, Level = ErrorLevel.Error, Message = "Unknown device type " + type?.UniqueTypeName } };
        }
    }
}
