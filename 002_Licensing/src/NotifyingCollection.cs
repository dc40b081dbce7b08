using System;
using System.Collections;
using System.Collections.Generic;

namespace Licensing
{
    /// <summary>
    ///     Container for observable collection.
    /// </summary>
    /// <typeparam name="TItem">Type of the item.</typeparam>
    /// <typeparam name="TCollection">Type of the collection.</typeparam>
    public class NotifyingCollection<TItem, TCollection> :
        ICollection<TItem> where TCollection : ICollection<TItem>, new()
    {
        /// <summary>
        ///     The underlying collection.
        /// </summary>
        private readonly TCollection underlyingCollection = new TCollection();

        /// <summary>
        ///     The addition.
        /// </summary>
        private List<TItem> additions = new List<TItem>();

        /// <summary>
        ///     The removed.
        /// </summary>
        private List<TItem> removed = new List<TItem>();

        /// <summary>
        ///     Raises the pending change events.
        /// </summary>
        public void RaiseChanges()
        {
            // Only one kind of event is raised per call, and additions take priority over
            // removals.
            if (additions.Count > 0)
            {
                s4co.EventRaiser.Raise<IEnumerable<TItem>>(ItemsAdded, additions);
                additions = new List<TItem>();
            }
            else if (removed.Count > 0)
            {
                s4co.EventRaiser.Raise<IEnumerable<TItem>>(ItemsRemoved, removed);
                removed = new List<TItem>();
            }

            // If additions and removals were both pending, the additions are raised and then this
            // throws, leaving the removals queued for the next call.
            if (removed.Count > 0)
                throw new Exception("It is not allowed to add and removed items without Raise in between!");
        }

        /// <summary>
        ///     Adds. This is an ADD changed event.
        /// </summary>
        /// <param name="item">The item.</param>
        public void Add(TItem item)
        {
            // The item goes to the pending list as well, to be reported on the next RaiseChanges.
            TCollection collection = underlyingCollection;
            collection.Add(item);
            additions.Add(item);
        }

        /// <summary>
        ///     Clears this instance. This is a REMOVED changed event.
        /// </summary>
        public void Clear()
        {
            // Items are captured before the clear so that listeners receive them in the removal
            // event.
            removed.AddRange(underlyingCollection);
            TCollection collection = underlyingCollection;
            collection.Clear();
        }

        /// <summary>
        ///     Check whether the 'key/item' is contained in the underlying object.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>True; if the 'key/item' is contained in the underlying object.</returns>
        public bool Contains(TItem item)
        {
            TCollection collection = underlyingCollection;
            return collection.Contains(item);
        }

        /// <summary>
        ///     Copy to.
        /// </summary>
        /// <param name="array">    The array.</param>
        /// <param name="arrayIndex"> Zero-based index of the array.</param>
        public void CopyTo(TItem[] array, int arrayIndex)
        {
            TCollection collection = underlyingCollection;
            collection.CopyTo(array, arrayIndex);
        }

        /// <summary>
        ///     Gets the number of items.
        /// </summary>
        /// <value>
        ///     The count.
        /// </value>
        public int Count
        {
            get
            {
                TCollection collection = underlyingCollection;
                return collection.Count;
            }
        }

        /// <summary>
        ///     Gets a value indicating whether this instance is read only.
        /// </summary>
        /// <value>
        ///     True if this object is read only, false if not.
        /// </value>
        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        ///     Removes the given item. This is a REMOVED changed event.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>True if it succeeds, false if it fails.</returns>
        public bool Remove(TItem item)
        {
            // The item is queued only when it was in the collection and Remove returns true.
            TCollection collection = underlyingCollection;
            bool wasRemoved = collection.Remove(item);
            if (wasRemoved)
                removed.Add(item);
            return wasRemoved;
        }

        public event Action<IEnumerable<TItem>> ItemsAdded;

        public event Action<IEnumerable<TItem>> ItemsRemoved;

        /// <summary>
        ///     Returns an enumerator that allows foreach to be used to process the collection.
        /// </summary>
        /// <returns>An enumerator that allows foreach to be used to process the collection.</returns>
        public IEnumerator<TItem> GetEnumerator()
        {
            TCollection collection = underlyingCollection;
            return collection.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
