/*
 * Read-only point built from Coordinates with the X and Z values swapped.
 */
using System.Diagnostics;

namespace Geometry
{
    internal struct Position
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double x;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double y;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double z;

        public double X
        {
            get
            {
                return this.x;
            }
            private set
            {
                this.x = value;
            }
        }

        public double Y
        {
            get
            {
                return this.y;
            }
            private set
            {
                this.y = value;
            }
        }

        public double Z
        {
            get
            {
                return this.z;
            }
            private set
            {
                this.z = value;
            }
        }

        /// <summary>
        /// Chaining to this() zero-initializes the fields, which C# requires before a struct
        /// constructor may call the property setters.
        /// </summary>
        public Position(Coordinates coordinates) : this()
        {
            // X and Z are exchanged and Y is kept: Coordinates (1, 2, 3) becomes Position (3, 2,
            // 1).
            this.X = coordinates.Z;
            this.Y = coordinates.Y;
            this.Z = coordinates.X;
        }
    }
}
