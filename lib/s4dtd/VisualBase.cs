using System;
using System.Collections.Generic;
using Geometry;
using Highlighting;
using S4.Core;
using s4dtg;

namespace s4dtd
{
    /// <summary>
    /// Base of a scene node (002's visuals): shown, at depth 0, in data coordinates, with no shapes,
    /// labels, images or children until a subclass overrides them. A subclass tells of its changes
    /// through OnContentChanged (content), OnAppearanceChanged (appearance), OnChildrenRemoved (children removed) and OnChildrenAdded (children added);
    /// moving or turning Layout tells of itself.
    /// </summary>
    public abstract class VisualBase : IChartElement
    {
        private readonly ObjectId id = new ObjectId();

        private readonly LayoutEngine layout = new LayoutEngine();

        protected VisualBase()
        {
            PointUnit = Alignment2.Data;
            layout.Frame.Changed += () => LayoutChanged?.Invoke(this);
        }

        public ObjectId Id => id;

        public virtual int Depth => 0;

        private bool shown = true;

        /// <summary>Shown; a change is told through VisibleChanged.</summary>
        public virtual bool IsVisible
        {
            get { return shown; }
            protected set
            {
                if (shown == value) return;
                shown = value;
                VisibleChanged?.Invoke(this);
            }
        }

        public virtual RenderQuality Quality => RenderQuality.prod;

        public virtual HighlightState Highlight => HighlightState.None;

        public LayoutEngine Layout => layout;

        public virtual Alignment2 LineWidthUnit => Alignment2.Data;

        public Alignment2 PointUnit { get; set; }

        public virtual Alignment2 ImageSizeUnit => Alignment2.Data;

        public virtual Alignment2 TextSizeUnit => Alignment2.Data;

        public virtual bool lezc => false;

        public virtual ICollection<Arrow> Arrows { get; } = new List<Arrow>();

        public virtual ICollection<IAreaShape> Areas { get; } = new List<IAreaShape>();

        public virtual ICollection<IGradientArea> Gradients { get; } = new List<IGradientArea>();

        public virtual ICollection<IDrawable> Lines { get; } = new List<IDrawable>();

        public virtual ICollection<ILabel> Labels { get; } = new List<ILabel>();

        public virtual ICollection<IImageItem> Images { get; } = new List<IImageItem>();

        public virtual bool lezj => false;

        public virtual ICollection<IChartElement> Children { get; } = new List<IChartElement>();

        public event Action<IChartElement> DepthChanged;

        public event Action<IChartElement> AppearanceChanged;

        public event Action<IChartElement> LayoutChanged;

        public event Action<IChartElement> VisibleChanged;

        public event Action<IChartElement> ContentChanged;

        public event Action<IChartElement, ICollection<IChartElement>> ChildrenAdded;

        public event Action<IChartElement, ICollection<IChartElement>> ChildrenRemoved;

        /// <summary>Its shapes, labels or images changed.</summary>
        protected void OnContentChanged()
        {
            ContentChanged?.Invoke(this);
        }

        /// <summary>Its highlight state or paints changed.</summary>
        protected void OnAppearanceChanged()
        {
            AppearanceChanged?.Invoke(this);
        }

        /// <summary>Children are about to leave Children.</summary>
        protected void OnChildrenRemoved(ICollection<IChartElement> removed)
        {
            ChildrenRemoved?.Invoke(this, removed);
        }

        /// <summary>Children have joined Children.</summary>
        protected void OnChildrenAdded(ICollection<IChartElement> added)
        {
            ChildrenAdded?.Invoke(this, added);
        }
    }
}
