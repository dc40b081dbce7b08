/*
 * Fixed size limits held as int constants, so they can be used in switch cases and attributes.
 * Some share a value: ParameterSize and ParameterBlockSize are both 56, and StatusSize and
 * StatusBlockSize are both 48.
 */
namespace Licensing
{
    internal static class ProtocolLimits
    {
        internal const int MaxPacketSize = 4096;
        internal const int HeaderSize = 8;
        internal const int ChannelInfoSize = 40;
        internal const int DeviceInfoSize = 264;
        internal const int StatusSize = 48;
        internal const int ParameterSize = 56;
        internal const int MaxPayloadSize = 2048;
        internal const int ParameterBlockSize = 56;
        internal const int MaxNameBufferSize = 1024;
        internal const int StatusBlockSize = 48;
        internal const int ConfigurationSize = 152;
    }
}
