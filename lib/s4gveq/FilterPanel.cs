using System;
using System.Drawing;
using System.Linq;
using Equalizer.Model;
using s4dti;

namespace s4gveq
{
    /// <summary>
    /// The virtual EQ's panel: the response of a filter bank in dB over a logarithmic frequency
    /// axis, with the curve of each sounding filter that has a theme colour beneath it. Its view is
    /// drawn again whenever the bank changes.
    /// </summary>
    public class FilterPanel : IDisposable
    {
        private readonly FilterBank bank;

        private readonly s4gvg.ISecondaryService views;

        private readonly ThemeManager theme;

        private object view;

        public FilterPanel(FilterBank bank, s4gvg.ISecondaryService views, s4gi.DialogFactoryBase dialogs, ThemeManager theme, FilterDefaults defaults, FilterContext context, bool readOnly)
        {
            this.bank = bank;
            this.views = views;
            this.theme = theme;
            attd = context ?? new FilterContext(defaults.MinFrequency, defaults.MaxFrequency, defaults.MinGain, defaults.MaxGain);
            bank.Changed += OnBankChanged;
        }

        /// <summary>
        /// What the panel shows, for the panel that replaces it.
        /// </summary>
        public FilterContext attd { get; }

        /// <summary>
        /// The panel's view, made on the first call.
        /// </summary>
        public object tlxw()
        {
            return view ?? (view = views.CreateCurveView((graphics, width, height) => Draw(graphics, width, height, theme)));
        }

        public void Draw(Graphics graphics, int width, int height, ThemeManager theme)
        {
            var y0 = ToY(0, height);
            graphics.DrawLine(Pens.LightGray, 0, y0, width, y0);
            foreach (var filter in bank.Filters.Where(filter => !filter.Bypass && !string.IsNullOrEmpty(filter.ThemeColor)))
            {
                using (var pen = new Pen(theme.GetColor(filter.ThemeColor).Color))
                {
                    DrawCurve(graphics, pen, filter, width, height);
                }
            }
            using (var pen = new Pen(Color.Black, 2))
            {
                DrawCurve(graphics, pen, bank, width, height);
            }
        }

        private void DrawCurve(Graphics graphics, Pen pen, IFrequencyResponse response, int width, int height)
        {
            if (width < 2)
            {
                return;
            }
            var points = new PointF[width];
            for (var x = 0; x < width; x++)
            {
                var frequency = attd.MinFrequency * Math.Pow(attd.MaxFrequency / attd.MinFrequency, x / (width - 1.0));
                points[x] = new PointF(x, ToY(response.MagnitudeDb(frequency), height));
            }
            graphics.DrawLines(pen, points);
        }

        /// <summary>
        /// Gains past the range are drawn at its edge.
        /// </summary>
        private float ToY(double gain, int height)
        {
            gain = Math.Max(attd.MinGain, Math.Min(attd.MaxGain, gain));
            return (float)((attd.MaxGain - gain) / (attd.MaxGain - attd.MinGain) * (height - 1));
        }

        private void OnBankChanged()
        {
            if (view != null)
            {
                views.Redraw(view);
            }
        }

        public void Dispose()
        {
            bank.Changed -= OnBankChanged;
        }
    }
}
