using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Base = Persistence2;

namespace Licensing
{
	/// <summary>
	/// Collection of free receivers.
	/// </summary>
	internal class ReceiverCollection : IPageLayer, Persistence2.IPersistable
	{
		private const string FreeReceiversCountKey = "FreeReceiversCount";
		private const string FreeReceiverKey = "FreeReceiver";

		/// <summary>
		/// List of free receivers.
		/// Sorted in ascending order.
		/// </summary>
		private readonly List<NumberedPoint> items;

		/// <summary>
		/// Initializes a new instance of the <see cref="ReceiverCollection"/> class.
		/// </summary>
		public ReceiverCollection()
		{
			items = new List<NumberedPoint>();
			this.Clear();
		}

		/// <summary>
		/// The number of free receivers.
		/// </summary>
		public int Count
		{
			get { return items.Count; }
		}

		/// <summary>
		/// List of free receivers.
		/// </summary>
		public List<NumberedPoint> Receivers
		{
			get { return items; }
		}

		/// <summary>
		/// Signals that a free receiver has changed.
		/// </summary>
		private Action<object, ProjectChangeRecord> itemChanged;

		/// <summary>
		/// Signals that a property of a free receiver has changed.
		/// </summary>
		private Action<object, ProjectStageChangeArgs> itemPropertyChanged;

		/// <summary>
		/// Signals that free receivers have been added or removed.
		/// </summary>
		private Action<object, ChangeStatus> listChanged;

		/// <summary>
		/// Signals that a free receiver has changed.
		/// </summary>
		public event Action<object, ProjectChangeRecord> ItemChanged
		{
			add
			{
				// Lock-free subscribe: the combined delegate is published only if no other thread
				// replaced the field in between, otherwise the loop retries with the newer value.
				// The same pattern is used for every event accessor below.
				Action<object, ProjectChangeRecord> initial, placed;
				initial = itemChanged;
				do
				{
					placed = initial;
					initial = System.Threading.Interlocked.CompareExchange(ref itemChanged, placed + value, placed);
				} while ((object)initial != placed);

			}

			remove
			{
				Action<object, ProjectChangeRecord> initial, placed;
				initial = itemChanged;
				do
				{
					placed = initial;
					initial = System.Threading.Interlocked.CompareExchange(ref itemChanged, placed - value, placed);
				} while ((object)initial != placed);
			}
		}

		/// <summary>
		/// Signals that a property of a free receiver has changed.
		/// </summary>
		public event Action<object, ProjectStageChangeArgs> ItemPropertyChanged
		{
			add
			{
				Action<object, ProjectStageChangeArgs> initial, placed;
				initial = itemPropertyChanged;
				do
				{
					placed = initial;
					initial = System.Threading.Interlocked.CompareExchange(ref itemPropertyChanged, placed + value, placed);
				} while ((object)initial != placed);

			}

			remove
			{
				Action<object, ProjectStageChangeArgs> initial, placed;
				initial = itemPropertyChanged;
				do
				{
					placed = initial;
					initial = System.Threading.Interlocked.CompareExchange(ref itemPropertyChanged, placed - value, placed);
				} while ((object)initial != placed);
			}
		}

		/// <summary>
		/// Signals that free receivers have been added or removed.
		/// </summary>
		public event Action<object, ChangeStatus> ListChanged
		{
			add
			{
				Action<object, ChangeStatus> initial, placed;
				initial = listChanged;
				do
				{
					placed = initial;
					initial = System.Threading.Interlocked.CompareExchange(ref listChanged, placed + value, placed);
				} while ((object)initial != placed);

			}

			remove
			{
				Action<object, ChangeStatus> initial, placed;
				initial = listChanged;
				do
				{
					placed = initial;
					initial = System.Threading.Interlocked.CompareExchange(ref listChanged, placed - value, placed);
				} while ((object)initial != placed);
			}
		}

		/// <summary>
		/// Removes all of this collection's receivers.
		/// </summary>
		public void Clear()
		{
			items.Clear();
			// Clear raises ListChanged once with a null item. Listeners must accept a null
			// payload.
			listChanged?.Invoke(this, new ChangeStatus(false, null));
		}

		/// <summary>
		/// Gets a rectangle that encloses all internal coordinates of free receivers.
		/// </summary>
		/// <returns>Bounding rectangle of free receivers.</returns>
		public RectangleF GetBounds()
		{
			// With two or more points the box is the exact min/max envelope. Points that share a
			// coordinate give a zero width or height.
			if (items.Count > 1)
			{
				float minx = float.MaxValue;
				float maxx = float.MinValue;
				float miny = float.MaxValue;
				float maxy = float.MinValue;

				foreach (NumberedPoint item in items)
				{
					minx = Math.Min((float)item.OriginX, minx);
					maxx = Math.Max((float)item.OriginX, maxx);
					miny = Math.Min((float)item.OriginY, miny);
					maxy = Math.Max((float)item.OriginY, maxy);
				}
				return new RectangleF(minx, miny, maxx - minx, maxy - miny);
			}

			if (items.Count == 1)
			{
				// A single point has no extent, so it is given a 1x1 box centred on it. For
				// example, a point at (3, 4) gives (2.5, 3.5, 1, 1).
				return new RectangleF((float)(items[0].OriginX - 0.5), (float)(items[0].OriginY - 0.5), 1, 1);
			}

			return RectangleF.Empty;
		}

