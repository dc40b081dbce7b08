/*
 * Implements a canvas item that follows the mouse while it is dragged and raises events about it.
 * BeginDrag records the offset between the pointer and the handle. UpdateDrag moves the handle by
 * that offset, raising Moved during the drag and DragEnded on release when the position changed.
 * GetCursor picks a cursor from the handle's rotation or from the pointer distance. Subclasses
 * reuse the protected IsDragging, IsDirty and State members and the internal RaiseDragged and
 * RaiseDragEnded methods to raise the same events from their own drag logic.
 */
using System;
using System.Threading;

namespace Licensing
{
    /// <summary>
    /// A handle on the canvas that can be dragged with the mouse.
    /// </summary>
    internal class DraggableHandle : IInteractiveItem
    {
        private readonly ICanvasItem display;

        /// <summary>
        /// Set once at construction; CanMove reports its inverse.
        /// </summary>
        private readonly bool isLocked;

        private object tag;

        /// <summary>
        /// Set true by the constructor; GetCursor returns the angle-based or Cross cursors only
        /// while it is true, and subclasses check it in MoveBy and GetCursor too.
        /// </summary>
        public bool snapEnabled;

        /// <summary>
        /// Defaults to false; when it is true together with snapEnabled, GetCursor chooses a resize
        /// cursor from Rotation instead of from the pointer distance.
        /// </summary>
        public bool angleSnap;

        private global::Geometry.Angle2 rotation;

        /// <summary>
        /// Becomes true when UpdateDrag actually changes the position and is cleared by BeginDrag,
        /// so DragEnded fires only for drags that moved the handle.
        /// </summary>
        private bool isDirty;

        private double x;

        private double y;

        private RunState state;

        private bool isDragging;

        /// <summary>
        /// Pointer position minus handle position at drag start; subtracting it later keeps the
        /// grab point under the pointer.
        /// </summary>
        private double offsetX;

        private double offsetY;

        private ObjectUpdatedHandler moved;

        private ObjectMovedHandler dragEnded;

        private PositionChangedHandler clicked;

        #region Construction and Destruction

        /// <summary>
        /// Position, state, display and lock flag are fixed here; the other constructors default
        /// the position to (0, 0), and the shortest one also defaults the state to Running.
        /// </summary>
        public DraggableHandle(double x, double y, RunState state, ICanvasItem display, bool isLocked)

        {

            this.snapEnabled = true;

            this.X = x;

            this.Y = y;

            this.State = state;

            this.display = display;

            this.isLocked = isLocked;

        }

        public DraggableHandle(RunState state, ICanvasItem display, bool isLocked):this(0, 0, state, display, isLocked)

        {

        }

        public DraggableHandle(ICanvasItem display, bool isLocked):this(0, 0, RunState.Running, display, isLocked)

        {

        }

        #endregion


        public bool IsActive
        {
            get
            {
                return true;
            }
        }

        public ICanvasItem Display
        {
            get
            {
                return this.display;
            }
        }

        public bool IsDirty
        {
            get
            {
                return this.isDirty;
            }

            protected set
            {
                this.isDirty = value;
            }
        }

        public double X
        {
            get
            {
                return this.x;
            }

            set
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

            set
            {
                this.y = value;
            }
        }

        public bool CanMove
        {
            get
            {
                return !this.isLocked;
            }
        }

        public object Tag
        {
            get
            {
                return this.tag;
            }

            set
            {
                this.tag = value;
            }
        }

        /// <summary>
        /// Returns the handle itself rather than a separate style object.
        /// </summary>
        public DraggableHandle Style
        {
            get
            {
                return this;
            }
        }

        public global::Geometry.Angle2 Rotation
        {
            get
            {
                // Created lazily on first read, so Rotation never returns null; the field is only
                // assigned here.
                if (this.rotation == null)
                {
                    this.rotation = new global::Geometry.Angle2();
                }

                return this.rotation;
            }
        }

