using System.Collections.Generic;

namespace s4lo
{
    /// <summary>
    /// One load from a store: the objects read so far by their path, so that a second reference to
    /// an object gives the same instance.
    /// </summary>
    public class LoadState
    {
        private readonly Dictionary<string, IPersistable> loaded = new Dictionary<string, IPersistable>();

        internal bool TryGet(KeyPath path, out IPersistable item)
        {
            return loaded.TryGetValue(path.ToString(), out item);
        }

        internal void Add(KeyPath path, IPersistable item)
        {
            loaded[path.ToString()] = item;
        }
    }
}
