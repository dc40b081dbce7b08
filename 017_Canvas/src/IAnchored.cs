/*
 * Pairs an Anchor with an IProvider, both exposed read-only.
 */
namespace Canvas
{
    public interface IAnchored
    {
        Anchor Anchor { get; }
        IProvider Provider { get; }
    }
}
