using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Signals;

namespace Licensing
{
    /// <summary>
    /// Writes FIR filters to a text file: a header row of channel labels, then one row per tap with
    /// one column per channel (a shorter filter leaves its column empty past its last tap). Values
    /// use the invariant culture. Extension is the file extension, FileTypeName the file type's name in the save
    /// dialog, ChannelsPerFile how many channels one file holds.
    /// </summary>
    internal abstract class TransferWriterBase
    {
        private readonly string separator;

        protected TransferWriterBase(string extension, string name, int channelsPerFile, string separator)
        {
            Extension = extension;
            FileTypeName = name;
            ChannelsPerFile = channelsPerFile;
            this.separator = separator;
        }

        public string Extension { get; }

        public string FileTypeName { get; }

        public int ChannelsPerFile { get; }

        public void Write(string fileName, List<ChannelData> filters, ChannelRange channels)
        {
            StringBuilder text = new StringBuilder();
            text.AppendLine(string.Join(separator, channels.Labels));

            int taps = 0;
            foreach (ChannelData filter in filters)
            {
                taps = System.Math.Max(taps, filter.Coefficients.Length);
            }

            for (int tap = 0; tap < taps; tap++)
            {
                List<string> row = new List<string>();
                foreach (ChannelData filter in filters)
                {
                    row.Add(tap < filter.Coefficients.Length ? filter.Coefficients[tap].ToString("R", CultureInfo.InvariantCulture) : "");
                }
                text.AppendLine(string.Join(separator, row));
            }

            File.WriteAllText(fileName, text.ToString());
        }
    }
}
