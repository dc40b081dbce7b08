/*
 * Mutable holder for three public double values: X, Y, Z.
 */
namespace Geometry
{
    public class Coordinates
    {
        public double X;

        public double Y;

        public double Z;
    }
}
