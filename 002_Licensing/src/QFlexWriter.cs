using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Signals;

namespace Licensing
{
    /// <summary>
    /// Writes one .bef text file per cabinet, named by the prefix with "%Boxnumber%" replaced by
    /// the cabinet's number from 1 (or "_box" and the number appended where the prefix has none).
    /// Each file holds "key=value" lines: Title, Author, Venue, Comment, Box, Name, Description,
    /// Frequencies and Response (real;imaginary per frequency), then per FIR filter "SampleRate" and "Taps" (comma-separated,
    /// invariant culture).
    /// </summary>
    internal class QFlexWriter : FileWriter
    {
        public override string FileTypeName => "Tannoy QFlex Beam Steering Files";

        public override string Extension => "bef";

        public override void Write(string filePrefix, WriterSettings settings)
        {
            for (int box = 1; box <= settings.Cabinets.Count; box++)
            {
                ChannelEntry cabinet = settings.Cabinets[box - 1];
                string name = filePrefix.Contains("%Boxnumber%")
                    ? filePrefix.Replace("%Boxnumber%", box.ToString())
                    : filePrefix + "_box" + box.ToString();

                StringBuilder text = new StringBuilder();
                text.AppendLine("Title=" + settings.Title);
                text.AppendLine("Author=" + settings.Author);
                text.AppendLine("Venue=" + settings.Venue);
                text.AppendLine("Comment=" + settings.Comment);
                text.AppendLine("Box=" + box.ToString());
                text.AppendLine("Name=" + cabinet.Name);
                text.AppendLine("Description=" + cabinet.Description);
                int[] bins = Enumerable.Range(0, cabinet.Response.Length).ToArray();
                text.AppendLine("Frequencies=" + string.Join(",", bins.Select(bin => cabinet.Response.Context[bin].ToString("R", CultureInfo.InvariantCulture))));
                text.AppendLine("Response=" + string.Join(",", bins.Select(bin => cabinet.Response[bin].Real.ToString("R", CultureInfo.InvariantCulture) + ";" + cabinet.Response[bin].Imaginary.ToString("R", CultureInfo.InvariantCulture))));

                if (cabinet.Filters != null)
                {
                    foreach (ChannelData filter in cabinet.Filters)
                    {
                        text.AppendLine("SampleRate=" + filter.SampleRate.Hertz.ToString("R", CultureInfo.InvariantCulture));
                        text.AppendLine("Taps=" + string.Join(",", filter.Coefficients.Select(tap => tap.ToString("R", CultureInfo.InvariantCulture))));
                    }
                }

                File.WriteAllText(name + "." + Extension, text.ToString());
            }
        }
    }
}
