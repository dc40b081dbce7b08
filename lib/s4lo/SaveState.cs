using System.Collections.Generic;

namespace s4lo
{
    /// <summary>
    /// One save to a store: the path where each object was written first, by its identity, so that
    /// a second reference (of an object that has one) is written as a reference to that path.
    /// </summary>
    public class SaveState
    {
        private readonly Dictionary<ulong, KeyPath> written = new Dictionary<ulong, KeyPath>();

        internal bool TryGet(IPersistable item, out KeyPath path)
        {
            path = null;
            return item.Id != null && written.TryGetValue(item.Id.Value, out path);
        }

        internal void Add(IPersistable item, KeyPath path)
        {
            if (item.Id != null)
            {
                written.Add(item.Id.Value, path);
            }
        }
    }
}
