/*
 * Raw system bytes, a file name and a hash string.
 */
namespace Licensing
{
    internal interface IRecordData
    {
        byte[] SystemBytes { get; }
        string FileName { get; }
        string Hash { get; }
    }
}
