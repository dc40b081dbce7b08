using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using S4.Core;
using Vector = S4.Core.Point2D;
using s4dr;
using s4dti;
using s4dtg;
using s4dtgg;
using Geometry;
using SmoothingMode = System.Drawing.Drawing2D.SmoothingMode;
using InterpolationMode = System.Drawing.Drawing2D.InterpolationMode;

namespace App.Printing
{
    /// <summary>
    /// Renders the enabled visual objects onto a GDI+ surface. Each object is drawn as images
    /// first, then shapes, then texts, so texts end up above shapes and shapes above images.
    /// </summary>
    public class ObjectRenderer : IPainter
    {
        private static readonly FontFactory fontFactory = new FontFactory();

        private readonly ILayoutContext layoutContext;

        private readonly IEnumerable<onkb> visualObjects;

        public ObjectRenderer(ILayoutContext layoutContext, IEnumerable<onkb> visualObjects)
        {
            ArgumentGuard.ThrowIfNullNamed(layoutContext, "modelScreenTransformation");
            ArgumentGuard.ThrowIfNullNamed(visualObjects, "visuObjContainer");
            this.layoutContext = layoutContext;
            this.visualObjects = visualObjects;
        }

        public void Paint(Graphics graphics)
        {
            graphics.PageUnit = GraphicsUnit.Pixel;
            // Objects whose ewod is null are skipped entirely.
            foreach (onkb item in from o in this.visualObjects
                                  where o.ewod
                                  select o)
            {
                this.PaintObject(item, graphics);
            }
        }

        private void PaintObject(onkb visualObject, Graphics graphics)
        {
            this.DrawImages(visualObject, graphics);
            this.DrawShapes(visualObject, graphics);
            this.DrawTexts(visualObject, graphics);
        }