        protected RunState State
        {
            get
            {
                return this.state;
            }

            set
            {
                this.state = value;
            }
        }

        protected bool IsDragging
        {
            get
            {
                return this.isDragging;
            }

            set
            {
                this.isDragging = value;
            }
        }

        public double OffsetX
        {
            get
            {
                return this.offsetX;
            }

            set
            {
                this.offsetX = value;
            }
        }

        public double OffsetY
        {
            get
            {
                return this.offsetY;
            }

            set
            {
                this.offsetY = value;
            }
        }

        public event ObjectUpdatedHandler Moved
        {
            add
            {
                // Lock-free add: it combines the handler with a snapshot and stores the result
                // only if the field still holds that snapshot, retrying when another thread
                // changed it in between. The other event accessors follow the same loop.
                ObjectUpdatedHandler activePoints = this.moved;
                ObjectUpdatedHandler tmp;
                do
                {
                    tmp = activePoints;
                    var value2 = (ObjectUpdatedHandler)Delegate.Combine(tmp, value);
                    activePoints = Interlocked.CompareExchange(ref this.moved, value2, tmp);
                }

                while (activePoints != tmp);
            }

            remove
            {
                ObjectUpdatedHandler activePoints = this.moved;
                ObjectUpdatedHandler tmp;
                do
                {
                    tmp = activePoints;
                    var value2 = (ObjectUpdatedHandler)Delegate.Remove(tmp, value);
                    activePoints = Interlocked.CompareExchange(ref this.moved, value2, tmp);
                }

                while (activePoints != tmp);
            }
        }

        public event ObjectMovedHandler DragEnded
        {
            add
            {
                ObjectMovedHandler end = this.dragEnded;
                ObjectMovedHandler tmp;
                do
                {
                    tmp = end;
                    var value2 = (ObjectMovedHandler)Delegate.Combine(tmp, value);
                    end = Interlocked.CompareExchange(ref this.dragEnded, value2, tmp);
                }

                while (end != tmp);
            }

            remove
            {
                ObjectMovedHandler end = this.dragEnded;
                ObjectMovedHandler tmp;
                do
                {
                    tmp = end;
                    var value2 = (ObjectMovedHandler)Delegate.Remove(tmp, value);
                    end = Interlocked.CompareExchange(ref this.dragEnded, value2, tmp);
                }

                while (end != tmp);
            }
        }

        public event PositionChangedHandler Clicked
        {
            add
            {
                PositionChangedHandler tmp;
                var activePoints = this.clicked;
                do
                {
                    tmp = activePoints;
                    var value2 = (PositionChangedHandler)Delegate.Combine(tmp, value);
                    activePoints = Interlocked.CompareExchange(ref this.clicked, value2, tmp);
                }
                while (activePoints != tmp);
            }
            remove
            {
                PositionChangedHandler tmp;
                var activePoints = this.clicked;
                do
                {
                    tmp = activePoints;
                    var value2 = (PositionChangedHandler)Delegate.Remove(tmp, value);
                    activePoints = Interlocked.CompareExchange(ref this.clicked, value2, tmp);
                }
                while (activePoints != tmp);
            }
        }

        public object ResolveTag()
        {
            // Lets callers attach an owner object; without one, the handle stands for itself.
            if (this.Tag != null)
            {
                return this.Tag;
            }

            return this;
        }

        public virtual void BeginDrag(double x, double y)
        {
            if (!this.IsDragging)
            {
                this.IsDragging = true;
            }

            // Example: a handle at (10, 10) grabbed at (12, 15) gives offset (2, 5); a later
            // pointer at (20, 20) puts the handle at (18, 15).
            this.OffsetX = x - this.X;
            this.OffsetY = y - this.Y;
            this.IsDirty = false;
        }

