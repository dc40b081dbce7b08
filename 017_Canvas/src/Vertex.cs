using s4co;

namespace Canvas
{
    /// <summary>
    /// Wraps a single Vector. The point is set once at construction.
    /// </summary>
    public class Vertex
    {
        private Vector point;
        public Vertex(Vector point)
        {
            this.Point = point;
        }
        public Vector Point { get { return this.point; } private set { this.point = value; } }
    }
}
