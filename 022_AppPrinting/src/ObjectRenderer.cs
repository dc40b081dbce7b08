/*
 * Paints a sequence of layout nodes onto a GDI+ Graphics in pixel units, mapping each node's model
 * geometry through a shared ITransformable. Paint takes the nodes that pass the IsClickable filter
 * and draws each in three layers: images, then shapes, then labels, so later layers cover earlier
 * ones. Shapes are drawn as area fills, gradients, lines and then outlined polygons. These share
 * one pen and one brush that are recolored per item from the node's highlight state. Points go
 * through ApplyRule, or for lines and polygons through TransformPoint's routing, and an item with
 * any coordinate beyond ±1e9 is skipped. Labels are placed from TextMeasurer bounds scaled to the
 * screen font size.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using S4.Core;
using Vector = S4.Core.Point2D;
using Highlighting;
using s4dti;
using s4dtg;
using ChartEditor;
using Geometry;
using ITransformable = ChartEditor.ITransformable;
using SmoothingMode = System.Drawing.Drawing2D.SmoothingMode;
using FillMode = s4dtg.FillMode;
using Rectangle = System.Drawing.Rectangle;
using InterpolationMode = System.Drawing.Drawing2D.InterpolationMode;

namespace App.Printing
{
    /// <summary>
    /// Paint leaves the Graphics with pixel page units and with the smoothing and interpolation
    /// modes of the last node drawn.
    /// </summary>
    public class ObjectRenderer : IPainter
    {
        /// <summary>
        /// Static, so one FontFactory serves every renderer instance; each font it returns is
        /// disposed by DrawTexts after its label is drawn.
        /// </summary>
        private static readonly FontFactory fontFactory = new FontFactory();

        /// <summary>
        /// Converts model points, sizes and line widths to screen pixels for every drawing step.
        /// </summary>
        private readonly ITransformable layoutContext;

        /// <summary>
        /// Held as given and enumerated again on every Paint call, so a live collection is drawn
        /// with its current contents.
        /// </summary>
        private readonly IEnumerable<LayoutNode> visualObjects;

        public ObjectRenderer(ITransformable layoutContext, IEnumerable<LayoutNode> visualObjects)
        {
            ArgumentGuard.ThrowIfNullNamed(layoutContext, "modelScreenTransformation");
            ArgumentGuard.ThrowIfNullNamed(visualObjects, "visuObjContainer");
            this.layoutContext = layoutContext;
            this.visualObjects = visualObjects;
        }

        public void Paint(Graphics graphics)
        {
            // Pixel page units make Graphics coordinates match the pixel values produced by the
            // layout context.
            graphics.PageUnit = GraphicsUnit.Pixel;
            // Objects that are hidden, or below a hidden parent, are skipped entirely.
            foreach (LayoutNode item in from o in this.visualObjects
                                  where o.IsClickable
                                  select o)
            {
                this.PaintObject(item, graphics);
            }
        }

        private void PaintObject(LayoutNode visualObject, Graphics graphics)
        {
            // This order sets the stacking: images at the bottom, shapes over them, texts on top.
            this.DrawImages(visualObject, graphics);
            this.DrawShapes(visualObject, graphics);
            this.DrawTexts(visualObject, graphics);
        }

        private void DrawImages(LayoutNode visualObject, Graphics graphics)
        {
            // Applies to every image of this node; an unknown Quality throws here even when the
            // node has no images.
            graphics.InterpolationMode = ObjectRenderer.ToInterpolationMode(visualObject.Data.Quality);
            foreach (IImageItem image in visualObject.Data.Images)
            {
                // In data coordinates the picture spans its width across and its height up, each at
                // its own axis' factor (a stretched view scales the two differently).
                bool inData = visualObject.Data.ImageSizeUnit == Alignment2.Data;
                double width = inData ? image.Width * this.layoutContext.Width : this.layoutContext.ScaleValue(image.Width, visualObject.Data.ImageSizeUnit);
                double height = inData ? image.Height * this.layoutContext.Height : this.layoutContext.ScaleValue(image.Height, visualObject.Data.ImageSizeUnit);
                // The anchor is mapped in the node's point unit; the switch below shifts it by the
                // image size to the top-left corner that Rectangle needs.
                Vector position = this.layoutContext.ApplyRule(image.Position, visualObject.Transform, visualObject.Data.PointUnit);
                // Example: cnctr with a 40×20 image anchored at (100, 50) moves the top-left to
                // (80, 30), so the anchor sits at the middle of the bottom edge.
                switch (image.Alignment)
                {
                    case LabelPosition.ncora:
                        position += new Vector(0.0, 0.0 - height);
                        break;
                    case LabelPosition.cnctr:
                        position += new Vector(0.0 - width / 2.0, 0.0 - height);
                        break;
                    case LabelPosition.ncrte:
                        position += new Vector(0.0 - width, 0.0 - height);
                        break;
                    case LabelPosition.ncenr:
                        position += new Vector(0.0, 0.0 - height / 2.0);
                        break;
                    case LabelPosition.clctr:
                        position += new Vector(0.0 - width / 2.0, 0.0 - height / 2.0);
                        break;
                    case LabelPosition.cenrt:
                        position += new Vector(0.0 - width, 0.0 - height / 2.0);
                        break;
                    case LabelPosition.csest:
                        position += new Vector(0.0, 0.0);
                        break;
                    case LabelPosition.cctop:
                        position += new Vector(0.0 - width / 2.0, 0.0);
                        break;
                    case LabelPosition.csewt:
                        position += new Vector(0.0 - width, 0.0);
                        break;
                    default:
                        throw new Exception("Aligment value not supported");
                }
                Rectangle rect;
                try
                {
                    // Position and size are rounded to whole pixels; a value outside the Int32
                    // range throws OverflowException.
                    rect = new Rectangle(Convert.ToInt32(Math.Round(position.X)), Convert.ToInt32(Math.Round(position.Y)), Convert.ToInt32(width), Convert.ToInt32(height));
                }
                catch (OverflowException)
                {
                    // break leaves the foreach, so this image and any later images of the node are
                    // not drawn.
                    break;
                }
                int sourceWidth = image.Image.Width;
                int sourceHeight = image.Image.Height;
                ImageAttributes imageAttributes = new ImageAttributes();
                // A new ColorMatrix is the identity, and Matrix33 scales alpha, so an Opacity of
                // 0.5 halves every pixel's alpha.
                ColorMatrix newColorMatrix = new ColorMatrix
                {
                    Matrix33 = (float)image.Opacity
                };
                imageAttributes.SetColorMatrix(newColorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                // The whole source bitmap, measured in its own pixels, is stretched into rect.
                graphics.DrawImage(image.Image, rect, 0, 0, sourceWidth, sourceHeight, GraphicsUnit.Pixel, imageAttributes);
                imageAttributes.Dispose();
            }
        }

        private void DrawShapes(LayoutNode visualObject, Graphics graphics)
        {
            graphics.SmoothingMode = ObjectRenderer.ToSmoothingMode(visualObject.Data.Quality);
            // One pen and one brush are reused by every shape kind below and recolored per item;
            // they are disposed only after all shapes are drawn.
            Pen pen = new Pen(Color.Black);
            SolidBrush brush = new SolidBrush(Color.Black);
            HighlightState colorScheme = visualObject.Data.Highlight;
            // Call order is paint order: fills first, then gradients, lines, and polygons on top.
            this.DrawFills(visualObject, graphics, brush, colorScheme);
            this.DrawGradients(visualObject, graphics);
            this.DrawLines(visualObject, graphics, pen, colorScheme);
            this.DrawPolygons(visualObject, graphics, pen, colorScheme, brush);
            pen.Dispose();
            brush.Dispose();
        }

        private void DrawLines(LayoutNode visualObject, Graphics graphics, Pen pen, HighlightState colorScheme)
        {
            foreach (IDrawable line in visualObject.Lines)
            {
                IPaint color = line.Color;
                FillMode lineStyle = line.Style;
                IReadOnlyList<Vector> points = line.Points;
                double lineWidth = line.Width;
                // The paint's Fill is indexed by highlight state, so each state can give the line
                // its own color.
                pen.Color = color.Fill[colorScheme];
                // Converted from the node's line-width unit to pixels before it is given to the
                // pen.
                double screenWidth = this.layoutContext.ScaleValue(lineWidth, visualObject.Data.LineWidthUnit);
                pen.Width = (float)screenWidth;
                pen.DashStyle = ObjectRenderer.ToDashStyle(lineStyle);
                PointF[] screenPoints = new PointF[points.Count];
                for (int i = 0; i < points.Count; i++)
                {
                    // Line points go through TransformPoint, whereas fills and gradients always
                    // use ApplyRule.
                    Vector screenPoint = ObjectRenderer.TransformPoint(visualObject, this.layoutContext, points[i]);
                    screenPoints[i] = new PointF((float)screenPoint.X, (float)screenPoint.Y);
                }
                // A single point beyond ±1e9 pixels drops the whole line.
                if (ObjectRenderer.IsDrawable(screenPoints))
                {
                    // Every point is typed 1, a line point, so the path is an open polyline
                    // through the points in order.
                    GraphicsPath path = new GraphicsPath(screenPoints, Enumerable.ToArray(Enumerable.Repeat((byte)1, screenPoints.Length)));
                    graphics.DrawPath(pen, path);
                    path.Dispose();
                }
            }
        }

        private void DrawPolygons(LayoutNode visualObject, Graphics graphics, Pen pen, HighlightState colorScheme, SolidBrush brush)
        {
            foreach (Arrow polygon in visualObject.Arrows)
            {
                IPaint fillColor = polygon.Fill;
                IPaint lineColor = polygon.Outline;
                FillMode lineStyle = polygon.Style;
                PathGeometry corners = polygon.Corners;
                double lineWidth = polygon.Width;
                pen.Color = lineColor.Fill[colorScheme];
                double screenWidth = this.layoutContext.ScaleValue(lineWidth, visualObject.Data.LineWidthUnit);
                pen.Width = (float)screenWidth;
                brush.Color = fillColor.Fill[colorScheme];
                pen.DashStyle = ObjectRenderer.ToDashStyle(lineStyle);
                // One slot more than the corners, because the last point repeats the first to
                // close the outline; a triangle yields four points.
                PointF[] screenPoints = new PointF[corners.Count + 1];
                byte[] pointTypes = new byte[corners.Count + 1];
                for (int i = 0; i < corners.Count; i++)
                {
                    Vector corner = corners[i];
                    Vector screenPoint = ObjectRenderer.TransformPoint(visualObject, this.layoutContext, corner);
                    screenPoints[i] = new PointF((float)screenPoint.X, (float)screenPoint.Y);
                    pointTypes[i] = 1;
                }
                screenPoints[corners.Count] = new PointF(screenPoints[0].X, screenPoints[0].Y);
                pointTypes[corners.Count] = 1;
                if (ObjectRenderer.IsDrawable(screenPoints))
                {
                    GraphicsPath graphicsPath = new GraphicsPath(screenPoints, pointTypes);
                    graphicsPath.CloseFigure();
                    // The fill is painted before the outline so the outline stays visible over it.
                    graphics.FillPath(brush, graphicsPath);
                    graphics.DrawPath(pen, graphicsPath);
                    graphicsPath.Dispose();
                }
            }
        }

        private void DrawGradients(LayoutNode visualObject, Graphics graphics)
        {
            foreach (IGradientArea gradient in visualObject.Gradients)
            {
                PathGeometry corners = gradient.Area;
                // Gradient corners always map through ApplyRule in the node's point unit.
                PointF[] screenPoints = ObjectRenderer.TransformPoints(visualObject.Transform, visualObject.Data.PointUnit, this.layoutContext, corners);
                if (ObjectRenderer.IsDrawable(screenPoints))
                {
                    IList<IPaint> colors = gradient.Paints;
                    // A null brush means GDI+ rejected the points, and the gradient is skipped.
                    PathGradientBrush pathGradientBrush = ObjectRenderer.CreateGradientBrush(screenPoints, colors);
                    if (pathGradientBrush != null)
                    {
                        GraphicsPath path = new GraphicsPath(screenPoints, Enumerable.ToArray(Enumerable.Repeat((byte)1, screenPoints.Length)));
                        graphics.FillPath(pathGradientBrush, path);
                        path.Dispose();
                        pathGradientBrush.Dispose();
                    }
                }
            }
        }

        private void DrawFills(LayoutNode visualObject, Graphics graphics, SolidBrush brush, HighlightState colorScheme)
        {
            foreach (IAreaShape fill in visualObject.Areas)
            {
                brush.Color = fill.Color.Fill[colorScheme];
                PathGeometry corners = fill.Area;
                // Areas with any point beyond ±1e9 are skipped, as lines are.
                PointF[] screenPoints = ObjectRenderer.TransformPoints(visualObject.Transform, visualObject.Data.PointUnit, this.layoutContext, corners);
                if (ObjectRenderer.IsDrawable(screenPoints))
                {
                    GraphicsPath path = new GraphicsPath(screenPoints, Enumerable.ToArray(Enumerable.Repeat((byte)1, screenPoints.Length)));
                    graphics.FillPath(brush, path);
                    path.Dispose();
                }
            }
        }

        private void DrawTexts(LayoutNode visualObject, Graphics graphics)
        {
            graphics.SmoothingMode = ObjectRenderer.ToSmoothingMode(visualObject.Data.Quality);
            SolidBrush solidBrush = new SolidBrush(Color.Black);
            // Graphics.Transform returns a copy, so this saved matrix can be restored after the
            // loop and then disposed.
            Matrix originalTransform = graphics.Transform;
            TextMeasurer measurer = new TextMeasurer();
            // Each label is paired with its index so that only labels whose ActiveStates entry at
            // the same index is true get drawn.
            foreach (Pair<ILabel, int> item in from o in visualObject.Labels.Select((ILabel o, int i) => new Pair<ILabel, int>(o, i))
                                             where visualObject.ActiveStates[o.Second]
                                             select o)
            {
                ILabel text = item.First;
                Vector position = this.layoutContext.ApplyRule(text.Position, visualObject.Transform, visualObject.Data.PointUnit);
                // Rotation is applied only for texts flagged Rotates and when the angle is not zero.
                // The angle is in radians and is negated into degrees, so 0.5 becomes about
                // -28.6°.
                if (text.Rotates && Math.Abs(visualObject.Data.Layout.Frame.Angle) > double.Epsilon)
                {
                    // The rotation replaces the Graphics transform rather than combining with it,
                    // and turns about the label's anchor. It can be disposed right after
                    // assignment because the setter keeps its own copy.
                    Matrix rotation = new Matrix();
                    rotation.RotateAt((float)((0.0 - visualObject.Data.Layout.Frame.Angle) / Math.PI * 180.0), new PointF((float)position.X, (float)position.Y));
                    graphics.Transform = rotation;
                    rotation.Dispose();
                }
                else
                {
                    // A non-rotating label gets the saved transform back, which undoes any
                    // rotation left by the previous label.
                    graphics.Transform = originalTransform;
                }
                solidBrush.Color = text.Color.Fill[visualObject.Data.Highlight];
                // These bounds are for font size 1 with the anchor at the origin; the next lines
                // scale them to the screen font size.
                BoundingBox unitBounds = measurer.MeasureText(text);
                double fontSize = this.layoutContext.ScaleValue(text.Size, visualObject.Data.TextSizeUnit);
                BoundingBox bounds = ObjectRenderer.ScaleBounds(unitBounds, fontSize);
                Font font = ObjectRenderer.fontFactory.CreateFont(text.Bold, text.Italic, fontSize, text.Font);
                // Example: for ncora, a 50×12 measurement at size 10 gives unit bounds
                // (0,0)-(5,1.2), and at fontSize 20 these become (0,0)-(100,24). The string then
                // starts 24 pixels above the anchor, so its bottom edge lands on it.
                graphics.DrawString(text.Text, font, solidBrush, new PointF((float)position.X + (float)bounds.Min.X, (float)position.Y - (float)bounds.Max.Y));
                font.Dispose();
            }
            graphics.Transform = originalTransform;
            originalTransform.Dispose();
            solidBrush.Dispose();
            measurer.Dispose();
        }

        private static BoundingBox ScaleBounds(BoundingBox bounds, double factor)
        {
            // Both corners are multiplied by the factor, so (-2.5,0)-(2.5,1.2) at 20 becomes
            // (-50,0)-(50,24).
            return new BoundingBox(new Vector(bounds.Min.X, bounds.Min.Y) * factor, new Vector(bounds.Max.X, bounds.Max.Y) * factor);
        }

        private static Vector TransformPoint(LayoutNode visualObject, ITransformable layoutContext, Vector point)
        {
            // The routing depends on lezj combined with the coordinate system. Any combination not
            // matched here falls back to ApplyRule.
            bool flag = visualObject.Data.lezj;
            bool flag2 = !flag;
            // Non-lezj physical points use Align, lezj data points use Distribute, and non-lezj
            // pixel points use Stretch.
            if (flag2 && visualObject.Data.PointUnit == Alignment2.Physical)
            {
                return layoutContext.Align(point, visualObject.Transform);
            }
            if (flag && visualObject.Data.PointUnit == Alignment2.Data)
            {
                return layoutContext.Distribute(point, visualObject.Transform);
            }
            if (flag2 && visualObject.Data.PointUnit == Alignment2.Pixel)
            {
                return layoutContext.Stretch(point, visualObject.Transform);
            }
            return layoutContext.ApplyRule(point, visualObject.Transform, visualObject.Data.PointUnit);
        }

        private static bool IsDrawable(PointF[] points)
        {
            // Each coordinate must lie within ±1e9; an empty array passes because All is true when
            // there are no elements.
            return points.All((PointF p) => p.X >= -1E+09 && p.X <= 1E+09 && p.Y >= -1E+09 && p.Y <= 1E+09);
        }

        private static PathGradientBrush CreateGradientBrush(PointF[] points, IList<IPaint> colors)
        {
            PathGradientBrush pathGradientBrush;
            try
            {
                // GDI+ can report a rejected point array as OutOfMemoryException; in that case
                // null is returned and the caller skips the gradient.
                pathGradientBrush = new PathGradientBrush(points);
            }
            catch (OutOfMemoryException)
            {
                return null;
            }
            // The first corner is the centre and takes the first paint's color, so colors must
            // hold at least one entry.
            pathGradientBrush.CenterPoint = points[0];
            pathGradientBrush.CenterColor = colors[0].Color;
            // Surround colors follow the path points in order, one for each paint.
            pathGradientBrush.SurroundColors = colors.Select((IPaint c) => c.Color).ToArray();
            return pathGradientBrush;
        }

        private static PointF[] TransformPoints(IMapping container, Alignment2 coordinateSystem, ITransformable layoutContext, PathGeometry corners)
        {
            PointF[] array = new PointF[corners.Count];
            for (int i = 0; i < corners.Count; i++)
            {
                Vector corner = corners[i];
                Vector screenPoint = layoutContext.ApplyRule(corner, container, coordinateSystem);
                array[i] = new PointF((float)screenPoint.X, (float)screenPoint.Y);
            }
            return array;
        }

        private static SmoothingMode ToSmoothingMode(RenderQuality quality)
        {
            // prod gives default smoothing and dbg gives high quality; any other value throws out
            // of Paint.
            switch (quality)
            {
                case RenderQuality.prod:
                    return SmoothingMode.Default;
                case RenderQuality.dbg:
                    return SmoothingMode.HighQuality;
                default:
                    throw new Exception("Unknown RenderQuality-setting.");
            }
        }

        private static InterpolationMode ToInterpolationMode(RenderQuality quality)
        {
            // prod uses nearest-neighbor scaling and dbg uses bilinear; any other value throws.
            switch (quality)
            {
                case RenderQuality.prod:
                    return InterpolationMode.NearestNeighbor;
                case RenderQuality.dbg:
                    return InterpolationMode.Bilinear;
                default:
                    throw new Exception("Unknown RenderQuality-setting.");
            }
        }

        private static DashStyle ToDashStyle(FillMode lineStyle)
        {
            // Shared by lines and polygon outlines; a FillMode without a dash pattern here throws.
            switch (lineStyle)
            {
                case FillMode.sold:
                    return DashStyle.Solid;
                case FillMode.dot:
                    return DashStyle.Dot;
                case FillMode.dash:
                    return DashStyle.Dash;
                case FillMode.daDo:
                    return DashStyle.DashDot;
                default:
                    throw new ArgumentOutOfRangeException(nameof(lineStyle));
            }
        }
    }
}
