/*
 * Wraps one point that the constructor assigns once; IEditor's vertex events carry it as their
 * payload.
 */
using S4.Core;
using Vector = S4.Core.Point3D;

namespace Canvas
{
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
