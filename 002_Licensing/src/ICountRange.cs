/*
 * Read-only pair of integers: a priority and an offset.
 */
namespace Licensing
{
    public interface ICountRange
    {
        int Priority { get; }
        int Offset { get; }
    }
}
