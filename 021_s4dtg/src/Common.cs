/*
 * Defines two small value types, each holding four values that are fixed when it is built and read
 * back through getter-only properties.
 */
namespace s4dtg
{
    /// <summary>
    /// Holds four doubles. A default instance has every component at zero, because struct fields
    /// start at zero.
    /// </summary>
    public struct RayVector
    {
        public RayVector(double w, double x, double y, double z)
        {
            this.w = w;
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public double W { get { return w; } }
        public double X { get { return x; } }
        public double Y { get { return y; } }
        public double Z { get { return z; } }

        private readonly double w;
        private readonly double x;
        private readonly double y;
        private readonly double z;
    }

    /// <summary>
    /// Holds four ints in order. The fields are readonly, so changing any slot means building a new
    /// tuple; ICanvas.Index is replaced whole in the same way.
    /// </summary>
    public struct IndexTuple
    {
        public IndexTuple(int first, int second, int third, int fourth)
        {
            this.first = first;
            this.second = second;
            this.third = third;
            this.fourth = fourth;
        }

        public int First { get { return first; } }
        public int Second { get { return second; } }
        public int Third { get { return third; } }
        public int Fourth { get { return fourth; } }


        private readonly int first;
        private readonly int second;
        private readonly int third;
        private readonly int fourth;
    }

}
