/*
 * Renders the project's top view into bitmaps. RenderImage fills a white background, draws the
 * project's sound sources and audience areas through a matrix that flips the Y axis, overlays the
 * rendered quads image and then numbers each sound source. CreateImage first widens the project
 * bounds so they match the bitmap's aspect ratio. CreateDefaultImage instead starts from the
 * unit's bitmap with the current viewport channel's quads and adds a black frame. When mapping is
 * shown, DrawTopviewExtras replaces the result with a bitmap that has a 50-pixel legend strip on
 * its right.
 */
using Charting;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Licensing
{
    /// <summary>
    /// Helper class, which draws overlays over topview
    /// </summary>
    internal class ProjectImageRenderer
    {
        private readonly ProjectModel project;
        private readonly ImageSource unit;
        /// <summary>
        /// Supplies the legend and the HasTvData flag that decides whether the legend strip gets
        /// any content.
        /// </summary>
        private readonly ChartRangeManager quads;
        /// <summary>
        /// Supplies the TopView data and the sound-source visual that both quad renderers draw.
        /// </summary>
        private readonly IValueLink lines;
        private readonly IChannelSource viewport;
        private readonly s4dti.IPaint topviewQuadColorOutline;
        private readonly s4dti.IPaint topviewQuadColorOutlineMap;

        public ProjectImageRenderer(ProjectModel pproject, ImageSource punit, ChartRangeManager pquads, IValueLink plines, IChannelSource pviewport,
            s4dti.IPaint topviewQuadColorOutline, s4dti.IPaint topviewQuadColorOutlineMap)
        {
            project = pproject;
            unit = punit;
            quads = pquads;
            lines = plines;
            viewport = pviewport;
            this.topviewQuadColorOutline = topviewQuadColorOutline;
            this.topviewQuadColorOutlineMap = topviewQuadColorOutlineMap;
        }

        /// <summary>
        /// Get TopView as a bitmap
        /// </summary>
        /// <param name="width">requested bitmap width</param>
        /// <param name="height">requested bitmap height</param>
        /// <returns>
        /// Bitmap containing TopView image
        /// </returns>
        public Bitmap CreateImage(int width, int height)
        {
            // When mapping is shown, the plan is rendered 50 pixels narrower, because the legend
            // strip is appended to the right.
            var topview = RenderImage(IsMappingShown ? width - 50 : width, height, GetTopViewArea(width, height));
            // The bitmap is passed by ref because the method may dispose it and swap in a wider
            // one. For example, with width 800 and mapping shown, the plan is 750 wide and the
            // 50-pixel legend brings the result back to 800.
            DrawTopviewExtras(ref topview);

            return topview;
        }

        /// <summary>
        /// Extras are added before the frame, so the black frame also encloses the legend strip.
        /// </summary>
        public Bitmap CreateDefaultImage()
        {
            var bmp = CreateViewportImage();
            DrawTopviewExtras(ref bmp);
            DrawFrame(bmp);
            return bmp;
        }

        private static void DrawFrame(Bitmap image)
        {
            using (var g = Graphics.FromImage(image))
            {
                // Frame
                using (var pen = new Pen(Color.Black, 1))
                    g.DrawRectangle(pen, 0, 0, image.Width - 1, image.Height - 1);
            }
        }

        private Bitmap CreateViewportImage()
        {
            var rbmp = unit.CreateBitmap();
            DrawViewportQuads(rbmp);
            return rbmp;
        }

        /// <summary>
        /// Mapping counts as shown only when at least one sound source and one audience area exist
        /// and the mapping setting is on.
        /// </summary>
        private bool IsMappingShown => !project.State.SoundSources.Count.Equals(0)
                                         && !project.State.AudienceAreas.Count.Equals(0)
                                         && MainForm.Settings2.MappingSettingsMappingOn;

        /// <summary>
        /// Pads the project bounds by 10% on each side, then enlarges one dimension around its
        /// centre so the area's aspect ratio matches the bitmap. Example: bounds (0,0,100,50)
        /// become (-10,-5,120,60). For an 800x600 plan the scales are 0.15 and 0.1, so the height
        /// grows by 60*0.15/0.1-60 = 30 to 90 and Y moves to -20. Both scales are then 0.15, so the
        /// image is not distorted.
        /// </summary>
        private RectangleF GetTopViewArea(int width, int height)
        {
            var bounds = project.State.GetBounds();
            bounds.X -= bounds.Width * 0.1f;
            bounds.Y -= bounds.Height * 0.1f;
            bounds.Width *= 1.2f;
            bounds.Height *= 1.2f;

            // The width scale uses the narrowed plan width, so it matches the bitmap that
            // RenderImage gets from CreateImage.
            var bWidthScale = bounds.Width / (IsMappingShown ? width - 50 : width);
            var bHeightScale = bounds.Height / height;

            if (bWidthScale > bHeightScale)
            {
                var delta = bounds.Height * bWidthScale / bHeightScale - bounds.Height;
                bounds.Height += delta;
                bounds.Y -= delta / 2.0f;
            }
            else if (bWidthScale < bHeightScale)
            {
                var delta = bounds.Width * bHeightScale / bWidthScale - bounds.Width;
                bounds.Width += delta;
                bounds.X -= delta / 2.0f;
            }

            return bounds;
        }

        /// <summary>
        /// Does nothing unless mapping is shown. Otherwise it disposes the incoming bitmap, so a
        /// caller must not keep another reference to it.
        /// </summary>
        private void DrawTopviewExtras(ref Bitmap topview)
        {
            if (!IsMappingShown) return;

            // The legend is as tall as the plan, so the combined bitmap keeps the plan's height.
            var da = this.CreateLegendImage(50, topview.Height);
            var dab = new Bitmap(topview.Width + 50, topview.Height);
            var dabg = Graphics.FromImage(dab);

            dabg.DrawImage(topview, 0, 0);
            dabg.DrawImage(da, topview.Width, 0);
            dabg.Dispose();

            da.Dispose();
            topview.Dispose();

            topview = dab;
        }

        /// <summary>
        /// Always returns a white strip. The legend is drawn onto it only when mapping is shown and
        /// the quads hold top-view data.
        /// </summary>
        private Bitmap CreateLegendImage(int width, int height)
        {
            var topview = new Bitmap(width, height, PixelFormat.Format24bppRgb);
            using (var g = Graphics.FromImage(topview))
            {
                // Background
                using (var brush = new SolidBrush(Color.White))
                    g.FillRectangle(brush, -2, -2, width + 4, height + 4);


                // Distribution
                var mappingShown = project.State.SoundSources.Count > 0 &&
                            project.State.AudienceAreas.Count > 0 &&
                            MainForm.Settings2.MappingSettingsMappingOn;
                if (mappingShown && quads.HasTvData)
                {
                    quads.Legend.Draw(g, width, height);
                }   
            }

            return topview;
        }

        /// <summary>
        /// Renders exactly the caller's area, with no aspect correction and no legend strip.
        /// </summary>
        public Bitmap CreateImageForBounds(int width, int height, RectangleF topViewArea)
        {
            return RenderImage(width, height, topViewArea);
        }


        /// <summary>
        /// Creates topview bitmap instance depending on supplied bounds and renders the whole topview to it.
        /// The size of the image is fully depending on source bounds.
        /// </summary>
        /// <param name="width">Desired width of the image.</param>
        /// <param name="height">Desired height of the image.</param>
        /// <param name="topViewArea">Desired bounds to render.</param>
        /// <returns>Resulting bitmap.</returns>
        /// <exception cref="ArgumentException">Bitmaps of such size are not supported at the moment. One or more arguments are equal to 0.</exception>
        private Bitmap RenderImage(int width, int height, RectangleF topViewArea)
        {
            // The 24-bit format has no alpha channel, so the white fill below sets every pixel.
            // The flip matrix maps the area's top-left to (0,height), its top-right to
            // (width,height) and its bottom-left to (0,0), so larger project Y values appear
            // higher in the image.
            var topview = new Bitmap(width, height, PixelFormat.Format24bppRgb);

            // Prepare flip
            var flip = new System.Drawing.Drawing2D.Matrix(topViewArea, new[]
            {
                new PointF(0, height),
                new PointF(width, height),
                new PointF(0, 0)
            });

            // Prepare graphics for drawing
            using (var g = Graphics.FromImage(topview))
            {

                // Background
                using (var brush = new SolidBrush(Color.White))
                    g.FillRectangle(brush, -2, -2, width + 4, height + 4);

                // Draw system
                g.Transform = flip;

                // Only sound sources and audience areas are drawn, in project coordinates, through
                // the flip transform.
                project.Draw(new ViewPaintEventArgs(new PaintEventArgs(g, new Rectangle(0, 0, width, height)), false), new RectangleF(0, 0, width, height), DisplayOptions.SoundSources | DisplayOptions.AudienceAreas);

                // The transform is reset so the frame is drawn in pixel coordinates. The frame
                // uses width-1 and height-1 so its right and bottom edges fall inside the bitmap.
                g.Transform = new System.Drawing.Drawing2D.Matrix();

                g.DrawRectangle(Pens.Black, 0, 0, width - 1, height - 1);
            }

            // Draw map
            DrawQuads(topViewArea, topview);

            // Draw source numbers
            DrawSourceNumbers(topview, flip);

            return topview;
        }

        /// <summary>
        /// Renders the quads for the same area that was used for the flip, so the overlay lines up
        /// with the drawn project. It uses a transparent background and is drawn over the existing
        /// content.
        /// </summary>
        private void DrawQuads(RectangleF topViewArea, Bitmap topView)
        {
            //Creating rectangle bounds
            var bounds = new SideViewSpace();
            // The area's Left/Top and Right/Bottom corners become the two points of the render
            // bounds.
            bounds.Bounds.Set(new EventRunner.Point2D(topViewArea.Left, topViewArea.Top), new EventRunner.Point2D(topViewArea.Right, topViewArea.Bottom));

            using (var g = Graphics.FromImage(topView))
            {
                //Rendering image
                var quadsim = new SystemImageRenderer(lines.TopView, bounds, new List<s4dtg.IChartElement> {lines.SoundSourceVisual}).RenderSize(topView.Width, topView.Height, Color.Transparent);

                //Drawing rendered image
                g.DrawImage(quadsim, 0, 0);
                quadsim.Dispose();
            }
        }

        /// <summary>
        /// Draws the rendered quads of the current channel onto the image.
        /// </summary>
        /// <param name="g">Target image.</param>
        private void DrawViewportQuads(Bitmap g)
        {
            using (var graphics = Graphics.FromImage(g))
            {
                // Unlike DrawQuads, this renders the current viewport channel at the bitmap's
                // width and places the image at the origin.
                var qImage = new SystemImageRenderer(lines.TopView, viewport.Channel, new List<s4dtg.IChartElement> {lines.SoundSourceVisual}).RenderToWidth(g.Width, Color.Transparent);

                graphics.DrawImage(qImage, 0, 0);
                qImage.Dispose();
            }
        }


        /// <summary>
        /// Draws the number of each sound source onto the image.
        /// </summary>
        /// <param name="g">Target image.</param>
        /// <param name="mapping">Transformation matrix from project coordinates to image coordinates.</param>
        private void DrawSourceNumbers(Bitmap g, System.Drawing.Drawing2D.Matrix mapping)
        {
            using (var graphics = Graphics.FromImage(g))
            {               
                graphics.Transform = mapping;
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;

                // Elements[0] is the transform's X scale in pixels per project unit, so its
                // reciprocal converts pixels to project units. For an area 120 units wide in 800
                // pixels, the scale is about 6.67, tp is 0.15, and a font size of 24*tp is about
                // 24 pixels on screen.
                var tp = Math.Abs(1 / graphics.Transform.Elements[0]);

                foreach (var i in project.State.GetSoundSourceItems())
                {
                    this.DrawSourceNumber(i, tp, graphics);
                }
            }
        }

        /// <summary>
        /// Labels each source with its 1-based position in SoundSourceItems. The brush color is
        /// replaced by the map outline color straight after the brush is created.
        /// </summary>
        private void DrawSourceNumber(ISoundSourceItem coord, float scale, Graphics g)
        {
            using (var brush = new SolidBrush(topviewQuadColorOutline.Variants[s4dr.ColorVariant.Any]))
            {
                brush.Color = topviewQuadColorOutlineMap.Color;

                var plgp = new System.Drawing.Drawing2D.GraphicsPath();
                plgp.AddString((project.State.SoundSourceItems.IndexOf(coord) + 1).ToString(), FontFamily.GenericSansSerif, 0, 24 * scale, new PointF(),
                    StringFormat.GenericDefault);

                var bound = plgp.GetBounds();

                // Because the graphics transform flips Y, text added as-is would appear upside
                // down. Scale(1,-1) undoes that flip, and the translation, which is prepended and
                // so applied first, centres the text horizontally on the source. A path spanning x
                // from bound.X to bound.X+bound.Width ends up centred on OriginX, and its Y span
                // ends up from OriginY to OriginY+bound.Height, so the number sits just above the
                // source's origin.
                var matrix = new System.Drawing.Drawing2D.Matrix();
                matrix.Scale(1, -1);
                matrix.Translate((float) coord.OriginX - bound.Width / 2 - bound.X, -(float) coord.OriginY - bound.Height - bound.Y);

                plgp.Transform(matrix);

                g.FillPath(brush, plgp);
                matrix.Dispose();
                plgp.Dispose();
            }
        }

    }
}
