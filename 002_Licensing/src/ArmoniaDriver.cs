using System.Collections.Generic;
using System.Linq;
using Signals;
using s4vd;
using Geometry;

namespace Licensing
{
    /// <summary>
    /// Sends a sound source's FIRs to the Armonia service: the DSP type is the one whose unique
    /// name is the driver name, each of its output channels gets the FIR of the input the routing
    /// connects to it (unconnected channels are bypassed).
    /// </summary>
    [System.ComponentModel.Composition.Export]
    internal class ArmoniaDriver
    {
        private readonly ISchemaRepository repository;

        public ArmoniaDriver(ISchemaRepository repository)
        {
            ArgumentGuard.ThrowIfNullNamed(repository, "repository");
            this.repository = repository;
        }

        /// <summary>
        /// The first sample rate the DSP type's channels run at.
        /// </summary>
        public SampleRate GetShape(string driverName)
        {
            return GetSchema(driverName).Channels.First().SampleRates.First();
        }

        /// <summary>
        /// The most taps the DSP type's FIR takes at the sample rate nearest the given one.
        /// </summary>
        public int GetSteps(string driverName, SampleRate sampleRate)
        {
            return GetSchema(driverName).Channels.First().Firs.First().Limits
                .OrderBy(limits => SampleRate.Distance(limits.SampleRate, sampleRate))
                .First().MaximumTaps;
        }

        public void Transmit(IList<ChannelData> firs, ConnectionSnapshot routing, string driverName, string label)
        {
            var channels = new List<ChannelParameters>();
            for (int output = 0; output < routing.OutputCount; output++)
            {
                var connection = routing.GetConnections().FirstOrDefault(entry => entry.OutputIndex == output);
                var fir = connection is null
                    ? new FirSettings(new double[0], true)
                    : new FirSettings(firs[connection.InputIndex].Coefficients, false);
                channels.Add(new ChannelParameters(fir, new DelaySettings(0)));
            }
            var dsp = new s4vd.ChannelInfo(GetSchema(driverName), label, 0, channels);
            repository.SetProcessingConfigurations(new List<ProcessingConfigInfo> { new ProcessingConfigInfo(label, 0, new List<s4vd.ChannelInfo> { dsp }) });
        }

        private DspInfo GetSchema(string driverName)
        {
            return repository.GetDspSchemas().First(schema => schema.UniqueID == driverName);
        }
    }
}
