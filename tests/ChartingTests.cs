using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Charting;
using S3.GUI;
using Xunit;

namespace Tests
{
    public class ChartingTests
    {
        private class ProbeChart : ChartControl
        {
            public ChartMouseEventArgs Probe(Point point)
            {
                ChartMouseEventArgs seen = null;
                LayerMovedHandler handler = (sender, e) => seen = e;
                MouseAction += handler;
                OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, point.X, point.Y, 0));
                MouseAction -= handler;
                return seen;
            }
        }

        private static LayerForChart Curve(Color color, float level)
        {
            var layer = new LayerForChart { LayerType = LayerType.Plot1 };
            layer.LayerPaint += (sender, e) => e.Canvas.DrawLine(new Pen(color, 0), 0f, level, 10f, level);
            return layer;
        }

        [Fact]
        public void XyChartDrawsTwoCurvesAndHitTestsInDataCoordinates()
        {
            using (var form = new Form { ClientSize = new Size(420, 320) })
            {
                var chart = new ProbeChart { Dock = DockStyle.Fill, XAxis = new Axis(0f, 10f), LeftYAxis = new Axis(-1f, 1f), DefaultSmoothingMode = SmoothingMode.None };
                chart.AddLayer(Curve(Color.Red, 0.5f));
                chart.AddLayer(Curve(Color.Blue, -0.5f));
                form.Controls.Add(chart);
                form.Show();
                chart.Refresh();

                Rectangle area = chart.ChartArea;
                ChartMouseEventArgs centre = chart.Probe(new Point((area.Left + area.Right) / 2, (area.Top + area.Bottom) / 2));
                Assert.Equal(10f, chart.XAxis.Range);
                Assert.Equal(ChartMouseAction.PlotArea, centre.ChartArea);
                Assert.Equal(ChartMouseButtonState.Move, centre.State);
                Assert.Equal(5f, centre.Plot1.X, 0);
                Assert.Equal(0f, centre.Plot1.Y, 1);
                Assert.Equal(ChartMouseAction.XAxis, chart.Probe(new Point(area.Left + 5, area.Bottom + 3)).ChartArea);
                Assert.Equal(ChartMouseAction.LeftYAxis, chart.Probe(new Point(area.Left - 3, area.Top + 5)).ChartArea);

                using (Bitmap bitmap = chart.RenderBitmap(chart.ClientSize.Width, chart.ClientSize.Height))
                {
                    Point red = centre.Transform1.TransformPoint(new PointF(5f, 0.5f));
                    Point blue = centre.Transform1.TransformPoint(new PointF(5f, -0.5f));
                    Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(red.X, red.Y).ToArgb());
                    Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(blue.X, blue.Y).ToArgb());
                }
            }
        }

        [Fact]
        public void PolarChartClipsPlotLayersToItsCircle()
        {
            var chart = new PolarChartControl();
            PolarPlot plot = null;
            var layer = new PolarLayer { LayerType = PolarLayerType.Plot };
            layer.LayerPaint2 += (sender, e) =>
            {
                plot = e.Plot;
                e.Canvas.FillRectangle(Brushes.Red, 0, 0, 1000, 1000);
            };
            chart.Layers.Add(layer);

            using (Bitmap bitmap = chart.RenderBitmap(300, 300))
            {
                PointF inside = plot.PointAt(45f, plot.Radius / 2);
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel((int)inside.X, (int)inside.Y).ToArgb());
                Assert.NotEqual(Color.Red.ToArgb(), bitmap.GetPixel(2, 2).ToArgb());
                Assert.Equal((chart.RadiusAxis.CenterValue + chart.RadiusAxis.OuterValue) / 2, plot.ToPolar((int)Math.Round(inside.X), (int)Math.Round(inside.Y)).Radius, 0);
            }
        }

        [Fact]
        public void MatrixMirrorsDiagonalCellsAndHonoursALockedChange()
        {
            var matrix = new MatrixControl { Rows = new object[] { "A", "B", "C" }, Columns = new object[] { "A", "B", "C" }, IsDiagonal = true, Size = new Size(200, 200) };
            var changed = new List<string>();
            matrix.CellChanged += (sender, e) => changed.Add(e.Low + "," + e.High);
            matrix.SetCell(0, 2, true);

            Assert.True(matrix.GetCellByLabel("C", "A"));
            Assert.Equal(new[] { "0,2", "2,0" }, changed);
            matrix.CellChanging += (sender, e) => e.Locked = true;
            matrix.SetCell(1, 2, true);
            Assert.False(matrix.GetCell(1, 2));
            using (var bitmap = new Bitmap(200, 200))
            {
                matrix.DrawToBitmap(bitmap, new Rectangle(0, 0, 200, 200));
            }
        }

        [Fact]
        public void ColorPickerFormHandsTheNewColourBackToItsButton()
        {
            using (var host = new Form())
            {
                var button = new ColorButton { SelectedColor = Color.Navy };
                int changes = 0;
                button.ColorChanged += (sender, e) => changes++;
                host.Controls.Add(button);
                host.Show();
                button.PerformClick();

                ColorPickerForm picker = Application.OpenForms.OfType<ColorPickerForm>().Single();
                Assert.Equal(Color.Navy, picker.CurrentColor);
                picker.NewColor = Color.FromArgb(128, Color.Orange);
                picker.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();

                Assert.Equal(Color.FromArgb(128, Color.Orange), button.SelectedColor);
                Assert.Equal(1, changes);
                Assert.Empty(Application.OpenForms.OfType<ColorPickerForm>());
            }
        }

        [Fact]
        public void SpectrumLegendShowsTheSpectrumFromBottomToTop()
        {
            var spectrum = new ColorSpectrum();
            spectrum.SetRange(0f, 100f);
            var legend = new ColorSpectrumLegend { ColorSpectrum = spectrum, Unit = "dB" };
            Color low = ColorSpectrum.DefaultColors[1], high = ColorSpectrum.DefaultColors[2];

            Assert.Equal(Color.FromArgb(low.R + (high.R - low.R) / 4, low.G + (high.G - low.G) / 4, low.B + (high.B - low.B) / 4), spectrum.GetColor(25f));
            using (var bitmap = new Bitmap(120, 300))
            {
                legend.DrawLegend(Graphics.FromImage(bitmap), 120, 300);
                Func<Color, int, int, int> nearest = (color, top, bottom) => Enumerable.Range(top, bottom - top).SelectMany(y => Enumerable.Range(0, 120).Select(x => bitmap.GetPixel(x, y)))
                    .Min(pixel => Math.Abs(pixel.R - color.R) + Math.Abs(pixel.G - color.G) + Math.Abs(pixel.B - color.B));
                Assert.True(nearest(spectrum.GetColor(90f), 0, 40) < 24);
                Assert.True(nearest(spectrum.GetColor(5f), 260, 300) < 24);
                Assert.True(nearest(spectrum.GetColor(0f), 0, 40) > 100);
            }
            spectrum.SetRange(5f, 5f);
            Assert.Throws<ArgumentException>(() => spectrum.GetColor(5f));
        }

        [Fact]
        public void EditingOneSpectrumsBlendLeavesTheNextSpectrumsColours()
        {
            var edited = new ColorSpectrum();
            edited.ColorBlend.Colors[0] = Color.Green;
            edited.ColorBlend.Positions[1] = 0.5f;

            var fresh = new ColorSpectrum();
            Assert.Equal(Color.FromArgb(0, 0, 128), fresh.GetColor(0f));
            Assert.Equal(Color.FromArgb(0, 0, 255), fresh.GetColor(20f));
        }
    }
}
