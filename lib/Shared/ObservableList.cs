using System.Collections.ObjectModel;
using Agents;

namespace Shared
{
    /// <summary>
    /// A list whose items the ChangeTracker that made it tracks: an item added or removed that is a
    /// node (INodeObservable) is reported to the tracker, which registers or releases it.
    /// </summary>
    public class ObservableList<T> : Collection<T>
    {
        private readonly ChangeTracker tracker;

        public ObservableList(ChangeTracker tracker)
        {
            this.tracker = tracker;
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            if (item is INodeObservable node)
            {
                tracker.NotifyAdded(node);
            }
        }

        protected override void RemoveItem(int index)
        {
            var item = this[index];
            base.RemoveItem(index);
            if (item is INodeObservable node)
            {
                tracker.NotifyRemoved(node);
            }
        }

        protected override void ClearItems()
        {
            while (Count > 0)
            {
                RemoveItem(Count - 1);
            }
        }
    }
}
