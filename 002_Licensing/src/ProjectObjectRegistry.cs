/*
 * Keeps one channel source per section plane of the project, keyed by the plane element, and
 * reports additions and removals as events. The constructor subscribes to the plane list's change
 * notices and then adds every existing plane. Each later notice either adds a new source or
 * removes the stored one, and each add or remove raises its event with a single-item sequence.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;


namespace Licensing
{
	[System.ComponentModel.Composition.Export]
	internal class ProjectObjectRegistry : Licensing.IObservableSeries<Licensing.IPresetSource>
	{
		private readonly Licensing.IDocumentState project;
		/// <summary>
		/// Maps each plane element to the source created for it. Dictionary.Add makes a second add
		/// of the same element throw ArgumentException, and a removal notice for an unknown element
		/// throws KeyNotFoundException at the indexer.
		/// </summary>
		private readonly System.Collections.Generic.Dictionary<Licensing.LineElement, Licensing.IPresetSource> items;
		private System.Action<System.Collections.Generic.IEnumerable<Licensing.IPresetSource>> itemsAdded, itemsRemoved;
		public ProjectObjectRegistry(Licensing.IDocumentState project)
		{
			items = new System.Collections.Generic.Dictionary<Licensing.LineElement, Licensing.IPresetSource>();
			this.project = project;
			this.project.SectionPlaneManager.ListChanged += OnElementsChanged;
			// ItemsAdded events raised by AddAll reach no subscribers, because no handler can be
			// attached before the constructor returns.
			AddAll();
		}
		public System.Collections.Generic.IEnumerable<Licensing.IPresetSource> Items
		{
			get
			{
				// Returns the dictionary's live value collection, so it reflects later additions
				// and removals; enumerating it while a change notice modifies the dictionary
				// throws.
				return items.Values;
			}
		}
		/// <summary>
		/// Subscriptions are lock-free: the handler list is combined or reduced and written back
		/// with CompareExchange, retrying whenever another thread swapped the field in the
		/// meantime. ItemsRemoved uses the same loop.
		/// </summary>
		public event System.Action<System.Collections.Generic.IEnumerable<Licensing.IPresetSource>> ItemsAdded
		{
			add
			{
				System.Action<System.Collections.Generic.IEnumerable<Licensing.IPresetSource>> original;
				System.Action<System.Collections.Generic.IEnumerable<Licensing.IPresetSource>> current = itemsAdded;
				do
				{
					original = current;
					System.Action<System.Collections.Generic.IEnumerable<Licensing.IPresetSource>> combined = (System.Action<System.Collections.Generic.IEnumerable<Licensing.IPresetSource>>)System.Delegate.Combine(original, value);
					current = System.Threading.Interlocked.CompareExchange(ref itemsAdded, combined, original);
				}
				while ((object)current != (object)original);
			}
			remove
			{
				System.Action<System.Collections.Generic.IEnumerable<Licensing.IPresetSource>> original;
				System.Action<System.Collections.Generic.IEnumerable<Licensing.IPresetSource>> current = itemsAdded;
				do
				{
					original = current;
					System.Action<System.Collections.Generic.IEnumerable<Licensing.IPresetSource>> remaining = (System.Action<System.Collections.Generic.IEnumerable<Licensing.IPresetSource>>)System.Delegate.Remove(original, value);
					current = System.Threading.Interlocked.CompareExchange(ref itemsAdded, remaining, original);
				}
				while ((object)current != (object)original);
			}
		}
		public event System.Action<System.Collections.Generic.IEnumerable<Licensing.IPresetSource>> ItemsRemoved
		{
			add
			{
				System.Action<System.Collections.Generic.IEnumerable<Licensing.IPresetSource>> original;
				System.Action<System.Collections.Generic.IEnumerable<Licensing.IPresetSource>> current = itemsRemoved;
				do
				{
					original = current;
					System.Action<System.Collections.Generic.IEnumerable<Licensing.IPresetSource>> combined = (System.Action<System.Collections.Generic.IEnumerable<Licensing.IPresetSource>>)System.Delegate.Combine(original, value);
					current = System.Threading.Interlocked.CompareExchange(ref itemsRemoved, combined, original);
				}
				while ((object)current != (object)original);
			}
			remove
			{
				System.Action<System.Collections.Generic.IEnumerable<Licensing.IPresetSource>> original;
				System.Action<System.Collections.Generic.IEnumerable<Licensing.IPresetSource>> current = itemsRemoved;
				do
				{
					original = current;
					System.Action<System.Collections.Generic.IEnumerable<Licensing.IPresetSource>> remaining = (System.Action<System.Collections.Generic.IEnumerable<Licensing.IPresetSource>>)System.Delegate.Remove(original, value);
					current = System.Threading.Interlocked.CompareExchange(ref itemsRemoved, remaining, original);
				}
				while ((object)current != (object)original);
			}
		}
		private void OnElementsChanged(object sender, Licensing.ChangeState change)
		{
			// IsVisible marks an added plane; any other notice is treated as a removal of the
			// element named by Reason.
			if (change.IsVisible)
			{
				Add(change.Reason);
				return;
			}
			// The source is looked up before removal so the event can carry the same instance
			// subscribers received when it was added.
			Licensing.IPresetSource removed = items[change.Reason];
			items.Remove(change.Reason);
			RaiseItemsRemoved(System.Linq.Enumerable.Repeat(removed, 1));
		}
		private void AddAll()
		{
			foreach (Licensing.LineElement element in project.SectionPlaneManager.Planes)
			{
				Add(element);
			}
		}
		private void Add(Licensing.LineElement element)
		{
			Licensing.IPresetSource source = new Licensing.ChannelSource(element);
			items.Add(element, source);
			RaiseItemsAdded(System.Linq.Enumerable.Repeat(source, 1));
		}
		private void RaiseItemsAdded(System.Collections.Generic.IEnumerable<Licensing.IPresetSource> added)
		{
			// Copying the delegate to a local keeps a concurrent unsubscribe from nulling the
			// field between the null check and the call.
			System.Action<System.Collections.Generic.IEnumerable<Licensing.IPresetSource>> action = itemsAdded;
			if (action != null)
			{
				action(added);
			}
		}
		private void RaiseItemsRemoved(System.Collections.Generic.IEnumerable<Licensing.IPresetSource> removed)
		{
			System.Action<System.Collections.Generic.IEnumerable<Licensing.IPresetSource>> action = itemsRemoved;
			if (action != null)
			{
				action(removed);
			}
		}
		public Licensing.PlaybackState2 Summary
		{
			get
			{
				// Always reports Pausing, regardless of the registry's contents.
				return Licensing.PlaybackState2.Pausing;
			}
		}
		public void Refresh()
		{
			throw new System.NotImplementedException();
		}
	}
}
