/*
 * Turns per-item events of an observable series into one Changed event, using caller-supplied
 * delegates to hook and unhook OnModelChanged on each item. The constructor hooks every item
 * already present and listens for batches of added and removed items. Added items are hooked,
 * removed items are unhooked, and either batch also raises Changed. Dispose unhooks the current
 * items before dropping the series subscriptions.
 */
using System;
using System.Collections.Generic;

namespace Licensing
{
    /// <summary>
    ///     Tracks changes of all items of an observable composition.
    /// </summary>
    /// <typeparam name="TAdapter">Type of the adapter.</typeparam>
    internal class ItemChangeTracker<TAdapter> : IDisposable where TAdapter : ITaggable
    {
        private readonly IObservableSeries<TAdapter> composition;

        /// <summary>
        /// Receives an item and the handler to attach; removeOperation is given the same
        /// OnModelChanged handler so it can unsubscribe it again.
        /// </summary>
        private readonly Action<TAdapter, Action> addOperation;

        private readonly Action<TAdapter, Action> removeOperation;

        /// <summary>
        ///     Initializes a new instance of the &lt;see
        ///     cref="ItemChangeTracker{TAdapter}"/&gt; class.
        /// </summary>
        /// <param name="composition">The composition.</param>
        /// <param name="add">    The add.</param>
        /// <param name="remove"> The remove.</param>
        public ItemChangeTracker(IObservableSeries<TAdapter> composition, Action<TAdapter, Action> add, Action<TAdapter, Action> remove)
        {
            this.composition = composition;
            addOperation = add;
            removeOperation = remove;

            composition.ItemsAdded += OnAdapterCollectionChanged;
            composition.ItemsRemoved += ModelCollectionChanged;

            AttachEventHandlerToAllAdapters(composition.Items);
        }

        public void Dispose()
        {
            // Only items still in the series are unhooked here; items removed earlier were already
            // unhooked by ModelCollectionChanged.
            RemoveEventHandlerFromAllAdapters(composition.Items);

            composition.ItemsAdded -= OnAdapterCollectionChanged;
            composition.ItemsRemoved -= ModelCollectionChanged;
        }

        private void AttachEventHandlerToAllAdapters(IEnumerable<TAdapter> adapters)
        {
            foreach (TAdapter adapter in adapters)
                addOperation(adapter, OnModelChanged);
        }

        private void RemoveEventHandlerFromAllAdapters(IEnumerable<TAdapter> adapters)
        {
            foreach (TAdapter adapter in adapters)
                removeOperation(adapter, OnModelChanged);
        }

        /// <summary>
        /// Removed items are unhooked so their later events no longer raise Changed, while the
        /// removal itself still counts as a change.
        /// </summary>
        private void ModelCollectionChanged(IEnumerable<TAdapter> obj)
        {
            RemoveEventHandlerFromAllAdapters(obj);
            OnModelChanged();
        }

        private void OnAdapterCollectionChanged(IEnumerable<TAdapter> obj)
        {
            AttachEventHandlerToAllAdapters(obj);
            OnModelChanged();
        }

        private void OnModelChanged()
        {
            Changed?.Invoke();
        }

        /// <summary>
        ///     Occurs when Changed.
        /// </summary>
        public event Action Changed;
    }
}
