// Part of the SourceGrid 4 stand-in (see Grid.cs): SourceGrid's CellContext, the cell a view or controller is called for.
namespace SourceGrid
{
    public struct CellContext
    {
        public CellContext(Grid grid, Position position, Cells.Cell cell)
        {
            Grid = grid;
            Position = position;
            Cell = cell;
        }

        public Grid Grid { get; }

        public Position Position { get; }

        public Cells.Cell Cell { get; }

        public object Value => Cell?.Value;
    }
}
