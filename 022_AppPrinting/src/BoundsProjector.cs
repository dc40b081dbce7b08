/*
 * Computes screen-space bounding boxes for chart labels and builds fonts for printing.
 * BoundsProjector measures a label's text, scales it by the label's size, maps each corner through
 * the layout context and returns the axis-aligned box around the results. FontFactory turns a
 * physical text size into a clamped device font.
 */
using System;
using S4.Core;
using Vector = S4.Core.Point2D;
using s4dtg;
using ChartEditor;
using Geometry;
using ITransformable = ChartEditor.ITransformable;
using System.Collections.Generic;
using System.Drawing;
using Highlighting;

namespace App.Printing
{
    public class BoundsProjector : IBoundsProvider
    {
        public BoundsProjector(ITransformable layoutContext, IBoundsSource boundsSource)
        {
            this.layoutContext = layoutContext;
            this.boundsSource = boundsSource;
        }

        public BoundingBox ComputeBounds(ILabel element, IMapping view, Alignment2 space)
        {
            var localBounds = boundsSource.MeasureText(element);
            var scale = layoutContext.ScaleValue(element.Size, space);
            // Min and Max are scaled separately, so a negative scale would leave them out of
            // order; EnclosingBox sorts that out later.
            var scaled = new BoundingBox(localBounds.Min * scale, localBounds.Max * scale);
            var corner1 = scaled.Min;
            var corner2 = new Vector(scaled.Max.X, scaled.Min.Y);
            var corner3 = scaled.Max;
            var corner4 = new Vector(scaled.Min.X, scaled.Max.Y);
            // The origin comes from the label's position with a default alignment, and each
            // stretched corner below is offset from it.
            var origin = layoutContext.ApplyRule(element.Position, view, default(Alignment2));
            var projected1 = origin + layoutContext.Stretch(corner1, view);
            var projected2 = origin + layoutContext.Stretch(corner2, view);
            var projected3 = origin + layoutContext.Stretch(corner3, view);
            var projected4 = origin + layoutContext.Stretch(corner4, view);
            // All four corners are used, not just Min and Max, so the box still encloses the label
            // if Stretch places Min above or to the right of Max.
            return EnclosingBox(projected1, projected2, projected3, projected4);
        }

        private static BoundingBox EnclosingBox(Vector p1, Vector p2, Vector p3, Vector p4)
        {
            var minX = Math.Min(Math.Min(p1.X, p2.X), Math.Min(p3.X, p4.X));
            var maxX = Math.Max(Math.Max(p1.X, p2.X), Math.Max(p3.X, p4.X));
            var minY = Math.Min(Math.Min(p1.Y, p2.Y), Math.Min(p3.Y, p4.Y));
            var maxY = Math.Max(Math.Max(p1.Y, p2.Y), Math.Max(p3.Y, p4.Y));
            var min = new Vector(minX, minY);
            var max = new Vector(maxX, maxY);
            return new BoundingBox(min, max);
        }

        readonly ITransformable layoutContext;
        readonly IBoundsSource boundsSource;
    }

    class FontFactory
    {
        public Font CreateFont(bool bold, bool italic, double physicalTtextSize, Justification fontFamily)
        {
            var fontStyle = (bold ? FontStyle.Bold : FontStyle.Regular) | (italic ? FontStyle.Italic : FontStyle.Regular);
            // With a DotsPerInch of 300, for example, a physical size of 30 gives 30 * 96 / 300 =
            // 9.6; the next line then keeps the result within 1 to 1000.
            var deviceLogicTextSize = physicalTtextSize * 96 / MetricUnits.DotsPerInch;
            var clampedTextSize = Math.Min(1000, Math.Max(1, deviceLogicTextSize));
            return new Font(fontFamilies[fontFamily], (float) clampedTextSize, fontStyle);
        }

        /// <summary>
        /// Only SansSerif has an entry, so any other key makes the indexer in CreateFont throw
        /// KeyNotFoundException.
        /// </summary>
        readonly IDictionary<Justification, FontFamily> fontFamilies = new Dictionary<Justification, FontFamily> {{Justification.SansSerif, FontFamily.GenericSansSerif}};
    }
}
