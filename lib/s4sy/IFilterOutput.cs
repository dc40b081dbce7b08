using System.Collections.Generic;

namespace s4sy
{
    /// <summary>
    /// A query whose criteria are filled in step by step.
    /// </summary>
    public interface IFilterOutput<T> : IQueryCallback<T>
    {
        /// <summary>
        /// Adds a value that the named property may hold ("Flags.&lt;name&gt;" names an entry).
        /// </summary>
        void AddCondition(string property, string value);

        /// <summary>
        /// Sets the search text.
        /// </summary>
        void SetSearchText(string text);

        /// <summary>
        /// Sets the properties the search text is looked for in.
        /// </summary>
        void SetSearchProperties(IEnumerable<string> properties);
    }
}
