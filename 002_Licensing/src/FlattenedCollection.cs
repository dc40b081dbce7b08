#if NETFRAMEWORK
using System;
using System.ComponentModel.Composition;
using System.Linq;
using S4.Core;

namespace Licensing
{
	/// <summary>
	/// Collects the task progress infos of all groups.
	/// </summary>
	/// <seealso cref="IObservableSeries{IEditableItem}" />
	[Export]
    internal class FlattenedCollection : IObservableSeries<IEditableItem>
	{
		private readonly IObservableSeries<IGroupNode2> source;
		private Action<System.Collections.Generic.IEnumerable<IEditableItem>> itemsAdded;
		private Action<System.Collections.Generic.IEnumerable<IEditableItem>> itemsRemoved;

		/// <summary>
		/// Initializes a new instance of the <see cref="FlattenedCollection"/> class.
		/// </summary>
		/// <param name="collector">The collector.</param>
		public FlattenedCollection(IObservableSeries<IGroupNode2> collector)
        {
	        this.source = collector;

	        this.OnGroupsAdded(collector.Items);

	        collector.ItemsAdded += this.OnGroupsAdded;
	        collector.ItemsRemoved += this.OnGroupsRemoved;
        }

        private void OnGroupsAdded(System.Collections.Generic.IEnumerable<IGroupNode2> groups)
        {
	        foreach(IGroupNode2 group in groups)
	        {
	        	group.ItemsAdded += this.RaiseItemsAdded;
	        	group.ItemsRemoved += this.RaiseItemsRemoved;
			}

	        this.RaiseItemsAdded(groups.SelectMany(group => group.Members));
        }

        private void OnGroupsRemoved(System.Collections.Generic.IEnumerable<IGroupNode2> groups)
        {
	        foreach(IGroupNode2 group in groups)
	        {
	        	group.ItemsAdded -= this.RaiseItemsAdded;
	        	group.ItemsRemoved -= this.RaiseItemsRemoved;
			}

			this.RaiseItemsRemoved(groups.SelectMany(group => group.Members));
        }

        private void RaiseItemsRemoved(System.Collections.Generic.IEnumerable<IEditableItem> items)
        {
	        EventRaiser.Raise(this.itemsRemoved, items);
        }

        private void RaiseItemsAdded(System.Collections.Generic.IEnumerable<IEditableItem> items)
        {
	        EventRaiser.Raise(this.itemsAdded, items);
        }

        /// <summary>
        /// Gets all active state values.
        /// </summary>
        /// <value>
        /// All active state values.
        /// </value>
        public System.Collections.Generic.IEnumerable<IEditableItem> Items
        {
			get
			{
				return this.source.Items.SelectMany(group => group.Members);
			}
        }
        
		/// <summary>
		/// Gets triggered when new active state values are added.
		/// </summary>
		public event Action<System.Collections.Generic.IEnumerable<IEditableItem>> ItemsAdded
        {
	        add
	        {
		        Action<System.Collections.Generic.IEnumerable<IEditableItem>> current = this.itemsAdded;
		        Action<System.Collections.Generic.IEnumerable<IEditableItem>> previous;

		        do
		        {
			        previous = current;
			        Action<System.Collections.Generic.IEnumerable<IEditableItem>> updated = (Action<System.Collections.Generic.IEnumerable<IEditableItem>>)Delegate.Combine(previous, value);
			        current = System.Threading.Interlocked.CompareExchange(ref this.itemsAdded, updated, previous);
		        }
		        while(current != previous);
	        }
            remove
            {
		        Action<System.Collections.Generic.IEnumerable<IEditableItem>> current = this.itemsAdded;
		        Action<System.Collections.Generic.IEnumerable<IEditableItem>> previous;

		        do
		        {
			        previous = current;
			        Action<System.Collections.Generic.IEnumerable<IEditableItem>> updated = (Action<System.Collections.Generic.IEnumerable<IEditableItem>>)Delegate.Remove(previous, value);
			        current = System.Threading.Interlocked.CompareExchange(ref this.itemsAdded, updated, previous);
		        }
		        while(current != previous);
            }
        }

		/// <summary>
		/// Gets triggered when active state values are removed.
		/// </summary>
		public event Action<System.Collections.Generic.IEnumerable<IEditableItem>> ItemsRemoved
        {
	        add
	        {
		        Action<System.Collections.Generic.IEnumerable<IEditableItem>> current = this.itemsRemoved;
		        Action<System.Collections.Generic.IEnumerable<IEditableItem>> previous;

		        do
		        {
			        previous = current;
			        Action<System.Collections.Generic.IEnumerable<IEditableItem>> updated = (Action<System.Collections.Generic.IEnumerable<IEditableItem>>)Delegate.Combine(previous, value);
			        current = System.Threading.Interlocked.CompareExchange(ref this.itemsRemoved, updated, previous);
		        }
		        while(current != previous);
	        }
            remove
            {
		        Action<System.Collections.Generic.IEnumerable<IEditableItem>> current = this.itemsRemoved;
		        Action<System.Collections.Generic.IEnumerable<IEditableItem>> previous;

		        do
		        {
			        previous = current;
			        Action<System.Collections.Generic.IEnumerable<IEditableItem>> updated = (Action<System.Collections.Generic.IEnumerable<IEditableItem>>)Delegate.Remove(previous, value);
			        current = System.Threading.Interlocked.CompareExchange(ref this.itemsRemoved, updated, previous);
		        }
		        while(current != previous);
            }
        }

		/// <summary>
		/// Gets the way in which changes occur.
		/// </summary>
		/// <value>
		/// The way in which changes occur.
		/// </value>
		public PlaybackState2 Summary
        {
            get
            {
	            return PlaybackState2.Paused;
            }
        }

		/// <summary>
		/// Updates the information.
		/// </summary>
		public void Refresh()
        {
        }
	}
}
#endif
