/*
 * Provides a handle that moves with the pointer itself and relates its position to a center point,
 * raising the drag events through the base class helpers. BeginDrag zeroes the base offsets and
 * records where the drag began. UpdateDrag places the handle at the pointer and marks the drag
 * dirty once the pointer leaves that start point. GetCursor picks a resize cursor from the
 * handle's angle around CenterX and CenterY, unless the pointer is close enough for the base
 * cursor.
 */
using System.Windows.Forms;

using BRASATRA.Focus.Model;

namespace Licensing
{
    internal class PolygonHandle : DraggableHandle
    {
        #region Fields

        private double dragStartX;

        private double dragStartY;

        private double lowerBound;

        private double centerX;

        private double centerY;

        private Units2.LabeledValue[] items;

        #endregion

        public PolygonHandle(ShapeBase level, bool showControlCross)
            : this(0, 0, new Units2.LabeledValue[0], level, showControlCross)
        {
        }

        /// <summary>
        /// The base constructor puts the handle at (0, 0) in the Running state; this constructor
        /// replaces the state with Paused and keeps cx and cy only as the center, not as the
        /// position.
        /// </summary>
        public PolygonHandle(double cx, double cy, Units2.LabeledValue[] sortings, ShapeBase level, bool showControlCross)
            : base(level, showControlCross)
        {
            this.lowerBound = double.MinValue;
            this.centerX = cx;
            this.centerY = cy;
            this.Items = sortings;

            this.State = RunState.Paused;
        }

        public Units2.LabeledValue[] Items
        {
            get
            {
                return this.items;
            }

            set
            {
                this.items = value;
            }
        }

        public double CenterX
        {
            get
            {
                return this.centerX;
            }

            set
            {
                this.centerX = value;
            }
        }

        public double CenterY
        {
            get
            {
                return this.centerY;
            }

            set
            {
                this.centerY = value;
            }
        }
        #region Overrides of DraggableHandle

        public override void BeginDrag(double x, double y)
        {
            base.IsDragging = true;
            base.IsDirty = false;
            // Zero offsets make UpdateDrag put the handle exactly under the pointer, unlike the
            // base class, which keeps the grab offset.
            base.OffsetX = 0;
            base.OffsetY = 0;

            this.dragStartX = x;
            this.dragStartY = y;
        }

        #endregion

        #region Overrides of DraggableHandle

        public override void UpdateDrag(double x, double y, bool onShiftDown, PointConstraint positions, bool released)
        {
            if (!base.IsDragging)
            {
                return;
            }

            var newX = x - this.OffsetX;
            var newY = y - base.OffsetY;

            // Compares against the drag start, not the current position, so once the pointer has
            // left the start point the drag stays dirty and later moves keep raising Moved.
            if (x != this.dragStartX || y != this.dragStartY)
            {
                this.IsDirty = true;
            }

            this.X = newX;
            this.Y = newY;

            if (!released && this.IsDirty)
            {
                RaiseDragged(onShiftDown, positions, ProjectChangedStage.Drag);
            }

            // The release call reports through DragEnded only when the pointer left the start
            // point during this drag.
            if (released && this.IsDirty)
            {
                RaiseDragEnded(onShiftDown, positions);
            }
        }

        #endregion

        #region Overrides of DraggableHandle

        public override void MoveBy(double x, double y, double doubleClickConst)
        {
            var dx = this.X - x;
            var dy = this.Y - y;
            // base.MoveBy calls BeginDrag virtually, so both branches end in this class's
            // BeginDrag.
            if (System.Math.Sqrt(dx * dx + dy * dy) < doubleClickConst && this.snapEnabled)
            {
                base.MoveBy(x, y, doubleClickConst);
                return;
            }

            this.BeginDrag(x, y);
        }

        #endregion
        #region Overrides of DraggableHandle

        public override Cursor GetCursor(double x, double y, double tolerance, bool shiftDown)
        {
            var dx = this.X - x;
            var dy = this.Y - y;
            if (System.Math.Sqrt(dx * dx + dy * dy) < tolerance && this.snapEnabled)
            {
                return base.GetCursor(x, y, tolerance, shiftDown);
            }

            // Angle of the handle around the center in 45-degree steps. A handle directly right of
            // the center gives 0 and SizeNS; one at (cx, cy + 10) gives atan2(10, 0) = π/2, so 2
            // and SizeWE. Atan2 stays within ±π, so the octant stays within -4 to 4.
            var octant = System.Math.Round(System.Math.Atan2(this.Y - this.CenterY, this.X - this.CenterX) * 4.0 / System.Math.PI);
            if (octant == 0.0 || octant == 4.0 || octant == -4.0)
            {
                return Cursors.SizeNS;
            }

            if (octant == 1.0 || octant == -3.0)
            {
                return Cursors.SizeNWSE;
            }

            if (octant == 2.0 || octant == -2.0)
            {
                return Cursors.SizeWE;
            }

            return Cursors.SizeNESW;
        }

        #endregion
    }
}