        public virtual void UpdateDrag(double x, double y, bool shiftDown, PointConstraint constraint, bool released)
        {
            if (this.IsDragging)
            {
                var newX = x - this.OffsetX;
                var newY = y - this.OffsetY;
                // Pointer moves that leave the computed position unchanged raise no Moved event
                // and do not mark the drag dirty.
                if (newX != this.X || newY != this.Y)
                {
                    this.IsDirty = true;
                    this.X = newX;
                    this.Y = newY;
                    // The release call never raises Moved; it reports the final position through
                    // DragEnded instead.
                    if (!released && this.moved != null)
                    {
                        this.moved(this, this.X, this.Y, shiftDown, constraint, BRASATRA.Focus.Model.ProjectChangedStage.Drag);
                    }
                }

                // IsDirty covers the whole drag since BeginDrag, so a handle that moved and then
                // returned to its start still raises DragEnded.
                if (released && this.IsDirty && this.dragEnded != null)
                {
                    this.dragEnded(this, this.X, this.Y, shiftDown, constraint);
                }

                if (released)
                {
                    // A release ends the drag even when nothing moved, so later UpdateDrag calls
                    // do nothing until BeginDrag runs again.
                    this.IsDragging = false;
                }
            }
        }

        public void RaiseClicked(bool doubleClick, double x, double y)
        {
            if (this.clicked != null)
            {
                this.clicked(this, doubleClick, x, y);
            }
        }

        public virtual void MoveBy(double x, double y, double tolerance)
        {
            // Starts a drag at the given point; tolerance is not used at this level.
            this.BeginDrag(x, y);
        }

        public virtual System.Windows.Forms.Cursor GetCursor(double x, double y, double tolerance, bool shiftDown)
        {
            var dx = this.X - x;
            var dy = this.Y - y;
            var distance = Math.Sqrt(dx * dx + dy * dy);
            if (this.snapEnabled && this.angleSnap)
            {
                // Rotation in 45-degree steps, rounded with the .NET default to-even rule: 30
                // degrees gives 0.67, which rounds to 1, so SizeNESW; 22.5 degrees gives 0.5,
                // which rounds to 0, so SizeWE.
                var octant = Math.Round(this.Rotation.Degrees / 45.0);
                if (octant == 0.0 || octant == 4.0 || octant == -4.0)
                {
                    return System.Windows.Forms.Cursors.SizeWE;
                }

                if (octant == 1.0 || octant == -3.0)
                {
                    return System.Windows.Forms.Cursors.SizeNESW;
                }

                if (octant == 2.0 || octant == -2.0)
                {
                    return System.Windows.Forms.Cursors.SizeNS;
                }

                // Octants 3 and -1, and any value outside -4 to 4, get this diagonal cursor.
                return System.Windows.Forms.Cursors.SizeNWSE;
            }
            else
            {
                // Without angle snapping, the pointer distance decides: within tolerance and with
                // snapEnabled set, a cross is shown, otherwise a move cursor.
                if (distance <= tolerance && this.snapEnabled)
                {
                    return System.Windows.Forms.Cursors.Cross;
                }

                return System.Windows.Forms.Cursors.SizeAll;
            }
        }

        /// <summary>
        /// Lets subclasses raise Moved with their own stage, since the delegate field is private.
        /// </summary>
        internal void RaiseDragged(bool shiftDown, PointConstraint constraint, BRASATRA.Focus.Model.ProjectChangedStage stage)
        {
            if (this.moved != null)
            {
                this.moved(this, this.X, this.Y, shiftDown, constraint, stage);
            }
        }

        /// <summary>
        /// Apart from the null check, DragEnded is raised unconditionally; callers decide whether
        /// the drag changed anything.
        /// </summary>
        internal void RaiseDragEnded(bool shiftDown, PointConstraint constraint)
        {
            if (this.dragEnded != null)
            {
                this.dragEnded(this, this.X, this.Y, shiftDown, constraint);
            }
        }
    }
}
