using System;
using System.Collections.Generic;
using System.Linq;

namespace S4.Core.Data.Objects
{
    /// <summary>
    /// The objects of one loudspeaker project (its samples, placements, definitions ...). Views ask it
    /// for the objects of one type and follow them through an ObservableStore.
    /// </summary>
    public class ObjectExtent
    {
        private readonly List<object> objects = new List<object>();
        private readonly Dictionary<Type, object> stores = new Dictionary<Type, object>();
        private event Action<object[]> Added;
        private event Action<object[]> Removed;

        public void Add(params object[] added)
        {
            objects.AddRange(added);
            Added?.Invoke(added);
        }

        public void Remove(params object[] removed)
        {
            object[] present = removed.Where(objects.Remove).ToArray();
            Removed?.Invoke(present);
        }

        /// <summary>Makes the change that <paramref name="record"/> holds.</summary>
        public void Apply(Record record)
        {
            record.ApplyTo(this);
        }

        /// <summary>Makes the changes of a batch, in order.</summary>
        public void Apply(IEnumerable<Record> records)
        {
            foreach (Record record in records)
                record.ApplyTo(this);
        }

        /// <summary>The store of the objects of type T, made at the first call; the calculation asks from its own thread.</summary>
        public ObservableStore<T> GetCollection<T>() where T : class
        {
            lock (stores)
            {
                if (stores.TryGetValue(typeof(T), out object known))
                    return (ObservableStore<T>)known;
                var store = new ObservableStore<T>();
                store.Add(objects);
                Added += store.Add;
                Removed += store.Remove;
                stores.Add(typeof(T), store);
                return store;
            }
        }
    }
}
