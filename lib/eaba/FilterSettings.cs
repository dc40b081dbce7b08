using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace eaba
{
    /// <summary>
    /// The filter settings of one input of a box in a line-array configuration: an overall gain (dB) and delay, and
    /// the bands of its equalizer, each with a gain and a delay of its own.
    /// </summary>
    public class FilterSettings
    {
        public double Gain { get; set; }

        public double Delay { get; set; }

        public IList<FilterBand> Bands { get; } = new List<FilterBand>();

        public FilterSettings Clone()
        {
            var copy = new FilterSettings { Gain = Gain, Delay = Delay };
            foreach (FilterBand band in Bands)
                copy.Bands.Add(new FilterBand { Gain = band.Gain, Delay = band.Delay });
            return copy;
        }

        /// <summary>
        /// The settings as a configuration file's element line holds them: gain/delay, then gain@delay per band.
        /// </summary>
        internal string Format()
        {
            return string.Join("/", new[] { Format(Gain), Format(Delay) }.Concat(Bands.Select(band => Format(band.Gain) + "@" + Format(band.Delay))));
        }

        internal static FilterSettings Parse(string text)
        {
            var settings = new FilterSettings();
            string[] parts = text.Split('/');
            settings.Gain = ParseNumber(parts[0]);
            settings.Delay = parts.Length > 1 ? ParseNumber(parts[1]) : 0d;
            foreach (string band in parts.Skip(2))
            {
                string[] values = band.Split('@');
                settings.Bands.Add(new FilterBand { Gain = ParseNumber(values[0]), Delay = values.Length > 1 ? ParseNumber(values[1]) : 0d });
            }
            return settings;
        }

        private static string Format(double value) => value.ToString("R", CultureInfo.InvariantCulture);

        private static double ParseNumber(string text) => text.Length == 0 ? 0d : double.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture);
    }
}