        private void DrawImages(onkb visualObject, Graphics graphics)
        {
            // The interpolation mode is set once per object, so every image of that object is
            // scaled with the same quality setting.
            graphics.InterpolationMode = ObjectRenderer.ToInterpolationMode(visualObject.ewod.leyv);
            foreach (epgv image in visualObject.ewod.lezi)
            {
                double width = this.layoutContext.sjyp(image.urge, visualObject.ewod.leza);
                double height = this.layoutContext.sjyp(image.urgf, visualObject.ewod.leza);
                Vector position = this.layoutContext.sjyq(image.urgg, visualObject.ewod, visualObject.ewod.leyz);
                // Shifts the anchor point to the rectangle's top-left corner. For example, with
                // clctr and a 40x20 image the shift is (-20, -10).
                switch (image.urgh)
                {
                    case ephm.ncora:
                        position += new Vector(0.0, 0.0 - height);
                        break;
                    case ephm.cnctr:
                        position += new Vector(0.0 - width / 2.0, 0.0 - height);
                        break;
                    case ephm.ncrte:
                        position += new Vector(0.0 - width, 0.0 - height);
                        break;
                    case ephm.ncenr:
                        position += new Vector(0.0, 0.0 - height / 2.0);
                        break;
                    case ephm.clctr:
                        position += new Vector(0.0 - width / 2.0, 0.0 - height / 2.0);
                        break;
                    case ephm.cenrt:
                        position += new Vector(0.0 - width, 0.0 - height / 2.0);
                        break;
                    case ephm.csest:
                        position += new Vector(0.0, 0.0);
                        break;
                    case ephm.cctop:
                        position += new Vector(0.0 - width / 2.0, 0.0);
                        break;
                    case ephm.csewt:
                        position += new Vector(0.0 - width, 0.0);
                        break;
                    default:
                        throw new Exception("Aligment value not supported");
                }
                Rectangle rect;
                // A coordinate or size beyond the Int32 range ends the loop, so this image and all
                // the images after it in the same object are not drawn.
                try
                {
                    rect = new Rectangle(Convert.ToInt32(Math.Round(position.X)), Convert.ToInt32(Math.Round(position.Y)), Convert.ToInt32(width), Convert.ToInt32(height));
                }
                catch (OverflowException)
                {
                    break;
                }
                int sourceWidth = image.urgd.Width;
                int sourceHeight = image.urgd.Height;
                ImageAttributes imageAttributes = new ImageAttributes();
                // A new ColorMatrix starts as the identity, so changing only Matrix33 scales the
                // alpha channel. A value of 0.5 draws the image at half opacity.
                ColorMatrix newColorMatrix = new ColorMatrix
                {
                    Matrix33 = (float)image.urgi
                };
                imageAttributes.SetColorMatrix(newColorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                graphics.DrawImage(image.urgd, rect, 0, 0, sourceWidth, sourceHeight, GraphicsUnit.Pixel, imageAttributes);
            }
        }

        private void DrawShapes(onkb visualObject, Graphics graphics)
        {
            graphics.SmoothingMode = ObjectRenderer.ToSmoothingMode(visualObject.ewod.leyv);
            // One pen and one brush are shared across all shape kinds and recoloured for each
            // item.
            Pen pen = new Pen(Color.Black);
            SolidBrush brush = new SolidBrush(Color.Black);
            njki colorScheme = visualObject.ewod.leyw;
            // The order sets the stacking: fills, then gradients, then lines, with polygons on
            // top.
            this.DrawFills(visualObject, graphics, brush, colorScheme);
            this.DrawGradients(visualObject, graphics);
            this.DrawLines(visualObject, graphics, pen, colorScheme);
            this.DrawPolygons(visualObject, graphics, pen, colorScheme, brush);
        }

        private void DrawLines(onkb visualObject, Graphics graphics, Pen pen, njki colorScheme)
        {
            foreach (epha line in visualObject.ewod)
            {
                cjmn color = line.wvqu;
                ephl lineStyle = line.wvqs;
                IReadOnlyList<Vector> points = line.wvqq;
                double lineWidth = line.wvqr;
                pen.Color = color.xogo[colorScheme];
                double screenWidth = this.layoutContext.sjyp(lineWidth, visualObject.ewod.leyy);
                pen.Width = (float)screenWidth;
                pen.DashStyle = ObjectRenderer.ToDashStyle(lineStyle);
                PointF[] screenPoints = new PointF[points.Count];
                for (int i = 0; i < points.Count; i++)
                {
                    Vector screenPoint = ObjectRenderer.TransformPoint(visualObject, this.layoutContext, points[i]);
                    screenPoints[i] = new PointF((float)screenPoint.X, (float)screenPoint.Y);
                }
                if (ObjectRenderer.IsDrawable(screenPoints))
                {
                    // Path point type 1 marks every point as a straight-line segment, so the path
                    // is an open polyline through all the points.
                    GraphicsPath path = new GraphicsPath(screenPoints, Enumerable.ToArray(Enumerable.Repeat((byte)1, screenPoints.Length)));
                    graphics.DrawPath(pen, path);
                }
            }
        }

        private void DrawPolygons(onkb visualObject, Graphics graphics, Pen pen, njki colorScheme, SolidBrush brush)
        {
            foreach (epgy polygon in visualObject.ewod)
            {
                cjmn fillColor = polygon.egpq;
                cjmn lineColor = polygon.egpr;
                ephl lineStyle = polygon.egpo;
                fwob corners = polygon.egpm;
                double lineWidth = polygon.egpn;
                pen.Color = lineColor.xogo[colorScheme];
                double screenWidth = this.layoutContext.sjyp(lineWidth, visualObject.ewod.leyy);
                pen.Width = (float)screenWidth;
                brush.Color = fillColor.xogo[colorScheme];
                pen.DashStyle = ObjectRenderer.ToDashStyle(lineStyle);
                // The array is one slot larger so the first corner can be repeated at the end,
                // which closes the outline before CloseFigure is called.
                PointF[] screenPoints = new PointF[corners.oiaf + 1];
                byte[] pointTypes = new byte[corners.oiaf + 1];
                for (int i = 0; i < corners.oiaf; i++)
                {
                    Vector corner = corners[i];
                    Vector screenPoint = ObjectRenderer.TransformPoint(visualObject, this.layoutContext, corner);
                    screenPoints[i] = new PointF((float)screenPoint.X, (float)screenPoint.Y);
                    pointTypes[i] = 1;
                }
                // This reads screenPoints[0], so a polygon with zero corners throws
                // IndexOutOfRangeException here.
                screenPoints[corners.oiaf] = new PointF(screenPoints[0].X, screenPoints[0].Y);
                pointTypes[corners.oiaf] = 1;
                // Coordinates beyond ±1e9 are skipped rather than handed to GDI+.
                if (ObjectRenderer.IsDrawable(screenPoints))
                {
                    GraphicsPath graphicsPath = new GraphicsPath(screenPoints, pointTypes);
                    graphicsPath.CloseFigure();
                    graphics.FillPath(brush, graphicsPath);
                    graphics.DrawPath(pen, graphicsPath);
                }
            }
        }

        private void DrawGradients(onkb visualObject, Graphics graphics)
        {
            foreach (epgw gradient in visualObject.ewod)
            {
                fwob corners = gradient.whew;
                PointF[] screenPoints = ObjectRenderer.TransformPoints(visualObject.ewod, visualObject.ewod.leyz, this.layoutContext, corners);
                if (ObjectRenderer.IsDrawable(screenPoints))
                {
                    IList<cjmn> colors = gradient.whex;
                    // The brush comes back null when GDI+ rejects the point set, and the gradient
                    // is then skipped.
                    PathGradientBrush pathGradientBrush = ObjectRenderer.CreateGradientBrush(screenPoints, colors);
                    if (pathGradientBrush != null)
                    {
                        GraphicsPath path = new GraphicsPath(screenPoints, Enumerable.ToArray(Enumerable.Repeat((byte)1, screenPoints.Length)));
                        graphics.FillPath(pathGradientBrush, path);
                    }
                }
            }
        }

        private void DrawFills(onkb visualObject, Graphics graphics, SolidBrush brush, njki colorScheme)
        {
            foreach (epgx fill in visualObject.ewod)
            {
                brush.Color = fill.tbup.xogo[colorScheme];
                fwob corners = fill.tbuo;
                PointF[] screenPoints = ObjectRenderer.TransformPoints(visualObject.ewod, visualObject.ewod.leyz, this.layoutContext, corners);
                if (ObjectRenderer.IsDrawable(screenPoints))
                {
                    GraphicsPath path = new GraphicsPath(screenPoints, Enumerable.ToArray(Enumerable.Repeat((byte)1, screenPoints.Length)));
                    graphics.FillPath(brush, path);
                }
            }
        }

        private void DrawTexts(onkb visualObject, Graphics graphics)
        {
            graphics.SmoothingMode = ObjectRenderer.ToSmoothingMode(visualObject.ewod.leyv);
            SolidBrush solidBrush = new SolidBrush(Color.Black);
            // The transform is captured once, so each text either gets a fresh rotation or goes
            // back to this original.
            Matrix originalTransform = graphics.Transform.Clone();
            foreach (Pair<ephd, int> item in from o in ((IEnumerable<ephd>)visualObject.ewod).Select((ephd o, int i) => new Pair<ephd, int>(o, i))
                                             where visualObject.ewod[o.Second]
                                             select o)
            {
                ephd text = item.First;
                Vector position = this.layoutContext.sjyq(text.rpcq, visualObject.ewod, visualObject.ewod.leyz);
                // Rotation is applied only for texts flagged rpct and when the angle is not zero.
                // The angle is in radians and is negated into degrees, so 0.5 becomes about
                // -28.6°.
                if (text.rpct && Math.Abs(visualObject.ewod.leyx.wnhp.ocyl) > double.Epsilon)
                {
                    Matrix rotation = new Matrix();
                    rotation.RotateAt((float)((0.0 - visualObject.ewod.leyx.wnhp.ocyl) / Math.PI * 180.0), new PointF((float)position.X, (float)position.Y));
                    // The rotation matrix replaces the existing transform entirely rather than
                    // being composed with it.
                    graphics.Transform = rotation;
                }
                else
                {
                    graphics.Transform = originalTransform;
                }
                solidBrush.Color = text.rpcm.xogo[visualObject.ewod.leyw];
                // This returns bounds per unit of font size, which are then multiplied by the
                // screen font size. A box at size 1 scaled by 12 gives the box at size 12.
                BoundingBox unitBounds = new TextMeasurer().MeasureText(text);
                double fontSize = this.layoutContext.sjyp(text.rpcr, visualObject.ewod.lezb);
                BoundingBox bounds = ObjectRenderer.ScaleBounds(unitBounds, fontSize);
                Font font = ObjectRenderer.fontFactory.CreateFont(text.rpco, text.rpcp, fontSize, text.rpcn);
                // The left edge and the top edge of the scaled box offset the anchor, so the text
                // sits according to its alignment.
                graphics.DrawString(text.rpcl, font, solidBrush, new PointF((float)position.X + (float)bounds.nwfn.X, (float)position.Y - (float)bounds.nwfo.Y));
            }
            // The original transform is restored so that later drawing is not rotated.
            graphics.Transform = originalTransform;
        }

        private static BoundingBox ScaleBounds(BoundingBox bounds, double factor)
        {
            return new BoundingBox(new Vector(bounds.nwfn.X, bounds.nwfn.Y) * factor, new Vector(bounds.nwfo.X, bounds.nwfo.Y) * factor);
        }

        private static Vector TransformPoint(onkb visualObject, ILayoutContext layoutContext, Vector point)
        {
            // The routing depends on lezj combined with the coordinate system. Any combination not
            // matched here falls back to sjyq.
            bool flag = visualObject.ewod.lezj;
            bool flag2 = !flag;
            if (flag2 && visualObject.ewod.leyz == ephj.plPoint2D)
            {
                return layoutContext.sjyr(point, visualObject.ewod);
            }
            if (flag && visualObject.ewod.leyz == ephj.csPoint2D)
            {
                return layoutContext.sjys(point, visualObject.ewod);
            }
            if (flag2 && visualObject.ewod.leyz == ephj.unWidget)
            {
                return layoutContext.sjyt(point, visualObject.ewod);
            }
            return layoutContext.sjyq(point, visualObject.ewod, visualObject.ewod.leyz);
        }

        private static bool IsDrawable(PointF[] points)
        {
            // The ±1e9 limit keeps far out-of-range coordinates away from GDI+ drawing calls. An
            // empty array counts as drawable.
            return points.All((PointF p) => p.X >= -1E+09 && p.X <= 1E+09 && p.Y >= -1E+09 && p.Y <= 1E+09);
        }

        private static PathGradientBrush CreateGradientBrush(PointF[] points, IList<cjmn> colors)
        {
            PathGradientBrush pathGradientBrush;
            try
            {
                // GDI+ reports an invalid point set, for example one with fewer than two points,
                // as OutOfMemoryException.
                pathGradientBrush = new PathGradientBrush(points);
            }
            catch (OutOfMemoryException)
            {
                return null;
            }
            // The centre is placed on the first corner, which takes the first color. The surround
            // colors line up with the points by index.
            pathGradientBrush.CenterPoint = points[0];
            pathGradientBrush.CenterColor = colors[0].xogm;
            pathGradientBrush.SurroundColors = colors.Select((cjmn c) => c.xogm).ToArray();
            return pathGradientBrush;
        }

        private static PointF[] TransformPoints(fwod container, ephj coordinateSystem, ILayoutContext layoutContext, fwob corners)
        {
            PointF[] array = new PointF[corners.oiaf];
            for (int i = 0; i < corners.oiaf; i++)
            {
                Vector corner = corners[i];
                Vector screenPoint = layoutContext.sjyq(corner, container, coordinateSystem);
                array[i] = new PointF((float)screenPoint.X, (float)screenPoint.Y);
            }
            return array;
        }

        /// <summary>
        /// prod gives default smoothing and dbg gives anti-aliasing. Any other value throws an
        /// exception.
        /// </summary>
        private static SmoothingMode ToSmoothingMode(ephi quality)
        {
            switch (quality)
            {
                case ephi.prod:
                    return SmoothingMode.Default;
                case ephi.dbg:
                    return SmoothingMode.HighQuality;
                default:
                    throw new Exception("Unknown RenderQuality-setting.");
            }
        }

        /// <summary>
        /// prod uses nearest-neighbour scaling and dbg uses bilinear. Any other value throws an
        /// exception.
        /// </summary>
        private static InterpolationMode ToInterpolationMode(ephi quality)
        {
            switch (quality)
            {
                case ephi.prod:
                    return InterpolationMode.NearestNeighbor;
                case ephi.dbg:
                    return InterpolationMode.Bilinear;
                default:
                    throw new Exception("Unknown RenderQuality-setting.");
            }
        }

        private static DashStyle ToDashStyle(ephl lineStyle)
        {
            switch (lineStyle)
            {
                case ephl.sold:
                    return DashStyle.Solid;
                case ephl.dot:
                    return DashStyle.Dot;
                case ephl.dash:
                    return DashStyle.Dash;
                case ephl.daDo:
                    return DashStyle.DashDot;
                default:
                    throw new ArgumentOutOfRangeException(nameof(lineStyle));
            }
        }
    }
}
