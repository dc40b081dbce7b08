using System.Drawing;
using System.Drawing.Drawing2D;

namespace Licensing
{
    /// <summary>
    /// The graphics state used in precision graphic.
    /// </summary>
    public class ShapeState
    {
        #region Instance fields

        private RectangleF clipBounds;

        private PointF offset;

        private float zoom;

        private ChannelMode mode;

        private bool isVisible;

        private int layer;

        private double angle;

        /// <summary>
        /// Reference type. Equality goes through Matrix.Equals, so two null transforms count as
        /// equal.
        /// </summary>
        private Matrix transform;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="ShapeState"/> class.
        /// </summary>
        public ShapeState()
        {
        }

        #endregion

        /// <summary>
        /// Gets or sets the clip bounds.
        /// </summary>
        public RectangleF ClipBounds
        {
            get
            {
                return this.clipBounds;
            }

            set
            {
                this.clipBounds = value;
            }
        }

        /// <summary>
        /// Gets or sets the offset.
        /// </summary>
        public PointF Offset
        {
            get
            {
                return this.offset;
            }

            set
            {
                this.offset = value;
            }
        }

        /// <summary>
        /// Gets or sets the zoom.
        /// </summary>
        public float Zoom
        {
            get
            {
                return this.zoom;
            }

            set
            {
                this.zoom = value;
            }
        }

        /// <summary>
        /// Gets or sets the mode.
        /// </summary>
        public ChannelMode Mode
        {
            get
            {
                return this.mode;
            }

            set
            {
                this.mode = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the shape is visible.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return this.isVisible;
            }

            set
            {
                this.isVisible = value;
            }
        }

        /// <summary>
        /// Gets or sets the layer.
        /// </summary>
        public int Layer
        {
            get
            {
                return this.layer;
            }

            set
            {
                this.layer = value;
            }
        }

        /// <summary>
        /// Gets or sets the angle.
        /// </summary>
        public double Angle
        {
            get
            {
                return this.angle;
            }

            set
            {
                this.angle = value;
            }
        }

        /// <summary>
        /// Gets or sets the transformation.
        /// </summary>
        public Matrix Transform
        {
            get
            {
                return this.transform;
            }

            set
            {
                this.transform = value;
            }
        }

        /// <summary>
        /// Compares the content of <paramref name="other"/> against
        /// this instance.
        /// </summary>
        /// <param name="other">
        /// The state to compare
        /// </param>
        /// <returns>
        /// true if all fields are equal.
        /// </returns>
        public bool IsEquivalentTo(ShapeState other)
        {
            // Zoom and angle are compared with small tolerances to absorb float rounding, while
            // clip bounds and offset must match exactly. Layer and visibility are compared through
            // StyleEquals. Passing null throws.
            return
                other.ClipBounds == this.ClipBounds &&
                this.TransformEquals(other) &&
                System.Math.Abs(other.Zoom - this.Zoom) < 0.001 && 
                this.StyleEquals(other) &&
                System.Math.Abs(
                    other.Angle - this.Angle) < 0.0001 &&
                other.Mode == this.Mode;
        }

        private bool StyleEquals(ShapeState other)
        {
            return other.Offset == this.Offset && 
                other.Mode == this.Mode &&
                other.IsVisible == this.IsVisible &&
                other.Layer == this.Layer;
        }

        private bool TransformEquals(ShapeState other)
        {
            return null == this.Transform ?
                null == other.Transform :
                this.Transform.Equals(other.Transform);
        }
    }
}
