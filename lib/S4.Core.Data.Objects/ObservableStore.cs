using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace S4.Core.Data.Objects
{
    /// <summary>
    /// The objects of one type in an ObjectExtent, with events when objects of that type come, go or
    /// change a property (ObjectExtent.GetCollection hands it out).
    /// </summary>
    public class ObservableStore<T> where T : class
    {
        private readonly List<T> items = new List<T>();

        public event Action<IEnumerable<T>> ItemsAdded;
        public event Action<IEnumerable<T>> ItemsRemoved;
        public event Action<IEnumerable<Tuple<T, PropertyChangedEventArgs>>> ItemsChanged;

        public IList<T> GetItems()
        {
            return items.ToList();
        }

        internal void Add(IEnumerable<object> added)
        {
            List<T> mine = added.OfType<T>().ToList();
            foreach (T item in mine)
            {
                items.Add(item);
                if (item is INotifyPropertyChanged notifying)
                    notifying.PropertyChanged += OnItemChanged;
            }
            if (mine.Count > 0)
                EventRaiser.Raise<IEnumerable<T>>(ItemsAdded, mine);
        }

        internal void Remove(IEnumerable<object> removed)
        {
            List<T> mine = removed.OfType<T>().Where(items.Remove).ToList();
            foreach (INotifyPropertyChanged notifying in mine.OfType<INotifyPropertyChanged>())
                notifying.PropertyChanged -= OnItemChanged;
            if (mine.Count > 0)
                EventRaiser.Raise<IEnumerable<T>>(ItemsRemoved, mine);
        }

        private void OnItemChanged(object sender, PropertyChangedEventArgs e)
        {
            EventRaiser.Raise<IEnumerable<Tuple<T, PropertyChangedEventArgs>>>(ItemsChanged, new[] { Tuple.Create((T)sender, e) });
        }
    }
}
