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

        /// <summary>The view control.</summary>
        object GetViewModel();

        /// <summary>The world bounds the view fits.</summary>
        ViewBounds Grid { get; }

        AlignmentKind Anchor { get; set; }

        Brush Background { get; set; }

        RenderStyle Margins { get; set; }

        IPaint Palette { get; set; }

        event Action Refreshed;
    }
}
