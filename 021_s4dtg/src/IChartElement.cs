using System;
using System.Collections.Generic;
using Geometry;
using Highlighting;
using S4.Core;

namespace s4dtg
{
    /// <summary>
    /// A node of a 2-D scene (002's visuals, 020's SceneNode): what it draws, where and how, and its
    /// child nodes. The events tell a scene tree (020) what changed, so it rebuilds only that.
    /// </summary>
    public interface IChartElement
    {
        /// <summary>The node's identity.</summary>
        ObjectId Id { get; }

        /// <summary>The depth group: labels of one depth hide each other where they overlap.</summary>
        int Depth { get; }

        /// <summary>Whether the node is shown and takes the mouse; a child counts only where its parent does.</summary>
        bool IsVisible { get; }

        RenderQuality Quality { get; }

        /// <summary>The highlight state its paints are drawn in.</summary>
        HighlightState Highlight { get; }

        /// <summary>The node's placement in its parent.</summary>
        LayoutEngine Layout { get; }

        /// <summary>The units of its line widths.</summary>
        Alignment2 LineWidthUnit { get; }

        /// <summary>The coordinate system of its points.</summary>
        Alignment2 PointUnit { get; }

        /// <summary>The units of its image sizes.</summary>
        Alignment2 ImageSizeUnit { get; }

        /// <summary>The units of its text sizes.</summary>
        Alignment2 TextSizeUnit { get; }

        /// <summary>Whether its labels take part in hiding overlapping labels.</summary>
        bool lezc { get; }

        ICollection<Arrow> Arrows { get; }

        ICollection<IAreaShape> Areas { get; }

        ICollection<IGradientArea> Gradients { get; }

        ICollection<IDrawable> Lines { get; }

        ICollection<ILabel> Labels { get; }

        ICollection<IImageItem> Images { get; }

        /// <summary>Whether its data-space points are placed without its own mapping.</summary>
        bool lezj { get; }

        ICollection<IChartElement> Children { get; }

        /// <summary>The depth changed.</summary>
        event Action<IChartElement> DepthChanged;

        /// <summary>The highlight state or paints changed.</summary>
        event Action<IChartElement> AppearanceChanged;

        /// <summary>The placement changed.</summary>
        event Action<IChartElement> LayoutChanged;

        /// <summary>Shown or hidden.</summary>
        event Action<IChartElement> VisibleChanged;

        /// <summary>Its shapes, labels or images changed.</summary>
        event Action<IChartElement> ContentChanged;

        /// <summary>Children were added (the node, the new children).</summary>
        event Action<IChartElement, ICollection<IChartElement>> ChildrenAdded;

        /// <summary>Children were removed (the node, the removed children).</summary>
        event Action<IChartElement, ICollection<IChartElement>> ChildrenRemoved;
    }
}
