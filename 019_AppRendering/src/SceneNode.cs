/*
 * Base scene-graph node that holds visibility, the enabled state, a hit area and z and sort
 * orders, and raises events as they change. Every layer collection and the Nodes collection
 * default to shared, static, empty read-only lists that derived classes override to supply
 * content. Setters report changes through protected or private On helpers that call
 * EventUtil.SafeRaiseEvent. Enabled and IsVisible raise an event only on a real change, while
 * ZOrder and SortOrder raise LayoutChanged on every assignment. The constructor subscribes to the
 * hit area's WasModified so that modifications surface as HitAreaChanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Math2;
using Model;
using Shapes;

namespace App.Rendering
{
    public class SceneNode : ISceneNode
    {
        /// <summary>
        /// These empty collections are shared by every instance. As ReadOnlyCollection wrappers,
        /// they throw NotSupportedException on Add, so a subclass that holds layers must override
        /// the matching property.
        /// </summary>
        private static readonly ReadOnlyCollection<IPolygonStrokeLayer> emptyPolygonStrokes = new List<IPolygonStrokeLayer>().AsReadOnly();
        private static readonly ReadOnlyCollection<IPolygonFillLayer> emptyPolygonFills = new List<IPolygonFillLayer>().AsReadOnly();
        private static readonly ReadOnlyCollection<IPolygonColorLayer> emptyPolygonColors = new List<IPolygonColorLayer>().AsReadOnly();
        private static readonly ReadOnlyCollection<IPathLayer> emptyPaths = new List<IPathLayer>().AsReadOnly();
        private static readonly ReadOnlyCollection<ITextLayer> emptyTextLayers = new List<ITextLayer>().AsReadOnly();
        private static readonly ReadOnlyCollection<IImageLayer> emptyImages = new List<IImageLayer>().AsReadOnly();
        private static readonly ReadOnlyCollection<ISceneNode> emptyNodes = new List<ISceneNode>().AsReadOnly();

        /// <summary>
        /// Created once per node. Being readonly, Children always returns this same Handle.
        /// </summary>
        private readonly Handle children = new Handle();
        /// <summary>
        /// Nodes start hidden and enabled.
        /// </summary>
        private bool isVisible;
        private bool enabled = true;
        private Reachability hitArea;
        /// <summary>
        /// Both orders start at the value MinZOrder and MaxZOrder return in this base class.
        /// </summary>
        private LengthUnit zOrder = LengthUnit.Pixels;
        private LengthUnit sortOrder = LengthUnit.Pixels;

        public SceneNode()
        {
            hitArea = new Reachability();
            // Only this area created here is subscribed. An area assigned later through the
            // protected HitArea setter is not hooked up by this class.
            hitArea.WasModified += OnHitAreaChanged;
        }

        public Handle Children => children;
        public virtual int Depth => 0;

        public virtual bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                // Assigning the current value does nothing and raises no EnabledChanged.
                if (enabled != value)
                {
                    enabled = value;
                    OnEnabledChanged();
                }
            }
        }
        public virtual AnchorPoint Anchor => AnchorPoint.Center;
        public virtual Units.FlowDirection Direction => Units.FlowDirection.LeftToRight;

        public Reachability HitArea
        {
            get { return hitArea; }
            protected set { hitArea = value; }
        }
        public virtual LengthUnit MinZOrder => LengthUnit.Pixels;
        public virtual LengthUnit ZOrder
        {
            get { return zOrder; }
            // Every assignment raises LayoutChanged, even when the value is unchanged. SortOrder
            // behaves the same way.
            set
            {
                zOrder = value;
                OnLayoutChanged();
            }
        }
        public virtual LengthUnit MaxZOrder => LengthUnit.Pixels;
        public virtual LengthUnit SortOrder
        {
            get { return sortOrder; }
            set
            {
                sortOrder = value;
                OnLayoutChanged();
            }
        }

        public virtual bool IsLocked => false;

        /// <summary>
        /// The base node has no layers of its own and returns the shared empty collections.
        /// </summary>
        public virtual ICollection<IPolygonStrokeLayer> PolygonStrokes => emptyPolygonStrokes;
        public virtual ICollection<IPolygonFillLayer> PolygonFills => emptyPolygonFills;
        public virtual ICollection<IPolygonColorLayer> PolygonColors => emptyPolygonColors;
        public virtual ICollection<IPathLayer> Paths => emptyPaths;
        public virtual ICollection<ITextLayer> TextLayers => emptyTextLayers;
        public virtual ICollection<IImageLayer> Images => emptyImages;
        public virtual ICollection<ISceneNode> Nodes => emptyNodes;

        public bool IsVisible
        {
            get { return isVisible; }
            set
            {
                // A visibility change raises LayoutChanged rather than Changed, and only when the
                // value actually differs.
                if (isVisible != value)
                {
                    isVisible = value;
                    OnLayoutChanged();
                }
            }
        }

        public event Action<ISceneNode> Changed;

        public event Action<ISceneNode> Invalidated;

        public event Action<ISceneNode> EnabledChanged;

        public event Action<ISceneNode> HitAreaChanged;

        public event Action<ISceneNode> LayoutChanged;

        /// <summary>
        /// ChildAdded and ChildRemoved pass the node and the affected nodes. Nothing in this base
        /// class raises them, and neither does it raise Changed or Invalidated, so they fire only
        /// through the protected helpers called from derived classes.
        /// </summary>
        public event Action<ISceneNode, ICollection<ISceneNode>> ChildAdded;

        public event Action<ISceneNode, ICollection<ISceneNode>> ChildRemoved;

        protected void OnChanged()
        {
            EventUtil.SafeRaiseEvent(Changed, this);
        }

        protected void OnInvalidated()
        {
            EventUtil.SafeRaiseEvent(Invalidated, this);
        }

        /// <summary>
        /// Private because only the Enabled setter calls it, after the field has been updated.
        /// </summary>
        private void OnEnabledChanged()
        {
            EventUtil.SafeRaiseEvent(EnabledChanged, this);
        }

        protected void OnLayoutChanged()
        {
            EventUtil.SafeRaiseEvent(LayoutChanged, this);
        }

        protected void OnChildAdded(ICollection<ISceneNode> nodes)
        {
            EventUtil.SafeRaiseEvent(ChildAdded, this, nodes);
        }

        protected void OnChildRemoved(ICollection<ISceneNode> nodes)
        {
            EventUtil.SafeRaiseEvent(ChildRemoved, this, nodes);
        }

        /// <summary>
        /// Matches the parameterless WasModified handler and supplies this node as the event
        /// argument.
        /// </summary>
        private void OnHitAreaChanged()
        {
            EventUtil.SafeRaiseEvent(HitAreaChanged, this);
        }
    }
}
