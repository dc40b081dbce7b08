using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using Microsoft.Win32;
using PowersoftSDK.Audio.Common.WCFService;

namespace ArmoniaClient {
    #region Factory

    /// <summary>
    /// Creates one shared channel factory on first use and hands out a new service channel per
    /// host, so each call gets its own connection.
    /// </summary>
    public class ArmoniaClientFactory : IHostProvider {
        private const string AddressKey = "HKEY_CURRENT_USER\\SOFTWARE\\BELREREX\\DSP Communication Service";
        private ChannelFactory<IArmoniaWCFService> _channelFactory;

        private void createChannelFactory() {
            // The service is reached over HTTP at the address that the setting gives, else on this machine
            // at its own fixed port and path.
            var address = new EndpointAddress(new Uri(Convert.ToString(Registry.GetValue(AddressKey, "Armonia Service Address", null) ?? "http://localhost:8732/Armonia/WCFService/ArmoniaWCFService/")));
            // Plain SOAP over HTTP: Mono's WCF has no session channel for WSHttpBinding.
            var binding = new BasicHttpBinding();

            //Set max values for the bindings
            binding.MaxBufferPoolSize = Int32.MaxValue;
            binding.MaxReceivedMessageSize = Int32.MaxValue;
            binding.ReaderQuotas.MaxArrayLength = Int32.MaxValue;
            binding.ReaderQuotas.MaxBytesPerRead = Int32.MaxValue;
            binding.ReaderQuotas.MaxDepth = Int32.MaxValue;
            binding.ReaderQuotas.MaxNameTableCharCount = Int32.MaxValue;
            binding.ReaderQuotas.MaxStringContentLength = Int32.MaxValue;
            _channelFactory = new ChannelFactory<IArmoniaWCFService>(binding, address);
            // The serializer behavior may be absent, so the item limit for the object graph is
            // raised only when it is found.
            foreach (var operation in _channelFactory.Endpoint.Contract.Operations) {
                var behavior = operation.Behaviors.Find<DataContractSerializerOperationBehavior>();
                if (behavior != null) {
                    behavior.MaxItemsInObjectGraph = Int32.MaxValue;
                }
            }
        }

        /// <summary>
        /// The factory is built lazily and then reused; only the channel is new each time.
        /// </summary>
        public IServiceHost CreateHost() {
            if (_channelFactory == null) {
                createChannelFactory();
            }

            return new ServiceChannel(_channelFactory.CreateChannel());
        }
    }

    #endregion

    #region Implementation

    public class ApproxComparer {

        /// <summary>
        /// Returns 0 when the two values differ by a relative amount under 1e-7, otherwise the
        /// ordinary comparison. Example: 1.00000005 against 1.0 gives 0; 1.001 against 1.0 gives 1.
        /// A target of zero makes the ratio infinite or NaN, so the check fails and CompareTo
        /// decides.
        /// </summary>
        public static int CompareApprox(double variableValue, double targetValue) {
            return Math.Abs(1 - variableValue/targetValue) < 1e-7
                       ? 0
                       : variableValue.CompareTo(targetValue);
        }
    }

    public class ServiceChannel : IServiceHost {
        private readonly IArmoniaWCFService _client;

        public ServiceChannel(IArmoniaWCFService client) {
            _client = client;
        }

        /// <summary>
        /// Despite its name, this ends the channel: it aborts a faulted channel and closes any
        /// other. A null client is ignored.
        /// </summary>
        public void Open() {
            if (_client == null) {
                return;
            }

            //Necessary heuristics to ensure channel closure
            //	the WCF client is a managed wrapper of an actual
            //	WCF client. To ensure robustness, if the call next
            //	fails an exception is thrown and the
            //	channel is aborted, so that the user can retry
            var channel = (ICommunicationObject) _client;

            // Close on a faulted channel would throw, so Abort is the only way to release it.
            if (channel.State == CommunicationState.Faulted) {
                channel.Abort();
            }
            else {
                channel.Close();
            }
        }

        public IArmoniaWCFService WcfService {
            get { return _client; }
        }
    }

    #endregion
}
