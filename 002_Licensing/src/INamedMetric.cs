/*
 * A temp folder path and an available free space value held as a long.
 */
namespace Licensing
{
    public interface INamedMetric
    {
        string TempFolder { get; }
        long AvailableFreeSpace { get; }
    }
}
