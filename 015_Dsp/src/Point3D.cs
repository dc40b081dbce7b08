/*
 * Holds a three-component vector of doubles in a fixed-size array and provides copying, component
 * access, arithmetic, length and in-place rotation over it. The arithmetic operators build new
 * points and leave their operands untouched. Set, the indexer setter, Rotate and Read change the
 * point itself. Read and Write move the same three doubles in x, y, z order, so a written point
 * reads back unchanged.
 */
using System;

namespace s3
{
    public class Point3D : IReadable, IWritable
    {
        /// <summary>
        /// Always exactly three entries, indexed 0 to 2; every member relies on this length.
        /// </summary>
        private double[] components = new double[3];

        public Point3D()
        {
        }

        /// <summary>
        /// Copies only the first three values, so later changes to values do not affect the point;
        /// an array shorter than three throws IndexOutOfRangeException.
        /// </summary>
        public Point3D(double[] values)
        {
            this.components[0] = values[0];
            this.components[1] = values[1];
            this.components[2] = values[2];
        }

        public Point3D(double x, double y, double z)
        {
            this.components[0] = x;
            this.components[1] = y;
            this.components[2] = z;
        }

        public Point3D Clone()
        {
            // The array constructor copies the values, so the clone shares no storage with this
            // point.
            return new Point3D(this.components);
        }

        /// <summary>
        /// Indices outside 0 to 2 throw IndexOutOfRangeException.
        /// </summary>
        public double this[int iIndex]
        {
            get
            {
                return this.components[iIndex];
            }
            set
            {
                this.components[iIndex] = value;
            }
        }

        public static Point3D operator +(Point3D cVec1, Point3D cVec2)
        {
            return new Point3D((cVec1[0] + cVec2[0]), (cVec1[1] + cVec2[1]), (cVec1[2] + cVec2[2]));
        }

        public static Point3D operator -(Point3D cVec1, Point3D cVec2)
        {
            return new Point3D((cVec1[0] - cVec2[0]), (cVec1[1] - cVec2[1]), (cVec1[2] - cVec2[2]));
        }

        public static bool operator ==(Point3D cVec1, Point3D cVec2)
        {
            // Compares exact double values, so results that differ only by rounding count as
            // unequal.
            return (cVec1[0] == cVec2[0] && cVec1[1] == cVec2[1] && cVec1[2] == cVec2[2]);
        }

        public static bool operator !=(Point3D cVec1, Point3D cVec2)
        {
            return !(cVec1 == cVec2);
        }

        public static Point3D operator *(Point3D cVec1, double dFactor)
        {
            return new Point3D((cVec1[0] * dFactor), (cVec1[1] * dFactor), (cVec1[2] * dFactor));
        }

        public double Length
        {
            get
            {
                // Euclidean norm; for (3, 4, 0) this gives sqrt(9 + 16 + 0) = 5.
                return Math.Sqrt(((components[0] * components[0]) + (components[1] * components[1])) + (components[2] * components[2]));
            }
        }

        public void Set(double x, double y, double z)
        {
            this.components[0] = x;
            this.components[1] = y;
            this.components[2] = z;
        }

        /// <summary>
        /// Turns the point in place by the three Euler angles in radians, as EulerRotation does.
        /// </summary>
        public void Rotate(double alpha, double beta, double gamma)
        {
            new EulerRotation(alpha, beta, gamma).Rotate(this.components, false);
        }

        public double[] ToArray()
        {
            // Returns a fresh copy, unlike GetComponents.
            return new[] {components[0], components[1], components[2]};
        }

        public double[] GetComponents()
        {
            // Hands out the internal array itself, so writes through it change this point.
            return this.components;
        }

        public int Read(IBinaryReader reader)
        {
            components[0] = reader.ReadDouble();
            components[1] = reader.ReadDouble();
            components[2] = reader.ReadDouble();
            // Always returns 0 once the three doubles are read.
            return 0;
        }

        public void Write(IBinaryWriter writer)
        {
            writer.WriteDouble(components[0]);
            writer.WriteDouble(components[1]);
            writer.WriteDouble(components[2]);
        }
    }
}
