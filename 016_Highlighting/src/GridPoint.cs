/*
 * Holds an integer x/y grid coordinate pair. It is fixed at construction and exposed read-only.
 */
namespace Highlighting
{
    using s4dgi;

    public class GridPoint : IGridPoint
    {
        private readonly int x;
        private readonly int y;

        public GridPoint(int x, int y)
        {
            this.x = x;
            this.y = y;           
        }
        
        public int X { get { return this.x; } }
        public int Y { get { return this.y; } }
    }
}
