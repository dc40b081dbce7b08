using System.Collections.Generic;
using System.Linq;
using Signals;
using Geometry;

namespace Licensing
{
    /// <summary>
    /// Sends sound sources' FIRs to a DSP driver through its Thrift client: each source's FIRs are
    /// designed with the given settings, and each of its output channels gets the FIR of the input
    /// the routing connects to it (unconnected channels are bypassed), as ArmoniaDriver does. A
    /// driver that cannot be reached is reported as a failed connection.
    /// </summary>
    internal class DriverClient
    {
        private readonly s4vgt.ArmoniaThriftClient client;

        public DriverClient(s4vgt.ArmoniaThriftClient client)
        {
            ArgumentGuard.ThrowIfNullNamed(client, "client");
            this.client = client;
        }

        public void Transmit(IEnumerable<ISoundSourceItem> items, AudioSettings settings)
        {
            using (client)
            {
                try
                {
                    client.Open();
                }
                catch (Thrift.Transport.TTransportException ex)
                {
                    throw new s4vd.ServerConnectionException(ex.Message, ex);
                }
                foreach (ISoundSourceItem item in items)
                {
                    List<ChannelData> firs = SelectionConverter.ToSelectionList(item.Session.Items, settings);
                    ConnectionSnapshot routing = item.Session.Settings.Snapshot();
                    for (int output = 0; output < routing.OutputCount; output++)
                    {
                        var connection = routing.GetConnections().FirstOrDefault(entry => entry.OutputIndex == output);
                        if (connection is null)
                        {
                            client.SetFir(item.Label, output, settings.Shape.Hertz, new double[0], true);
                        }
                        else
                        {
                            ChannelData fir = firs[connection.InputIndex];
                            client.SetFir(item.Label, output, fir.SampleRate.Hertz, fir.Coefficients, false);
                        }
                    }
                }
            }
        }
    }
}
