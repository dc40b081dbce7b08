// Part of the SourceGrid 4 stand-in (see Grid.cs): SourceGrid's Position, a cell's row and column in the grid (row 0 the header row).
namespace SourceGrid
{
    public struct Position
    {
        public Position(int row, int column)
        {
            Row = row;
            Column = column;
        }

        public int Row { get; }

        public int Column { get; }
    }
}
