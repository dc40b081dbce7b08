/*
 * Turns one IPoint into a scene placement for the GUI: the point's Unit gives the position and its
 * X gives a rotation. The constructor and Update both rebuild scene's position and orientation
 * from the point's current values. The scene therefore follows the point only when Update is
 * called, which MouseHandleSync does after changing the point. The remaining members supply values
 * set at construction, namely an empty cell list, a bounding box from the origin with extent
 * (1,0,0) and constant visibility, and the point is exposed as Tag.
 */
using S4.Core;
using Point3D = S4.Core.Point3D;
using Geometry;
using System;
using System.Collections.Generic;
using System.Threading;

namespace Licensing
{
    class SourceScene :

        IRefreshable4,
        IFrameSource,
        ITaggable

    {
        private readonly IPoint point;

        /// <summary>
        /// cells, origin and extent are set once in the constructor; their setters are private and
        /// not called anywhere else here.
        /// </summary>
        private ICollection<Body> cells;
        private Point3D origin;
        private Point3D extent;

        private Action<Severity2> stateChanged;
        private Action refreshed;

        /// <summary>
        /// This single scene object is what Body hands out. Update changes its Position and
        /// Orientation in place, so holders of Body see each update.
        /// </summary>
        private readonly PositionOrientation2 scene = new PositionOrientation2();

        public SourceScene(
            IPoint point)
        {
            this.point = point;

            Cells = new List<Body>();
            Origin = Point3D.Zero();
            Extent = new Point3D(1.0, 0.0, 0.0);

            // Both constraints are applied here because nothing else in this class reads point
            // until Update is called.
            UpdatePositionConstraint();
            UpdateDirectionConstraint();
        }

        #region private: IScene デザイン管理

        private void UpdatePositionConstraint()
        {
            // Maps the 2D point onto the 3D plane with y = 0, so a Unit of (2, 5) becomes (2, 0,
            // 5).
            scene.Position.CopyFrom(
                new Translation(
                    new Point3D(point.Unit.X, 0d, point.Unit.Y)));
        }
        private void UpdateDirectionConstraint()
        {
            // Rotates about the negative y axis by point.X, which MouseHandleSync stores in
            // radians. Because the axis is negated, a positive value turns the opposite way to a
            // rotation about +y.
            scene.Orientation.Assign(
                new Rotation(new Point3D(0d, -1d, 0d), point.X));
        }

        #endregion

        #region IElementDesignSource

        public IScene Body { get { return scene; } }

        #endregion

        #region IElementHandleContainer

        public ICollection<Body> Cells
        {
            get
            {
                return cells;
            }
            private set
            {
                cells = value;
            }
        }

        #endregion

        #region IHaveBoundingBox

        public Point3D Origin
        {
            get { return origin; }
            private set { origin = value; }
        }

        public Point3D Extent
        {
            get { return extent; }
            private set { extent = value; }
        }

        public bool IsVisible
        {
            get { return true; }
        }

        #endregion

        #region ISelectionListener

        public event Action<Severity2> StateChanged
        {
            add
            {
                Action<Severity2> previous;
                Action<Severity2>
                    current = this.stateChanged;
                // Same compare-and-swap subscription loop as the events in MouseHandleSync: it
                // retries until the field still holds the delegate that was combined.
                do
                {
                    previous = current;
                    Action<Severity2> action = (Action<Severity2>)
                        Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange<Action<Severity2>>(
                        ref stateChanged, action, previous);
                }
                while ((object)current != (object)previous);
            }
            remove
            {
                Action<Severity2> previous;
                Action<Severity2>
                    current = this.stateChanged;
                do
                {
                    previous = current;
                    Action<Severity2> action = (Action<Severity2>)
                        Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange<Action<Severity2>>(
                        ref stateChanged, action, previous);
                }
                while ((object)current != (object)previous);
            }
        }

        #endregion

        #region ITextContainer

        public IFrameEntry Owner { get { return null; } }

        public string Name { get { return ""; } }

        public string Description { get { return ""; } }

        #endregion

        #region ITransformable

        public event Action Refreshed
        {
            add
            {
                Action action1;
                Action action2 = this.refreshed;
                // Same retry pattern, applied to the refreshed field.
                do
                {
                    action1 = action2;
                    Action action3 = (Action)Delegate.Combine(action1, value);
                    action2 = Interlocked.CompareExchange<Action>(
                        ref refreshed, action3, action1);
                }
                while ((object)action2 != (object)action1);
            }
            remove
            {
                Action action1;
                Action action2 = this.refreshed;
                do
                {
                    action1 = action2;
                    Action action3 = (Action)Delegate.Remove(action1, value);
                    action2 = Interlocked.CompareExchange<Action>(
                        ref refreshed, action3, action1);
                }
                while ((object)action2 != (object)action1);
            }
        }

        #endregion

        #region ITaggable

        /// <summary>
        /// Returns the source IPoint, so code holding only the scene can reach the point it was
        /// built from.
        /// </summary>
        public object Tag { get { return point; } }

        #endregion

        #region IRefreshable4

        /// <summary>
        /// Must be called after point's X or Unit changes; the scene keeps no link to point and
        /// reflects only the values read here.
        /// </summary>
        public void Update()
        {
            UpdatePositionConstraint();
            UpdateDirectionConstraint();
        }

        #endregion
    }
}
