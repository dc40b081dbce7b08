using System.Collections.Generic;
using System.Linq;
using s4sy;

namespace s4syno
{
    /// <summary>
    /// An item as the database service returns it: its properties by name, its entries as
    /// "Flags.&lt;name&gt;".
    /// </summary>
    internal class QueryResult : IQueryResult
    {
        private const string FlagPrefix = "Flags.";

        private readonly IDictionary<string, string> record;

        public QueryResult(IDictionary<string, string> record)
        {
            this.record = record;
            ebmm = record.Where(entry => entry.Key.StartsWith(FlagPrefix))
                .ToDictionary(entry => entry.Key.Substring(FlagPrefix.Length), entry => entry.Value);
        }

        public string ebmh => Get("Id");

        public string Name => Get("Name");

        public string ebmi => Get("Creator");

        public string ebmk => Get("Version");

        public IDictionary<string, string> ebmm { get; }

        private string Get(string property)
        {
            string value;
            return record.TryGetValue(property, out value) ? value : string.Empty;
        }
    }
}
