/*
 * Groups the visuals for one element under a single parent. It builds a projection model from the
 * parent's 3D position, then asks two factories for an aiming-line visual and a box visual that
 * both use that model as their position, and exposes them as its children. The constructor order
 * matters: the projection plane must exist before either child is created. Dispose releases the
 * projection model and then each child.
 */
namespace Licensing
{
    using System;
    using System.Collections.Generic;
    using global::Geometry;
    using s4dtd;
    using s4dtg;

    internal class CompositeVisual : VisualBase,
        IBackground,
        IChartElement,
        IDisposable
    {
        /// <summary>
        /// childVisus holds the children this object disposes; visus holds the same objects as
        /// exposed through Children.
        /// </summary>
        private readonly List<IBackground> childVisus = new List<IBackground>();
        private readonly List<IChartElement> visus = new List<IChartElement>();
        private IFrameSource element;
        private LayoutEngine parentPosition;
        private PositionOrientation2 parent3DPosition;
        private IScopeBuilder aimingLineVisuFactory;
        private IScopeBuilderAlt box2DCaseVisuFactory;
        private IPartBuilder projectionPlaneFactory;
        private IProjectionModel projectionPlane;
        private int layer;
        public CompositeVisual(IFrameSource element,
            LayoutEngine parentPosition,
            PositionOrientation2 parent3DPosition,
            IScopeBuilder aimingLineVisuFactory,
            IScopeBuilderAlt box2DCaseVisuFactory,
            IPartBuilder tiltedInnerProjectionPlaneFactory,
            int layer)
        {
            // Arguments are checked and stored first, because the build steps below read only the
            // fields.
            this.Initialize(element,
                parentPosition,
                parent3DPosition,
                aimingLineVisuFactory,
                box2DCaseVisuFactory,
                tiltedInnerProjectionPlaneFactory,
                layer);
            this.CreateProjectionPlane();
            this.AddAimingLine();
            this.AddBox2DCase();
            // Copying runs after both children are added, so Children lists the aiming line first
            // and the box second.
            this.CollectVisus();
        }
        public override ICollection<IChartElement> Children => this.visus;
        public void Dispose()
        {
            this.projectionPlane.Dispose();
            // The foreach casts each child to IDisposable, so every child must implement it, or
            // disposal throws an InvalidCastException.
            foreach (IDisposable b in this.childVisus)
            {
                b.Dispose();
            }
        }
        private void CollectVisus()
        {
            this.visus.AddRange(this.childVisus);
        }
        private void AddBox2DCase()
        {
            this.childVisus.Add(this.box2DCaseVisuFactory.CreateBox2DCase(this.element,
                this.projectionPlane));
        }
        private void AddAimingLine()
        {
            this.childVisus.Add(this.aimingLineVisuFactory.CreateAimingLineVisu(this.element,
                this.projectionPlane,
                this.layer,
                this.parentPosition));
        }
        private void CreateProjectionPlane()
        {
            // The projection model is placed relative to the parent's 3D position, and both
            // children use it as their position.
            this.projectionPlane = this.projectionPlaneFactory.CreateProjectionModel(this.parent3DPosition);
        }
        private void Initialize(IFrameSource element,
            LayoutEngine parentPosition,
            PositionOrientation2 parent3DPosition,
            IScopeBuilder aimingLineVisuFactory,
            IScopeBuilderAlt box2DCaseVisuFactory,
            IPartBuilder tiltedInnerProjectionPlaneFactory,
            int layer)
        {
            ArgumentGuard.ThrowIfNullNamed(element,
                nameof(element));
            ArgumentGuard.ThrowIfNullNamed(parentPosition,
                nameof(parentPosition));
            ArgumentGuard.ThrowIfNullNamed(parent3DPosition,
                nameof(parent3DPosition));
            ArgumentGuard.ThrowIfNullNamed(aimingLineVisuFactory,
                nameof(aimingLineVisuFactory));
            ArgumentGuard.ThrowIfNullNamed(box2DCaseVisuFactory,
                nameof(box2DCaseVisuFactory));
            ArgumentGuard.ThrowIfNullNamed(tiltedInnerProjectionPlaneFactory,
                nameof(tiltedInnerProjectionPlaneFactory));
            this.element = element;
            this.parentPosition = parentPosition;
            this.parent3DPosition = parent3DPosition;
            this.box2DCaseVisuFactory = box2DCaseVisuFactory;
            this.aimingLineVisuFactory = aimingLineVisuFactory;
            // The tilted inner plane factory is the one stored as the projection plane factory.
            this.projectionPlaneFactory = tiltedInnerProjectionPlaneFactory;
            this.layer = layer;
        }
    }
}
