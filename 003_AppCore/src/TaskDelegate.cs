/*
 * Delegate types that supply or accept CompressedBytes, or take a bool.
 */
namespace Persistence2
{
    using TELVETIX.SB.Base;
    public delegate CompressedBytes BytesProvider();
    public delegate void BytesHandler(CompressedBytes data);
    public delegate void BoolCallback(bool value);
}
