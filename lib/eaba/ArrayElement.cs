using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace eaba
{
    /// <summary>
    /// One box of a line-array configuration (Preset): its box type, the input configuration it is fed by, its
    /// splay angle to the box above (degrees), its gain (dB) and, per input slot, the input, the filter it is set to
    /// and that filter's settings.
    /// </summary>
    public class ArrayElement
    {
        private readonly List<string> inputs = new List<string>();
        private readonly List<string> filters = new List<string>();
        private readonly List<FilterSettings> filterSettings = new List<FilterSettings>();
        private string typeName = "";

        public string ConfigurationName { get; set; } = "";

        public double SplayAngle { get; set; }

        public double Gain { get; set; }

        public string GetTypeName() => typeName;

        /// <summary>
        /// Sets the box type; its inputCount slots start with no input and no filter.
        /// </summary>
        public void SetType(string name, int inputCount)
        {
            typeName = name;
            inputs.Clear();
            filters.Clear();
            filterSettings.Clear();
            inputs.AddRange(Enumerable.Repeat("", inputCount));
            filters.AddRange(Enumerable.Repeat("", inputCount));
            filterSettings.AddRange(Enumerable.Range(0, inputCount).Select(slot => new FilterSettings()));
        }

        public int GetInputCount() => inputs.Count;

        public string GetInput(int slot) => inputs[slot];

        public void SetInput(int slot, string input) => inputs[slot] = input;

        public string GetFilter(int slot) => filters[slot];

        public void SetFilter(int slot, string filter) => filters[slot] = filter;

        /// <summary>
        /// A copy of the slot's filter settings; changing it leaves the element as it is until SetFilterSettings.
        /// </summary>
        public FilterSettings GetFilterSettings(int slot) => filterSettings[slot].Clone();

        public void SetFilterSettings(int slot, FilterSettings settings) => filterSettings[slot] = settings.Clone();

        /// <summary>
        /// Puts the slots without a filter back on plain settings, so the element carries settings only for filters it is set to.
        /// </summary>
        public void Update()
        {
            for (int slot = 0; slot < filters.Count; slot++)
            {
                if (filters[slot] == "")
                    filterSettings[slot] = new FilterSettings();
            }
        }

        /// <summary>
        /// The element as a configuration file's Element line: type;configuration;angle;input:filter,...;gain;settings,...
        /// </summary>
        internal string Format()
        {
            return string.Join(";", typeName, ConfigurationName, SplayAngle.ToString("R", CultureInfo.InvariantCulture),
                string.Join(",", inputs.Select((input, slot) => input + ":" + filters[slot])), Gain.ToString("R", CultureInfo.InvariantCulture),
                string.Join(",", filterSettings.Select(settings => settings.Format())));
        }

        internal static ArrayElement Parse(string line)
        {
            string[] fields = line.Split(';');
            if (fields.Length < 4 || !double.TryParse(fields[2], NumberStyles.Float, CultureInfo.InvariantCulture, out double angle))
                throw new InvalidDataException("Not an array element: " + line);
            var element = new ArrayElement { ConfigurationName = fields[1], SplayAngle = angle };
            string[] slots = fields[3].Length == 0 ? new string[0] : fields[3].Split(',');
            element.SetType(fields[0], slots.Length);
            for (int slot = 0; slot < slots.Length; slot++)
            {
                int separator = slots[slot].IndexOf(':');
                element.SetInput(slot, separator < 0 ? slots[slot] : slots[slot].Substring(0, separator));
                element.SetFilter(slot, separator < 0 ? "" : slots[slot].Substring(separator + 1));
            }
            // Lines written before the gain and the filter settings were kept end after the inputs.
            if (fields.Length > 4 && fields[4].Length > 0)
                element.Gain = double.Parse(fields[4], NumberStyles.Float, CultureInfo.InvariantCulture);
            string[] settings = fields.Length > 5 && fields[5].Length > 0 ? fields[5].Split(',') : new string[0];
            for (int slot = 0; slot < settings.Length && slot < slots.Length; slot++)
                element.filterSettings[slot] = FilterSettings.Parse(settings[slot]);
            return element;
        }
    }
}
