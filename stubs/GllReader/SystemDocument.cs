// Stands in for S3.SystemDocument, the document of the vendor's GLL library that holds a loudspeaker system file
// (the real one decodes the binary GLL format through the vendor's native library, which no registry serves).
// This one reads a plain layout of its own: UTF-8 text, one "Key=Value" a line (Add and ToArray write it); blank lines and lines that start
// with '#' are skipped; a key may stand more than once (Logo). The keys that GeneralSystemReader reads:
//   Manufacturer, Model, Version (a decimal number, '.' as separator), Description,
//   Kind (Cluster, LineArray or Loudspeaker), SubArrays (true or false), Background (ARGB as 8 hex digits),
//   Logo (the logo image's bytes in base64, one line per image; empty for none).
// The system's content (box types, filters, licence data) is read from further keys by eaba.License.
// A strict document throws InvalidDataException on a line without '='; a lenient one skips it. Text that is not
// UTF-8 throws ArgumentException.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace S3
{
    public class SystemDocument
    {
        private readonly bool strict;
        private readonly Dictionary<string, List<string>> values = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

        public SystemDocument()
            : this(false)
        {
        }

        public SystemDocument(bool strict)
        {
            this.strict = strict;
        }

        /// <summary>
        /// Adds a value under the key, after the ones it already holds (a document written to be loaded again).
        /// </summary>
        public void Add(string key, string value)
        {
            if (!values.TryGetValue(key, out List<string> list))
                values.Add(key, list = new List<string>());
            list.Add(value);
        }

        /// <summary>
        /// The document in its layout, UTF-8 "Key=Value" lines, keys in the order they were first added.
        /// </summary>
        public byte[] ToArray()
        {
            var text = new StringBuilder();
            foreach (KeyValuePair<string, List<string>> pair in values)
                foreach (string value in pair.Value)
                    text.Append(pair.Key).Append('=').Append(value).Append('\n');
            return new UTF8Encoding(false).GetBytes(text.ToString());
        }

        public void Load(byte[] content)
        {
            values.Clear();
            string text = new UTF8Encoding(false, true).GetString(content);
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line[0] == '#')
                    continue;
                int separator = line.IndexOf('=');
                if (separator <= 0)
                {
                    if (strict)
                        throw new InvalidDataException("Not a Key=Value line: " + line);
                    continue;
                }
                Add(line.Substring(0, separator).Trim(), line.Substring(separator + 1).Trim());
            }
        }

        public IList<string> GetValues(string key)
        {
            return values.TryGetValue(key, out List<string> list) ? list : new List<string>();
        }

        public string GetValue(string key)
        {
            return values.TryGetValue(key, out List<string> list) ? list[0] : null;
        }
    }
}
