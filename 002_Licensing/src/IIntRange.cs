/*
 * Four read-only integer layers: base, source, label and highlight.
 */
namespace Licensing
{
    public interface IIntRange
    {
        int BaseLayer { get; }
        int SourceLayer { get; }
        int LabelLayer { get; }
        int HighlightLayer { get; }
    }
}
