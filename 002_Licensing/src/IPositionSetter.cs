/*
 * Highlights, or clears the highlight of, the cell at a given row and column.
 */
namespace Licensing
{
    public interface IPositionSetter
    {
        void Highlight(int row, int column);
        void ClearHighlight(int row, int column);
    }
}
