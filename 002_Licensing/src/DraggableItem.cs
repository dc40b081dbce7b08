/*
 * Implements an editable, executable, taggable node whose only mutable state is the readiness
 * flag, which SetHovered writes and announces through Completed. The body's origin is set to
 * (-10000, -10000, -10000) at construction, and Tag returns the object itself. Execute, Priority
 * and Header throw NotSupportedException, so callers must not use them.
 */
using System;
using S4.Core;
using Point3D = S4.Core.Point3D;
using Geometry;

namespace Licensing
{

    internal class DraggableItem : IEditable, IExecutableNode, ITaggable
    {


        private bool isReady;
        public void Execute() { throw new NotSupportedException(); }
        private readonly Point3D footer = new Point3D(1, 0, 0);
        public Point3D Footer { get { return footer; } }
        private readonly PositionOrientation2 body = new PositionOrientation2();
        public PositionOrientation2 Body { get { return body; } }
        public bool IsReady { get { return isReady; } }

        public DraggableItem()
        {
            body.Position.Origin = new Point3D(-10000, -10000, -10000);
        }

        public event Action Completed;

        public void SetHovered(bool hovered)
        {
            // Repeated calls with the same value are ignored, so Completed fires only when the
            // flag goes from true to false or from false to true.
            if (isReady != hovered)
            {
                isReady = hovered;
                RaiseCompleted();
            }
        }

        void RaiseCompleted()
        {
            Action completedCopy;
            completedCopy = this.Completed;
            if (completedCopy != null)
            {
                completedCopy();
            }
        }

        public int Priority
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public object Tag
        {
            get
            {
                return this;
            }
        }

        public ObjectId Header
        {
            get
            {
                throw new NotSupportedException();
            }
        }
    }
}
