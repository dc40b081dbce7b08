using System;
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

        /// <summary>
        /// When the item was stored.
        /// </summary>
        DateTime ebmb { get; }

        /// <summary>
        /// The item's data (a system definition's file bundle).
        /// </summary>
        object ebmd { get; }

        /// <summary>
        /// The kind of data the item holds.
        /// </summary>
        DataTypeDescriptor ebme { get; }

        IEnumerable<ItemTag> ebmf { get; }

        /// <summary>
        /// The description.
        /// </summary>
        string ebmg { get; }

        /// <summary>
        /// The item's other names.
        /// </summary>
        IEnumerable<string> ebmj { get; }

        IEnumerable<ItemImage> ebmn { get; }
    }
}
