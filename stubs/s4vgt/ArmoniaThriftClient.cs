// Stands in for s4vgt.ArmoniaThriftClient, the Thrift client of a DSP driver (the driver client library, outside
// code, not in the tree). It speaks Apache Thrift's binary protocol over TCP to the driver at the settings' host and
// port, with the one call the program makes, in Thrift IDL:
//   service DspDriver { void SetFir(1: string source, 2: i32 channel, 3: double sampleRate, 4: list<double> taps, 5: bool bypass) }
// A driver that cannot be reached raises Thrift's TTransportException (NotOpen).
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Thrift;
using Thrift.Protocol;
using Thrift.Protocol.Entities;
using Thrift.Protocol.Utilities;
using Thrift.Transport;
using Thrift.Transport.Client;

namespace s4vgt
{
    public class ArmoniaThriftClient : IDisposable
    {
        internal const string SetFirName = "SetFir";
        private readonly ArmoniaClientSettings settings;
        private TTransport transport;
        private TProtocol protocol;
        private int sequenceId;

        public ArmoniaThriftClient(ArmoniaClientSettings settings)
        {
            this.settings = settings;
        }

        /// <summary>
        /// Connects to the driver; the calls below open the connection themselves when it is not open.
        /// </summary>
        public void Open()
        {
            if (transport != null && transport.IsOpen)
            {
                return;
            }
            try
            {
                // The socket transport connects as it is made.
                transport = new TBufferedTransport(new TSocketTransport(settings.Host, settings.Port, new TConfiguration()));
                protocol = new TBinaryProtocol(transport);
            }
            catch (SocketException ex)
            {
                throw new TTransportException(TTransportException.ExceptionType.NotOpen, ex.Message);
            }
        }

        /// <summary>
        /// Sets one output channel's FIR on the driver; a bypassed channel passes its signal unfiltered.
        /// </summary>
        public void SetFir(string source, int channel, double sampleRate, IList<double> taps, bool bypass)
        {
            Open();
            Run(async () =>
            {
                var token = CancellationToken.None;
                await protocol.WriteMessageBeginAsync(new TMessage(SetFirName, TMessageType.Call, ++sequenceId), token);
                await protocol.WriteStructBeginAsync(new TStruct("SetFir_args"), token);
                await protocol.WriteFieldBeginAsync(new TField("source", TType.String, 1), token);
                await protocol.WriteStringAsync(source, token);
                await protocol.WriteFieldEndAsync(token);
                await protocol.WriteFieldBeginAsync(new TField("channel", TType.I32, 2), token);
                await protocol.WriteI32Async(channel, token);
                await protocol.WriteFieldEndAsync(token);
                await protocol.WriteFieldBeginAsync(new TField("sampleRate", TType.Double, 3), token);
                await protocol.WriteDoubleAsync(sampleRate, token);
                await protocol.WriteFieldEndAsync(token);
                await protocol.WriteFieldBeginAsync(new TField("taps", TType.List, 4), token);
                await protocol.WriteListBeginAsync(new TList(TType.Double, taps.Count), token);
                foreach (double tap in taps)
                {
                    await protocol.WriteDoubleAsync(tap, token);
                }
                await protocol.WriteListEndAsync(token);
                await protocol.WriteFieldEndAsync(token);
                await protocol.WriteFieldBeginAsync(new TField("bypass", TType.Bool, 5), token);
                await protocol.WriteBoolAsync(bypass, token);
                await protocol.WriteFieldEndAsync(token);
                await protocol.WriteFieldStopAsync(token);
                await protocol.WriteStructEndAsync(token);
                await protocol.WriteMessageEndAsync(token);
                await protocol.Transport.FlushAsync(token);
                await ReadReplyAsync(token);
            });
        }

        public void Dispose()
        {
            transport?.Close();
            transport = null;
        }

        /// <summary>
        /// A void call's reply is an empty result struct, or an application exception the driver raised.
        /// </summary>
        private async Task ReadReplyAsync(CancellationToken token)
        {
            TMessage reply = await protocol.ReadMessageBeginAsync(token);
            if (reply.Type == TMessageType.Exception)
            {
                TApplicationException error = await TApplicationException.ReadAsync(protocol, token);
                await protocol.ReadMessageEndAsync(token);
                throw error;
            }
            await protocol.ReadStructBeginAsync(token);
            for (TField field = await protocol.ReadFieldBeginAsync(token); field.Type != TType.Stop; field = await protocol.ReadFieldBeginAsync(token))
            {
                await TProtocolUtil.SkipAsync(protocol, field.Type, token);
                await protocol.ReadFieldEndAsync(token);
            }
            await protocol.ReadStructEndAsync(token);
            await protocol.ReadMessageEndAsync(token);
        }

        /// <summary>
        /// Runs Thrift's asynchronous calls off the caller's synchronization context, so a window's thread
        /// can wait for them.
        /// </summary>
        private static void Run(Func<Task> call)
        {
            Task.Run(call).GetAwaiter().GetResult();
        }
    }
}
