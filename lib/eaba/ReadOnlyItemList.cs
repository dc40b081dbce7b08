using System;
using System.Collections;
using System.Collections.Generic;

namespace eaba
{
    /// <summary>
    /// A list of a GLL system, in the order the file gives it, read by index or by an item's name
    /// (the first item of that name; names compare as written).
    /// </summary>
    public class ReadOnlyItemList<T> : IEnumerable<T> where T : uupg
    {
        private readonly List<T> items;

        public ReadOnlyItemList()
            : this(Array.Empty<T>())
        {
        }

        public ReadOnlyItemList(IEnumerable<T> items)
        {
            this.items = new List<T>(items);
        }

        public int Count => items.Count;

        public T this[int index] => items[index];

        /// <summary>
        /// The item of that name, or null.
        /// </summary>
        public T Find(string name)
        {
            int index = IndexOf(name);
            return index < 0 ? null : items[index];
        }

        /// <summary>
        /// The index of the item of that name, or -1.
        /// </summary>
        public int IndexOf(string name)
        {
            return items.FindIndex(item => item.Name == name);
        }

        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
