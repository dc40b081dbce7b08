// Stands in for a DSP driver, the program that commands a device and serves the Thrift calls of ArmoniaThriftClient
// (outside code, not in the tree): a plain server on this machine's loopback that accepts SetFir calls, answers each
// and keeps what it received (Received). Any other call is answered with Thrift's UnknownMethod error.
using System;
using System.Collections.Generic;
using System.Net;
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
    public class DspDriverStandIn : IDisposable
    {
        private readonly List<FirCommand> received = new List<FirCommand>();
        private TcpListener listener;

        /// <summary>
        /// The SetFir calls received, in the order they came.
        /// </summary>
        public IList<FirCommand> Received
        {
            get
            {
                lock (received)
                {
                    return received.ToArray();
                }
            }
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        /// <summary>
        /// Listens on the loopback at the given port (0: a free one, read back from Port).
        /// </summary>
        public void Start(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Task.Run(AcceptAsync);
        }

        public void Dispose()
        {
            listener?.Stop();
        }

        private async Task AcceptAsync()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (SocketException)
                {
                    return;
                }
                var task = ServeAsync(client);
            }
        }

        private async Task ServeAsync(TcpClient client)
        {
            var transport = new TBufferedTransport(new TSocketTransport(client, new TConfiguration()));
            var protocol = new TBinaryProtocol(transport);
            var token = CancellationToken.None;
            try
            {
                while (true)
                {
                    TMessage call = await protocol.ReadMessageBeginAsync(token);
                    if (call.Name == ArmoniaThriftClient.SetFirName)
                    {
                        FirCommand command = await ReadSetFirAsync(protocol, token);
                        await protocol.ReadMessageEndAsync(token);
                        lock (received)
                        {
                            received.Add(command);
                        }
                        await protocol.WriteMessageBeginAsync(new TMessage(call.Name, TMessageType.Reply, call.SeqID), token);
                        await protocol.WriteStructBeginAsync(new TStruct("SetFir_result"), token);
                        await protocol.WriteFieldStopAsync(token);
                        await protocol.WriteStructEndAsync(token);
                    }
                    else
                    {
                        await TProtocolUtil.SkipAsync(protocol, TType.Struct, token);
                        await protocol.ReadMessageEndAsync(token);
                        await protocol.WriteMessageBeginAsync(new TMessage(call.Name, TMessageType.Exception, call.SeqID), token);
                        await new TApplicationException(TApplicationException.ExceptionType.UnknownMethod, "Unknown call " + call.Name).WriteAsync(protocol, token);
                    }
                    await protocol.WriteMessageEndAsync(token);
                    await transport.FlushAsync(token);
                }
            }
            catch (TTransportException)
            {
                // The client closed the connection.
            }
            finally
            {
                transport.Close();
            }
        }

        private static async Task<FirCommand> ReadSetFirAsync(TProtocol protocol, CancellationToken token)
        {
            var command = new FirCommand { Taps = new List<double>() };
            await protocol.ReadStructBeginAsync(token);
            for (TField field = await protocol.ReadFieldBeginAsync(token); field.Type != TType.Stop; field = await protocol.ReadFieldBeginAsync(token))
            {
                switch (field.ID)
                {
                    case 1:
                        command.Source = await protocol.ReadStringAsync(token);
                        break;
                    case 2:
                        command.Channel = await protocol.ReadI32Async(token);
                        break;
                    case 3:
                        command.SampleRate = await protocol.ReadDoubleAsync(token);
                        break;
                    case 4:
                        TList list = await protocol.ReadListBeginAsync(token);
                        for (int index = 0; index < list.Count; index++)
                        {
                            command.Taps.Add(await protocol.ReadDoubleAsync(token));
                        }
                        await protocol.ReadListEndAsync(token);
                        break;
                    case 5:
                        command.Bypass = await protocol.ReadBoolAsync(token);
                        break;
                    default:
                        await TProtocolUtil.SkipAsync(protocol, field.Type, token);
                        break;
                }
                await protocol.ReadFieldEndAsync(token);
            }
            await protocol.ReadStructEndAsync(token);
            return command;
        }
    }
}
