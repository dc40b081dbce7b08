using System;
using System.Collections.Generic;
using System.IO;

namespace s4lo
{
    /// <summary>
    /// The registry of stored types. An object is written under its path as its type name and
    /// version followed by its own values; reading creates it through the factory registered for
    /// the name and loads it. An object written twice in one save is stored once and referred to.
    /// </summary>
    public static class ColorServices
    {
        internal const string TypeKey = "_type";
        private const string VersionKey = "_version";
        private const string ReferenceKey = "_ref";
        private const string KeysKey = "Keys";
        private const string CountKey = "Count";

        private static readonly Dictionary<string, Tuple<FormatVersion, ColorFactoryDelegate>> factories = new Dictionary<string, Tuple<FormatVersion, ColorFactoryDelegate>>();

        /// <summary>
        /// Registers a type; registering a name again replaces its factory.
        /// </summary>
        public static void Register(string typeName, FormatVersion version, ColorFactoryDelegate factory)
        {
            lock (factories)
            {
                factories[typeName] = Tuple.Create(version, factory);
            }
        }

        /// <summary>
        /// Writes one object; null is written as an empty type name and reads back as null.
        /// </summary>
        public static void Write(IColorWriter item, IDataStore store, KeyPath path, SaveState state)
        {
            if (item == null)
            {
                store.Write(path + TypeKey, "");
                return;
            }
            store.Write(path + TypeKey, item.SerializationName);
            if (state.TryGet(item, out KeyPath first))
            {
                store.Write(path + ReferenceKey, first.ToString());
                return;
            }
            state.Add(item, path);
            store.Write(path + VersionKey, new[] { item.Descriptor.Major, item.Descriptor.Minor });
            item.Save(store, path, state);
        }

        /// <summary>
        /// Reads one object. Nothing stored under the path throws KeyNotFoundException; an
        /// unregistered type name, or a version newer than the registered one, throws InvalidDataException.
        /// </summary>
        public static IPersistable Read(IDataStore store, KeyPath path, LoadState state)
        {
            store.Read(path + TypeKey, out string typeName, null);
            if (typeName == null)
            {
                throw new KeyNotFoundException("Nothing stored under " + path);
            }
            if (typeName == "")
            {
                return null;
            }
            store.Read(path + ReferenceKey, out string reference, "");
            if (reference != "")
            {
                return state.TryGet(reference, out IPersistable shared) ? shared : Read(store, reference, state);
            }
            Tuple<FormatVersion, ColorFactoryDelegate> registration;
            lock (factories)
            {
                if (!factories.TryGetValue(typeName, out registration))
                {
                    throw new InvalidDataException("Type not registered: " + typeName);
                }
            }
            store.Read(path + VersionKey, out int[] version, new[] { 0, 0 });
            if (version[0] > registration.Item1.Major)
            {
                throw new InvalidDataException(typeName + " " + version[0] + "." + version[1] + " is newer than " + registration.Item1);
            }
            IPersistable item = registration.Item2();
            state.Add(path, item);
            item.Load(store, path, state);
            return item;
        }

        /// <summary>
        /// Whether an object (or a null written as one) is stored under the path.
        /// </summary>
        public static bool Contains(IDataStore store, KeyPath path)
        {
            store.Read(path + TypeKey, out string typeName, null);
            return typeName != null;
        }

        /// <summary>
        /// Reads the objects written by the matching write, by name.
        /// </summary>
        public static Dictionary<string, T> Read<T>(IDataStore store, KeyPath path, LoadState state)
        {
            store.Read(path + KeysKey, out string[] names, new string[0]);
            Dictionary<string, T> items = new Dictionary<string, T>();
            foreach (string name in names)
            {
                items.Add(name, (T)Read(store, path + name, state));
            }
            return items;
        }

        /// <summary>
        /// Writes the names under path + "Keys" and each object under path + its name.
        /// </summary>
        public static void Write<T>(Dictionary<string, T> items, IDataStore store, KeyPath path, SaveState state)
        {
            store.Write(path + KeysKey, new List<string>(items.Keys).ToArray());
            foreach (KeyValuePair<string, T> item in items)
            {
                Write((IColorWriter)item.Value, store, path + item.Key, state);
            }
        }

        /// <summary>
        /// Adds the objects written by the matching write to the collection, in their order.
        /// </summary>
        public static void Read<T>(ICollection<T> items, IDataStore store, KeyPath path, LoadState state)
        {
            store.Read(path + CountKey, out int count, 0);
            for (int index = 0; index < count; index++)
            {
                items.Add((T)Read(store, path + index.ToString(), state));
            }
        }

        /// <summary>
        /// Writes the count under path + "Count" and each object under path + its index.
        /// </summary>
        public static void Write<T>(IEnumerable<T> items, IDataStore store, KeyPath path, SaveState state)
        {
            int index = 0;
            foreach (T item in items)
            {
                Write((IColorWriter)item, store, path + index.ToString(), state);
                index++;
            }
            store.Write(path + CountKey, index);
        }
    }
}
