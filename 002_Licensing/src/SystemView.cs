/*
 * Parses the source's system definition once and turns it into lookup tables for fitting boxes
 * into frames. Frames become GroupShape inputs, array types become BoxShape outputs, and splay
 * tables become CurveTable patches. Elements and connectors become filter conditions, and library
 * entries become key/title pairs. The constructor builds all of these in a fixed sequence; after
 * that the query methods only read them. Connect, CollectMatches and HasMultipleSources memoize
 * their answers in dictionaries that are never cleared, so they rely on the definition not
 * changing. CollectMatches is built on CollectPatches, so matching boxes also fills the patch
 * cache.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using Licensing;

using eaba;

using s3;

using BRASATRA.Focus.Model;

namespace Licensing
{
    class SystemView : SystemItemBase, IPatchTable
    {
        public override Color DisplayColor => displayColor;

        public override string NameText => SystemData.Name;

        public override string ModelCode => SystemData.ModelName;

        public override string VersionTag => SystemData.Version.ToString(System.Globalization.CultureInfo.InvariantCulture);

        public override string GroupTag => SystemData.Group;

        public override string CategoryTag => SystemData.Category;

        public override License SystemData => systemData;

        /// <summary>
        /// Holds the inputs in Inputs' enumeration order; FindFirstItem returns the same first
        /// element.
        /// </summary>
        public List<IPatchSegment> OrderedItems { get; private set; }

        public Dictionary<string, string> KeyValues { get; private set; }

        public string DefaultKey { get; private set; }

        public IEnumerable<FilterCondition> Patches => filters;

        public Dictionary<string, IPatchItem> Outputs { get; private set; }

        public Dictionary<string, IPatchSegment> Inputs { get; private set; }

        /// <summary>
        /// Returns the first curve table that fits source, target and name, or null when none fits.
        /// An empty or null source or target acts as a wildcard.
        /// </summary>
        public IPatchResolver Connect(string source, string target, string name)
        {
            // Keys prefix the source and target with their lengths, so different parts never
            // share one cache entry.
            string key = PatchKey(source, target, name);

            // When the key is absent, CollectPatches fills the cache, even with an empty list, and
            // false means nothing matched. When the key is present, the lookup goes straight to
            // the cache.
            if (!patchCache.ContainsKey(key) && !CollectPatches(source, target, name))
            {
                return null;
            }

            List<CurveTable> tables = patchCache[key];
            // This catches a cached empty list left by an earlier miss.
            if (tables.Count <= 0)
            {
                return null;
            }

            return tables[0];
        }

        private static string PatchKey(string source, string target, string name)
        {
            source = source ?? "";
            target = target ?? "";
            // Example: source "ab", target "c", name "n" give "2:ab_1:c_n". A null name
            // concatenates as empty, so it shares a key with "".
            return source.Length + ":" + source + "_" + target.Length + ":" + target + "_" + name;
        }

        private bool CollectPatches(string source, string target, string name)
        {
            string key = PatchKey(source, target, name);

            if (patchCache.ContainsKey(key))
            {
                return patchCache[key].Count > 0;
            }

            List<CurveTable> tables = new List<CurveTable>();

            // Every value was added as a CurveTable by BuildPatchTable, so the cast in the loop
            // holds.
            foreach (CurveTable table in patchTable.Values)
            {
                // Read as: the table name is empty, or it equals name. A table with an empty name
                // therefore fits any name.
                if (!(table.Name != "") || !(name != table.Name))
                {
                    // An empty or null source accepts every table; otherwise the table's source
                    // must be equal. The target check below works the same way.
                    if (string.IsNullOrEmpty(source) || !(source != table.Source))
                    {
                        if (string.IsNullOrEmpty(target) || !(target != table.Target))
                        {
                            tables.Add(table);
                        }
                    }
                }
            }

            // Misses are cached as empty lists too, so a repeated failed lookup does not rescan
            // the tables.
            patchCache.Add(key, tables);
            return patchCache[key].Count > 0;
        }

        private void BuildPatchTable()
        {
            patchTable = new Dictionary<string, IPatchResolver>();
            int count = SystemData.Content.SplayTables.Count;

            for (int i = 0; i < count; i++)
            {
                SplayTable entry = SystemData.Content.SplayTables[i];

                // Angle/label pairs are copied in the definition's order.
                Persistence2.LabeledValue[] angles = new Persistence2.LabeledValue[entry.Angles.Count];

                for (int j = 0; j < angles.Length; j++)
                {
                    angles[j] = new Persistence2.LabeledValue(entry.Angles[j].Angle, entry.Angles[j].Label);
                }

                CurveTable table = new CurveTable(entry.Source, entry.Target, angles, entry.Name);

                // Source, target and name joined with "|" identify a table; when two splay tables
                // share that triple, the first one is kept.
                string key = string.Join("|", entry.Source, entry.Target, entry.Name);

                if (!patchTable.ContainsKey(key))
                {
                    patchTable.Add(key, table);
                }
            }
        }

        private void BuildInputs()
        {
            Inputs = new Dictionary<string, IPatchSegment>();
            int count = SystemData.Content.Frames.Count;
            for (int i = 0; i < count; i++)
            {
                ItemEntry item = SystemData.Content.Frames[i];
                List<Paths.Point3D> pinPoints = item.PinPoints.Select(ToPoint).ToList();

                GroupShape shape = new GroupShape(item.Name, item.Title, item.IsFlown, ToPoint(item.End), ToPoint(item.Start), item.Length, pinPoints, item.Mesh);

                // The frame's box-count limits; a frame without one keeps the shape's defaults.
                shape.Index = GetLimit(item.Name, ElementEntry.LimitKind.MaxBoxes);
                shape.Count = GetLimit(item.Name, ElementEntry.LimitKind.MinBoxes);

                // The first frame with a given name is kept and later duplicates are dropped.
                if (!Inputs.ContainsKey(shape.Name))
                {
                    Inputs.Add(shape.Name, shape);
                }
            }
        }

        private int GetLimit(string frameName, ElementEntry.LimitKind kind)
        {
            // The result is -1 when the definition has no limit of that kind for the frame, and -1
            // is what gets stored on the shape.
            int index = SystemData.Limits.IndexOf(frameName, kind);
            return index < 0 ? -1 : SystemData.Limits[index].Value;
        }

        private static Paths.Point3D ToPoint(s3.Point3D point)
        {
            // The three components are copied in index order.
            return new Paths.Point3D(point[0], point[1], point[2]);
        }

        private void BuildOutputs()
        {
            Outputs = new Dictionary<string, IPatchItem>();
            int count = SystemData.Content.ArrayTypes.Count;
            for (int i = 0; i < count; i++)
            {
                ArrayTypeDefinition definition = SystemData.Content.ArrayTypes[i];
                bool hasInput = false;

                // hasInput becomes true as soon as any slot of any connection targets something
                // other than "noinput". An array type with no connections, or whose slots all say
                // "noinput", gets false.
                for (int j = 0; j < definition.Connections.Count && !hasInput; j++)
                {
                    for (int k = 0; k < definition.Connections[j].Slots.Count; k++)
                    {
                        if (definition.Connections[j].Slots[k].Target != NoInput)
                        {
                            hasInput = true;
                            break;
                        }
                    }
                }

                // Duration is the box's weight and Volume its vertical opening angle.
                BoxShape shape = new BoxShape(definition.Name, definition.Title, ToPoint(definition.RiggingEnd), ToPoint(definition.RiggingStart), definition.Weight, hasInput, definition.Mesh, definition.Coverage[1]);
                // The first array type with a given name is kept.
                if (!Outputs.ContainsKey(shape.Name))
                {
                    Outputs.Add(shape.Name, shape);
                }
            }
        }

        private void BuildFilters()
        {
            // Element conditions come first in the list, followed by connector conditions.
            filters = new List<FilterCondition>();
            int count = SystemData.Content.Elements.Count;
            for (int i = 0; i < count; i++)
            {
                AddElementFilter(i);
            }

            count = SystemData.Content.Connectors.Count;
            for (int i = 0; i < count; i++)
            {
                AddConnectorFilter(i);
            }
        }

        private void BuildDefaultKey()
        {
            // The first library entry's name, or an empty string when the library is empty.
            DefaultKey = ((SystemData.Library.Entries.Count > 0) ? SystemData.Library.Entries[0].Name : "");
        }

        private void BuildOrderedItems()
        {
            OrderedItems = new List<IPatchSegment>();
            foreach (string text in Inputs.Keys)
            {
                OrderedItems.Add(Inputs[text]);
            }
        }

        private void BuildKeyValues()
        {
            KeyValues = new Dictionary<string, string>();
            int count = SystemData.Library.Entries.Count;
            for (int i = 0; i < count; i++)
            {
                // Add throws on a duplicate entry name, and that exception escapes the
                // constructor.
                KeyValues.Add(SystemData.Library.Entries[i].Name, SystemData.Library.Entries[i].Title);
            }
        }

        private void BuildDisplayColor()
        {
            Color a = Color.FromArgb(this.SystemData.BackgroundColor);

            // Same alpha rule as the plain item: 0x00112233 becomes 0xFF112233, while a zero RGB
            // keeps its own alpha.
            if ((this.SystemData.BackgroundColor & 0x00ffffff) != 0)
            {
                this.displayColor = Color.FromArgb(0xff, a.R, a.G, a.B);
            }
            else
            {
                this.displayColor = a;
            }
        }

        public List<BoxShape> FindMatches(string name, IPatchSegment segment)
        {
            // For a hidden segment, name is treated as the source end; for a visible one it is the
            // target end. The segment's name is used as the patch name.
            return ((!segment.IsVisible) ? CollectMatches(name, "", segment.Name) : CollectMatches("", name, segment.Name));
        }

        /// <summary>
        /// Lists the boxes that have a patch from source into them and from them to target; an
        /// empty end is skipped. Boxes with a patch to themselves are moved to the front. Example
        /// with source "", target "B" and boxes A (self), B (self), C: A goes first, giving [A]; B
        /// is the given end, so it goes in front, giving [B, A]; C is appended, giving [B, A, C].
        /// </summary>
        public List<BoxShape> CollectMatches(string source, string target, string name)
        {
            string key = PatchKey(source, target, name);
            if (!matchCache.ContainsKey(key))
            {
                bool insertedFirst = false;
                bool preferred = false;
                List<BoxShape> matches = new List<BoxShape>();
                foreach (BoxShape value in Outputs.Values)
                {
                    if ((source == "" || CollectPatches(source, value.Name, name)) && (target == "" || CollectPatches(value.Name, target, name)))
                    {
                        if (!preferred && CollectPatches(value.Name, value.Name, name))
                        {
                            // The preferred box is the self-patching one that is also the given
                            // end. It is placed first once, and every later self-patching box is
                            // appended.
                            if (((source == "") && (target == value.Name)) || ((target == "") && (source == value.Name)))
                            {
                                matches.Insert(0, value);
                                preferred = true;
                                insertedFirst = true;
                                continue;
                            }
                        }
                        if (!insertedFirst && CollectPatches(value.Name, value.Name, name))
                        {
                            matches.Insert(0, value);
                            insertedFirst = true;
                        }
                        else
                        {
                            matches.Add(value);
                        }
                    }
                }
                // The cached list itself is returned on every call, so a caller that changes it
                // also changes later results.
                matchCache.Add(key, matches);
            }
            return matchCache[key];
        }

        public IPatchSegment FindFirstItem()
        {
            if (Inputs == null || Inputs.Count <= 0)
            {
                return null;
            }

            // Returns the first input in dictionary enumeration order.
            return Inputs.Select(entry => entry.Value).FirstOrDefault();
        }

        public List<IPatchSegment> FilterItems(bool visible)
        {
            return Inputs.Values.Where((IPatchSegment segment) => segment.IsVisible == visible).ToList();
        }

        /// <summary>
        /// True when a chain of depth matches exists, each step matching from the previous box's
        /// name. For example, depth 2 needs a match X for name and then a match for X.Name. Depth 0
        /// is always true.
        /// </summary>
        public bool HasDepthMatch(string name, IPatchSegment segment, int depth)
        {
            if (depth == 0)
            {
                return true;
            }

            return FindMatches(name, segment).Any((BoxShape shape) => HasDepthMatch(shape.Name, segment, depth - 1));
        }

        private void AddConnectorFilter(int index)
        {
            FilterCondition condition = null;
            ConditionEntry connector = SystemData.Content.Connectors[index];

            // Five connector kinds become conditions that keep the connector's target; any other
            // kind is skipped.
            switch (connector.Kind)
            {
                case ConditionEntry.ConditionKind.MaxWeight:
                    condition = new FilterCondition(Slot.MaxWeight, connector.Name, connector.Target, connector.Condition);
                    break;
                case ConditionEntry.ConditionKind.MaxTiltAngle:
                    condition = new FilterCondition(Slot.MaxTiltAngle, connector.Name, connector.Target, connector.Condition);
                    break;
                case ConditionEntry.ConditionKind.MinTiltAngle:
                    condition = new FilterCondition(Slot.MinTiltAngle, connector.Name, connector.Target, connector.Condition);
                    break;
                case ConditionEntry.ConditionKind.AboveUpperLimit:
                    condition = new FilterCondition(Slot.AboveUpperLimit, connector.Name, connector.Target, connector.Condition);
                    break;
                case ConditionEntry.ConditionKind.BelowLowerLimit:
                    condition = new FilterCondition(Slot.BelowLowerLimit, connector.Name, connector.Target, connector.Condition);
                    break;
            }

            if (condition != null)
            {
                filters.Add(condition);
            }
        }

        private void AddElementFilter(int index)
        {
            FilterCondition condition = null;
            ConditionEntry element = SystemData.Content.Elements[index];

            // Only the box-count condition keeps a target. Tilt and lower-limit conditions get an
            // empty target, and the other kinds are skipped.
            switch (element.Kind)
            {
                case ConditionEntry.ConditionKind.MaxBoxCountByType:
                    condition = new FilterCondition(Slot.MaxBoxCountByType, element.Name, element.Target, element.Condition);
                    break;
                case ConditionEntry.ConditionKind.MaxTiltAngle:
                    condition = new FilterCondition(Slot.MaxTiltAngle, element.Name, "", element.Condition);
                    break;
                case ConditionEntry.ConditionKind.MinTiltAngle:
                    condition = new FilterCondition(Slot.MinTiltAngle, element.Name, "", element.Condition);
                    break;
                case ConditionEntry.ConditionKind.BelowLowerLimit:
                    condition = new FilterCondition(Slot.BelowLowerLimit, element.Name, "", element.Condition);
                    break;
            }

            if (condition != null)
            {
                filters.Add(condition);
            }
        }

        /// <summary>
        /// Returns a fresh list of the named array type's connections, so changing it leaves the
        /// definition untouched.
        /// </summary>
        public virtual List<NodeConnection> GetNodeConnections(string name)
        {
            List<NodeConnection> connections = new List<NodeConnection>();
            ArrayTypeDefinition definition = SystemData.Content.ArrayTypes.Find(name);

            for (int i = 0; i < definition.Connections.Count; i++)
            {
                connections.Add(definition.Connections[i]);
            }

            return connections;
        }

        public virtual ParameterList ResolveSettings(string name, string connection, int slot)
        {
            // Only the entry-name part of the slot is used; an unknown entry yields an empty
            // parameter list.
            SystemData.Content.ArrayTypes.Find(name).Connections.Find(connection).Slots[slot].GetParts(out string part, out string entryName);

            LibraryEntry entry = SystemData.Content.LibraryEntries.Find(entryName);

            if (entry == null)
            {
                return new ParameterList();
            }

            return entry.Parameters;
        }

        public virtual bool HasMultipleSources(string name)
        {
            if (multipleSourceCache.ContainsKey(name))
            {
                return multipleSourceCache[name];
            }

            bool hasMultiple = false;
            ArrayTypeDefinition definition = SystemData.Content.ArrayTypes.Find(name);

            // No connections gives false and two or more give true. With exactly one connection,
            // the result is true only when some slot names a library entry with more than one
            // parameter.
            switch (definition.Connections.Count)
            {
                case 0:
                    break;
                case 1:
                    {
                        int count = definition.Connections[0].Slots.Count;

                        for (int i = 0; i < count; i++)
                        {
                            definition.Connections[0].Slots[i].GetParts(out string part, out string entryName);

                            LibraryEntry entry = SystemData.Content.LibraryEntries.Find(entryName);

                            if (entry != null && entry.Parameters.Count > 1)
                            {
                                hasMultiple = true;
                                break;
                            }
                        }
                        break;
                    }
                default:
                    hasMultiple = true;
                    break;
            }

            // Any exception from Add is ignored, and the answer is then read back from the cache.
            try
            {
                multipleSourceCache.Add(name, hasMultiple);
            }
            catch { }

            return multipleSourceCache[name];
        }

        private Color displayColor;

        readonly License systemData;

        /// <summary>
        /// Cache keyed by array-type name, filled only by HasMultipleSources.
        /// </summary>
        readonly Dictionary<string, bool> multipleSourceCache = new Dictionary<string, bool>();
        /// <summary>
        /// Caches keyed by PatchKey. Entries are only ever added, never removed.
        /// </summary>
        readonly Dictionary<string, List<BoxShape>> matchCache = new Dictionary<string, List<BoxShape>>();
        readonly Dictionary<string, List<CurveTable>> patchCache = new Dictionary<string, List<CurveTable>>();
        List<FilterCondition> filters;
        Dictionary<string, IPatchResolver> patchTable;
        /// <summary>
        /// Slot target value meaning the slot feeds no input.
        /// </summary>
        const string NoInput = "noinput";

        /// <summary>
        /// Builds nothing: the definition, source, tables and dictionaries stay null, so the query
        /// methods cannot be used.
        /// </summary>
        public SystemView()
        {

        }

        public SystemView(IMediaInfo source) : base(source)
        {
            if (source.Data == null)
            {
                throw new InvalidOperationException();
            }

            systemData = SystemDefinitionService.GetOrParseDefinition(source.Data);
            // Either a full or a trial license makes the view active.
            IsActive = SystemData.HasLevel(LicenseFlags.LicenseLevel.Full) || SystemData.HasLevel(LicenseFlags.LicenseLevel.Trial);

            BuildDisplayColor();
            // BuildOrderedItems reads Inputs, so it must come after BuildInputs. CollectMatches
            // needs both Outputs and patchTable, which are built last.
            BuildInputs();
            BuildOrderedItems();
            BuildKeyValues();
            BuildDefaultKey();
            BuildFilters();
            BuildOutputs();
            BuildPatchTable();
        }
    }
}
