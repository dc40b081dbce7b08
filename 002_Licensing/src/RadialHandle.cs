/*
 * Places a handle at the anchor plus factor times distance along Direction. Each setter stores its
 * value and recomputes the coordinates it affects from the stored fields, so the handle follows
 * any change to anchor, distance, direction or factor.
 */
namespace Licensing
{
    using BRASATRA.Focus.Model;

    internal class RadialHandle : DraggableHandle
    {
        #region Fields

        private double anchorX;

        private double anchorY;

        private double distance;

        private global::Geometry.Angle2 direction;

        private double factor;

        #endregion

        /// <summary>
        /// The base call positions the handle at radius along center from (cx, cy), without length;
        /// the next setter call recomputes the position with the factor applied.
        /// </summary>
        public RadialHandle(
            double cx,
            double cy,
            double radius,
            global::Geometry.Angle2 center,
            double length,
            ShapeBase level,
            bool showControlCross)
            : base(
                cx + radius * center.Cosine, 
                cy + radius * center.Sine, 
                RunState.Stopped, 
                level, 
                showControlCross)
        {
            this.anchorX = cx;
            this.anchorY = cy;
            this.distance = radius;
            // Assigned to the field directly, so the starting position set by the base
            // constructor is kept.
            this.direction = center;
            this.factor = length;
        }

        public double AnchorX
        {
            get
            {
                return this.anchorX;
            }
            set
            {
                this.anchorX = value;
                // Only X depends on anchorX, so Y is left unchanged.
                this.X = this.anchorX + this.factor * this.distance * this.direction.Cosine;
            }
        }

        public double AnchorY
        {
            get
            {
                return this.anchorY;
            }
            set
            {
                this.anchorY = value;
                this.Y = this.anchorY + this.factor * this.distance * this.direction.Sine;
            }
        }

        public double Distance
        {
            get
            {
                return this.distance;
            }
            set
            {
                this.distance = value;
                // Example: anchor (0, 0), factor 2, distance 10 and direction 90 degrees give X =
                // 0 and Y = 2 * 10 * 1 = 20.
                this.X = this.anchorX + this.factor * this.distance * this.direction.Cosine;
                this.Y = this.anchorY + this.factor * this.distance * this.direction.Sine;
            }
        }

        public global::Geometry.Angle2 Direction
        {
            get
            {
                return this.direction;
            }

            set
            {
                // The new angle's cosine and sine are read right away, so the value assigned to
                // Direction must not be null.
                this.direction = value;
                this.X = this.anchorX + this.factor * this.distance * this.direction.Cosine;
                this.Y = this.anchorY + this.factor * this.distance * this.direction.Sine;
            }
        }

        public double Factor
        {
            get
            {
                return this.factor;
            }

            set
            {
                this.factor = value;
                this.X = this.anchorX + this.factor * this.distance * this.direction.Cosine;
                this.Y = this.anchorY + this.factor * this.distance * this.direction.Sine;
            }
        }
    }
}
