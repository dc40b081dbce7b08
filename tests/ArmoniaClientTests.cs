using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using ArmoniaClient;
using Microsoft.Win32;
using PowersoftSDK.Audio.Common.WCFService;
using s4vd;
using Xunit;

namespace Tests
{
    public class ArmoniaClientTests
    {
        private const string Key = @"HKEY_CURRENT_USER\SOFTWARE\BELREREX\DSP Communication Service";

        private static string PointClientAtFreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string address = $"http://127.0.0.1:{port}/Armonia/";
            Registry.SetValue(Key, "Armonia Service Address", address);
            return address;
        }

        private static void ForgetAddress()
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\BELREREX\DSP Communication Service", true))
            {
                key.DeleteValue("Armonia Service Address");
            }
        }

        private static ProcessingConfigInfo Configure(DspInfo dsp, int channels, double delay)
        {
            var settings = Enumerable.Range(0, channels)
                .Select(i => new ChannelParameters(new FirSettings(Enumerable.Repeat(0.5 / (i + 1), 384).ToArray(), i == 0), new DelaySettings(delay * i)))
                .ToList();
            return new ProcessingConfigInfo("Hall", 7, new List<ChannelInfo> { new ChannelInfo(dsp, "Left", 42, settings) });
        }

        [Fact]
        public void ReadsTheDeviceSchemaAndSendsAProcessingConfiguration()
        {
            var service = new ArmoniaServiceStandIn(new[] { DspSchemaFactory.CreateKh6Schema("KH6", 3) });
            service.Open(new Uri(PointClientAtFreePort()));
            try
            {
                var repository = new SchemaRepository(new ArmoniaClientFactory());
                DspInfo dsp = repository.GetDspSchemas().Single();
                Assert.Equal("KH6", dsp.UniqueID);
                Assert.Equal(new[] { "out0", "out1", "out2" }, dsp.OutputNames);
                Assert.Equal(384, dsp.Channels.Single().Firs.Single().Limits.Single().MinimumTaps);

                repository.SetProcessingConfigurations(new[] { Configure(dsp, 3, 1.5) });

                var group = service.Received.Single();
                Assert.Equal(new object[] { "Hall", 7L }, new object[] { group.Label, group.UniqueId });
                var sent = group.DSPs.Single();
                Assert.Equal(new object[] { "Left", 42L }, new object[] { sent.Label, sent.UniqueId });
                var outputs = sent.Inputs.Single().OutputChannels.Select(output => output.Channel).ToArray();
                Assert.Equal(new double?[] { 0, 1.5, 3 }, outputs.Select(channel => channel.Delay));
                Assert.Equal(new[] { false, true, true }, outputs.Select(channel => channel.FIR.Enabled));
                Assert.Equal(0.5 / 3, outputs[2].FIR.Taps[383]);
                Assert.Null(sent.Inputs.Single().InputCh.FIR);

                // A configuration whose channels do not match the device's outputs is refused before anything is sent.
                Assert.Equal("Missmatch in channel count: 2 != 3", Assert.Throws<Exception>(() => repository.SetProcessingConfigurations(new[] { Configure(dsp, 2, 1) })).Message);
                Assert.Single(service.Received);
            }
            finally
            {
                service.Close();
                ForgetAddress();
            }
        }

        [Fact]
        public void AServiceThatIsNotRunningGivesTheErrorTheTransmitterReports()
        {
            PointClientAtFreePort();
            try
            {
                Assert.Throws<EndpointNotFoundException>(() => new SchemaRepository(new ArmoniaClientFactory()).GetDspSchemas().ToList());
                // A host that cannot be made gives its own error.
                Registry.SetValue(Key, "Armonia Service Address", "no address");
                Assert.Throws<UriFormatException>(() => new SchemaRepository(new ArmoniaClientFactory()).GetDspSchemas().ToList());
            }
            finally
            {
                ForgetAddress();
            }
        }
    }
}
