/*
 * Places a handle at the origin plus spacing times scale along the direction Frame. Each setter
 * stores its value and recomputes the coordinates it affects, so the handle follows any change to
 * origin, scale, direction or spacing.
 */
namespace Licensing
{
    using BRASATRA.Focus.Model;

    /// <summary>
    /// A handle placed at a distance from an origin along a direction.
    /// </summary>
    internal class OffsetHandle : DraggableHandle
    {
        #region Fields

        private double originX;

        private double originY;

        private double scale;

        private global::Geometry.Angle2 frame;

        private double spacing;

        #endregion

        /// <summary>
        /// The base call places the handle at radius along center from (cx, cy). Frame is then
        /// assigned through its setter, which recomputes X and Y from the origin, scale and spacing
        /// stored at that moment, so the order of these assignments decides the starting position.
        /// </summary>
        public OffsetHandle(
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
            this.originX = cx;
            this.originY = cy;
            this.scale = radius;
            this.Frame = center;
            this.spacing = length;
        }

        public double OriginX
        {
            get
            {
                return this.originX;
            }

            set
            {
                this.originX = value;
                // Only X depends on the origin's x, so Y is left as it is.
                this.X = this.originX + this.spacing * this.scale * this.Frame.Cosine;
            }
        }

        public double OriginY
        {
            get
            {
                return this.originY;
            }

            set
            {
                this.originY = value;
                this.Y = this.originY + this.spacing * this.scale * this.Frame.Sine;
            }
        }

        public double Scale
        {
            get
            {
                return this.scale;
            }

            set
            {
                this.scale = value;
                // Example: origin (5, 0), spacing 2, scale 3 and a frame of 0 degrees give X = 5 +
                // 2 * 3 * 1 = 11 and Y = 0.
                this.X = this.originX + this.spacing * this.scale * this.Frame.Cosine;
                this.Y = this.originY + this.spacing * this.scale * this.Frame.Sine;
            }
        }

        public global::Geometry.Angle2 Frame
        {
            get
            {
                return this.frame;
            }

            set
            {
                this.frame = value;
                // Reads the angle just stored, so the value assigned to Frame must not be null;
                // the constructor's center argument is dereferenced the same way.
                this.X = this.originX + this.spacing * this.scale * this.frame.Cosine;
                this.Y = this.originY + this.spacing * this.scale * this.frame.Sine;
            }
        }

        public double Spacing
        {
            get
            {
                return this.spacing;
            }

            set
            {
                this.spacing = value;
                this.X = this.originX + this.spacing * this.scale * this.Frame.Cosine;
                this.Y = this.originY + this.spacing * this.scale * this.Frame.Sine;
            }
        }
    }
}
