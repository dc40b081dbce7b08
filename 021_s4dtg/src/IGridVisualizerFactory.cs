using System;
using System.Collections.Generic;
using Geometry;
using S4.Core;
using s4dti;

namespace s4dtg
{
    /// <summary>
    /// A 2-D view session (020's DocumentController, made by 022's SessionFactory): the scene it
    /// shows, the behaviours that get its input, how the world fits the view, and the view itself.
    /// </summary>
    public interface IGridVisualizerFactory
    {
        /// <summary>Adds scene nodes with their subtrees.</summary>
        void ReplaceNodes(IEnumerable<IChartElement> elements);

        /// <summary>Removes scene nodes, by id, with their subtrees.</summary>
        void ReplaceSelection(IEnumerable<ObjectId> navs);

        void AddElement(PointerInfo componentData);

        void RemoveElement(ObjectId navs);

        /// <summary>Sets the view's mouse cursor.</summary>
        void ApplyChange(CursorType component);

        /// <summary>The view control.</summary>
        object GetViewModel();

        /// <summary>Whether only the nodes of the SelectedIds layers are drawn.</summary>
        bool AutoRefresh { get; set; }

        IEnumerable<int> SelectedIds { get; }

        /// <summary>The world bounds the view fits.</summary>
        ViewBounds Grid { get; }

        /// <summary>The world section the view shows now.</summary>
        ViewBounds Viewport { get; }

        /// <summary>The view's scale, pixels per world unit, along x and along y.</summary>
        double Right { get; }

        double Bottom { get; }

        /// <summary>Redraws on a timer instead of at each change.</summary>
        bool ShowGuides { get; set; }

        /// <summary>Draws on a transparent background.</summary>
        bool IsTransparent { get; set; }

        AlignmentKind Anchor { get; set; }

        Brush Background { get; set; }

        RenderStyle Margins { get; set; }

        IPaint Palette { get; set; }

        event Action Refreshed;
    }
}