		/// <summary>
		/// Removes the given free receiver from this collection.
		/// </summary>
		/// <param name="receiver">Receiver to remove.</param>
		public void Remove(NumberedPoint receiver)
		{
			if (items.Remove(receiver))
			{
				// Model is cleared only after the item has left the list, so a receiver that is
				// removed and later saved elsewhere counts as free again.
				receiver.Model = null;
				receiver.Changed -= this.OnReceiverChanged;
				receiver.Changed2 -= this.OnReceiverPropertyChanged;
				receiver.Dragged -= this.OnReceiverDragged;

				// Notify listeners that the collection changed
				listChanged?.Invoke(receiver, new ChangeStatus(false, receiver));
			}
		}

		/// <summary>
		/// Loads this object from the provided store.
		/// </summary>
		/// <param name="store">Store to copy values from.</param>
		/// <param name="prefix">Prefix to be used for the keys in the store.</param>
		public void Load(Base.IValueStore store, string prefix)
		{
			if (!store.Exists($"{prefix}.{FreeReceiversCountKey}"))
				return;

			// The key is known to exist here, so the default of 0 applies only if the stored value
			// cannot be read as an int. A count of 0 leaves the collection empty.
			int count = store.GetValue($"{prefix}.{FreeReceiversCountKey}", 0);
			// The list is cleared directly, so no ListChanged is raised for the old items. Each
			// loaded receiver is then raised once through Add.
			foreach (NumberedPoint old in items)
			{
				old.Changed -= this.OnReceiverChanged;
				old.Changed2 -= this.OnReceiverPropertyChanged;
				old.Dragged -= this.OnReceiverDragged;
			}
			items.Clear();
			for (int i = 0; i < count; i++)
			{
				// Loading goes through Add, so duplicate identifiers are reset, handlers are
				// attached and the list is re-sorted by Number after every item.
				this.Add(new NumberedPoint(store, $"{prefix}.{FreeReceiverKey}[{i}]"));
			}
		}

		/// <summary>
		/// Saves this object to the provided store.
		/// </summary>
		/// <param name="store">Store to save to.</param>
		/// <param name="prefix">Prefix to be used for the keys in the store.</param>
		public void Save(Base.IValueStore store, string prefix)
		{
			// Only receivers whose Model is null are written, so the saved count and the indices
			// 0..n-1 cover just those receivers and stay contiguous. Receivers with a Model set
			// are not part of the saved state.
			List<NumberedPoint> receivers = Receivers.Where(x => x.Model == null).ToList();
			store.SetValue($"{prefix}.{FreeReceiversCountKey}", receivers.Count);
			for (int i = 0; i < receivers.Count; i++)
			{
				receivers[i].WriteState(store, $"{prefix}.{FreeReceiverKey}[{i}]");
			}
		}

		/// <summary>
		/// Sorts the free receiver collection in ascending index order.
		/// </summary>
		public void Sort()
		{
			Receivers.Sort(NumberedPoint.Compare);
		}

		/// <summary>
		/// Adds a free receiver to this collection.
		/// </summary>
		/// <param name="item">Free Receiver to add.</param>
		public void Add(NumberedPoint item)
		{
			// If another receiver already has this identifier, the new item's identifier is reset
			// to Guid.Empty instead of being rejected. This mutates the caller's object before it
			// is stored.
			if (FindById(item.Identifier) != null)
				item.Identifier = Guid.Empty;

			items.Add(item);
			// Re-sorting after every insert keeps the list in ascending Number order. A load of n
			// items therefore sorts n times.
			items.Sort(CompareBySlide);

			item.Changed += this.OnReceiverChanged;
			item.Changed2 += this.OnReceiverPropertyChanged;
			item.Dragged += this.OnReceiverDragged;

			// Notify listeners that the collection changed
			listChanged?.Invoke(item, new ChangeStatus(true, item));
		}

		/// <summary>
		/// Gets the highest slide from all free receivers.
		/// If there are no free receivers, 0 is returned.
		/// </summary>
		public double GetMaximum()
		{
			// DefaultIfEmpty makes an empty list return 0 instead of throwing.
			return Receivers.Select(x => (double)x.Number).DefaultIfEmpty().Max();
		}

		/// <summary>
		/// Sorting function implementing <see cref="IComparer{T}"/> for sorting free receivers by slide.
		/// </summary>
		private static int CompareBySlide(NumberedPoint first, NumberedPoint second)
		{
			if (first.Number > second.Number)
				return 1;
			if (first.Number < second.Number)
				return -1;
			return 0;
		}

		/// <summary>
		/// Get a receiver by its id.
		/// </summary>
		private NumberedPoint FindById(Guid id)
		{
			// With Guid.Empty as the argument, this returns the first receiver whose identifier
			// was reset by Add.
			return Receivers.FirstOrDefault(x => x.Identifier.Equals(id));
		}

		/// <summary>
		/// Passes on property changes of a receiver.
		/// </summary>
		private void OnReceiverPropertyChanged(object sender, ProjectStageChangeArgs e)
		{
			itemPropertyChanged?.Invoke(sender, e);
		}

		/// <summary>
		/// Removes the receiver held by the event arguments.
		/// </summary>
		private void OnReceiverDragged(object sender, ItemHolder e)
		{
			// A dragged receiver is taken out of this collection. Remove also detaches this
			// handler, so later drags of that item are not seen.
			this.Remove(e.Owner);
		}

		/// <summary>
		/// Passes on changes of a receiver.
		/// </summary>
		private void OnReceiverChanged(object sender, ProjectChangeRecord e)
		{
			itemChanged?.Invoke(sender, e);
		}

		/// <summary>
		/// Gets the lowest slide from all free receivers.
		/// If there are no free receivers, 0 is returned.
		/// </summary>
		public double GetMinimum()
		{
			return Receivers.Select(x => (double)x.Number).DefaultIfEmpty().Min();
		}
	}
}
