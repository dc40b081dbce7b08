using ProcessorArrays;

namespace Licensing
{
    /// <summary>
    /// Runs the scene's source settings through the global network's filter bank: the
    /// effective settings are the settings as the bank shapes them, computed again whenever the
    /// settings or the bank change, until <see cref="Detach"/>.
    /// </summary>
    internal class NetworkBinding
    {
        private readonly ProcessorSink sink;

        public NetworkBinding(GlobalNetwork network, SignalBuffer settings)
        {
            EffectiveSettings = new SignalBuffer(settings.Values.Count, true, settings.Values[0].Context);
            sink = new ProcessorSink(new ProcessorConnector(network.Network, BRASATRA.ObjectModel.Interfaces.DataObjectType.AsyncStream), settings, EffectiveSettings);
        }

        public SignalBuffer EffectiveSettings { get; }

        /// <summary>Stops following the settings and the bank; the effective settings keep their last values.</summary>
        public void Detach()
        {
            sink.Stop();
        }
    }
}
