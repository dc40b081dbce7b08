// Stands in for s4vgt.ArmoniaClientSettings, the DSP driver client library's connection settings (outside code, not
// in the tree): where the driver listens and the Thrift protocol it speaks.
namespace s4vgt
{
    public class ArmoniaClientSettings
    {
        public string Host { get; set; }

        public int Port { get; set; }

        public ThriftProtocol Protocol { get; set; }
    }
}
