// Stands in for s4vgt.ThriftProtocol, the DSP driver client library's choice of Thrift wire protocol (outside code,
// not in the tree): only the binary protocol, the one the program asks for.
namespace s4vgt
{
    public enum ThriftProtocol
    {
        Binary
    }
}
