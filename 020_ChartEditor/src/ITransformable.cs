/*
 * Declares what a transformable chart object exposes: read-only bounds, size and extents, settable
 * placement and appearance values, a Transformed event, and point methods that each return a
 * point, some of them needing a mapping and a render context.
 */
using System;

using Geometry;

using s4dtg;

using S4.Core;

using Figure = S4.Core.Point2D;
using Extent = Geometry.ViewBounds;
using RenderContext = s4dtg.Alignment2;
using Margins = System.Drawing.Printing.Margins;

namespace ChartEditor
{
    /// <summary>Interface <c>ITransformable</c>.</summary>
    public interface ITransformable
    {
        ViewBounds Bounds { get; }

        /// <summary>
        /// This property is typed as printing Margins, unlike the s4dtg Alignment2 type that
        /// RenderContext aliases in this file.
        /// </summary>
        Margins Alignment2 { get; set; }

        Tuple<int, int> Offset { get; set; }

        Brush Fill { get; set; }

        double Scale { get; set; }

        double Rotation { get; set; }

        AlignmentKind Pivot { get; set; }

        double Width { get; }

        double Height { get; }

        Extent Extents { get; }

        event Action Transformed;

        Figure Normalize(Figure figure);

        double ScaleValue(double value, RenderContext context);

        Figure ApplyRule(Figure figure, IMapping mapping, RenderContext context);

        Figure Align(Figure figure, IMapping mapping);

        Figure Distribute(Figure figure, IMapping mapping);

        Figure Stretch(Figure figure, IMapping mapping);
    }
}
