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
        string Id { get; }

        string Name { get; }

        /// <summary>
        /// The creator (manufacturer).
        /// </summary>
        string Creator { get; }

        /// <summary>
        /// The version text.
        /// </summary>
        string Version { get; }

        /// <summary>
        /// The item's entries (flags) by name.
        /// </summary>
        IDictionary<string, string> Flags { get; }

        /// <summary>
        /// When the item was stored.
        /// </summary>
        DateTime Date { get; }

        /// <summary>
        /// The item's data (a system definition's file bundle).
        /// </summary>
        object Data { get; }

        /// <summary>
        /// The kind of data the item holds.
        /// </summary>
        DataTypeDescriptor DataType { get; }

        IEnumerable<ItemTag> Tags { get; }

        /// <summary>
        /// The description.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// The item's other names.
        /// </summary>
        IEnumerable<string> Names { get; }

        IEnumerable<ItemImage> Images { get; }
    }
}
