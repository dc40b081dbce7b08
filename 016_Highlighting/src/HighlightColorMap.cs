/*
 * Maps highlight states to explicit colors and returns pink for any state without an entry. The
 * map is persisted as a list of state keys plus four integer channels per state, all stored under
 * the caller's path. Load rebuilds the map from that key list, so Save must write the list
 * alongside the channels. Register hooks Create into ColorServices so stored data carrying this
 * type name can be rebuilt.
 */
namespace Highlighting
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using S4.Core;
    using s4lo;

    // a highlight color that can be dependant on the highlighting mode.
    public class HighlightColorMap : IStateColors, IPersistable, IColorDescribable, IColorPersistable, IColorWriter
    {
        private const string TypeName = "BRASATRA.Drawing.HighlightColor";
        
        private const string MapKey = "_map";
        private const string KeysKey = "Keys";
        private const string StateKey = "HighlightState";
        
        private const string AlphaKey = "A";
        private const string RedKey = "R";
        private const string GreenKey = "G";
        private const string BlueKey = "B";

        [System.Runtime.CompilerServices.IndexerName("TheHighlightState")]
        public Color this[HighlightState hs]
        {
            get
            {
                // A state with no stored color returns Color.Pink rather than throwing.
                if (this.map.TryGetValue(hs, out var color))
                {
                    return color;
                }

                return Color.Pink;
            }

            set
            {
                // The setter adds a new state or replaces an existing state's color.
                this.map[hs] = value;
            }
        }

        public ObjectId Id => id;

        public string SerializationName => TypeName;

        public FormatVersion Descriptor => CurrentVersion;

        public void Load(
            IDataStore store,
            KeyPath path,
            LoadState context)
        {
            // Discards all existing entries, so the loaded object holds only the states listed in
            // the store.
            this.map = new Dictionary<HighlightState, Color>();

            // A missing key list defaults to an empty array, which gives an empty map.
            store.Read(path + MapKey + KeysKey, out int[] keys, Array.Empty<int>());

            foreach (var key in keys)
            {
                // Key paths join the state's integer value to the prefix: state 3 reads path +
                // "_map" + "HighlightState3" + "A". Missing channels default to 0.
                store.Read(
                    path + MapKey + (StateKey + key) + AlphaKey,
                    out int A,
                    0);

                store.Read(
                    path + MapKey + (StateKey + key) + RedKey,
                    out int R,
                    0);

                store.Read(
                    path + MapKey + (StateKey + key) + GreenKey,
                    out int G,
                    0);

                store.Read(
                    path + MapKey + (StateKey + key) + BlueKey,
                    out int B,
                    0);

                // Dictionary.Add throws ArgumentException if the stored key list contains the same
                // state twice.
                this.map.Add((HighlightState)key, Color.FromArgb(A, R, G, B));
            }
        }

        public void Save(
            IDataStore store,
            KeyPath path,
            SaveState context)
        {
            List<int> keys = new List<int>();

            foreach (var key in this.map.Keys)
            {
                // Collects each state's integer value while writing its channels, so the key list
                // matches exactly the entries saved.
                keys.Add((int)key);

                store.Write(
                    path + MapKey + (StateKey + ((int)key)) + AlphaKey,
                    (int)this.map[key].A);

                store.Write(
                    path + MapKey + (StateKey + ((int)key)) + RedKey,
                    (int)this.map[key].R);

                store.Write(
                    path + MapKey + (StateKey + ((int)key)) + GreenKey,
                    (int)this.map[key].G);

                store.Write(
                    path + MapKey + (StateKey + ((int)key)) + BlueKey,
                    (int)this.map[key].B);
            }

            // The key list is written last. Load reads it first to know which per-state entries to
            // fetch.
            store.Write(
                path + MapKey + KeysKey,
                keys.ToArray());
        }

        public static void Register()
        {
            // Registers the type name and version with Create as the factory that produces an
            // empty instance.
            ColorServices.Register(
                TypeName,
                CurrentVersion,
                new ColorFactoryDelegate(Create));
        }

        private static IPersistable Create()
        {
            return new HighlightColorMap();
        }

        readonly ObjectId id = new ObjectId();

        /// <summary>
        /// This field is not readonly because Load replaces the whole dictionary.
        /// </summary>
        Dictionary<HighlightState, Color> map = new Dictionary<HighlightState, Color>();

        private static readonly FormatVersion CurrentVersion = new FormatVersion(1, 0);
    }
}
