using System.Collections.Generic;

namespace s4sy
{
    /// <summary>
    /// One item of the library as the service returns it.
    /// </summary>
    public interface IQueryResult
    {
        /// <summary>
        /// The hash that identifies the item.
        /// </summary>
        string ebmh { get; }

        string Name { get; }

        /// <summary>
        /// The creator (manufacturer).
        /// </summary>
        string ebmi { get; }

        /// <summary>
        /// The version text.
        /// </summary>
        string ebmk { get; }

        /// <summary>
        /// The item's entries (flags) by name.
        /// </summary>
        IDictionary<string, string> ebmm { get; }
    }
}
