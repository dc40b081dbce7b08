using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using S3;
using TELVETIX.Base;

namespace eaba
{
    /// <summary>
    /// A loudspeaker system definition as a GLL file gives it: the header that GeneralSystemReader reads, and the
    /// content read by Read from further keys of the same document (the plain layout of S3.SystemDocument; fields
    /// separated by ';', list items by ','):
    ///   Name, Group, Category (texts; Name falls back to the model name),
    ///   Frame=key;title;default box type,... (a line-array frame), BoxType=key;title;input,... (a box type and its inputs),
    ///   Mesh=box type key;x y z,...;a b,... (its outline: points in metres, edges between signed 1-based point ids),
    ///   Coverage=box type key;horizontal;vertical (its opening angles in degrees; none, 0), Weight=box type key;kg (none, 0),
    ///   Connection=box type key;name;input+input:filter entry,... (an input configuration of a box type: its slots,
    ///   each the inputs it feeds, "noinput" for none, and the filter library entry they are set from),
    ///   Filter=key;title;filter key:title:gain in dB,... (a filter library entry and the filters it offers, each
    ///   a filter bank of that gain; title and gain may be left off),
    ///   Plugin=file name;base64 bytes (a plug-in file the system carries),
    ///   Licence=level,... (the licence levels the system holds; no Licence line, no licence data),
    ///   Component=name;version;level,... (a licensed component).
    ///   Limit=frame key;MaxBoxes or MinBoxes;count (the most or fewest boxes the frame may carry; none, no limit).
    ///   FrameGeometry=frame key;flown (true or false);start x y z;end x y z;length;pin point x y z,... (a frame's
    ///   geometry in metres; a Mesh line under the frame key gives its outline), Rigging=box type key;top x y z;bottom x y z
    ///   (a box type's rigging points in metres; none, 0),
    ///   Splay=frame key;upper box type;lower box type;angle[:label],... (the splay angles in degrees allowed between
    ///   the two box types in that frame), Preset=key;title;frame key (a named configuration) with its boxes top down
    ///   as PresetElement=preset key;box line (the box line as a configuration file's Element line, see ArrayElement),
    ///   ElementCondition= and ConnectorCondition=frame key (empty for every frame);kind (a ConditionEntry.ConditionKind);
    ///   value[;box type key] (a limit on the array's boxes or on its rigging).
    /// The licence flag is the vendor library's verdict on a signed file. This plain layout carries no such verdict and
    /// nothing here can give one, so no definition read here is authorized (IsAuthorized is always false) and the
    /// program's licence checks refuse it, as they refuse an unauthorized file.
    /// A line with too few fields or a malformed number, an unknown level, an edge to a missing point or a connection
    /// of an unknown box type throws InvalidDataException.
    /// </summary>
    public class License : GeneralSystem
    {
        private License(GeneralSystem header, string name, string group, string category, SystemContent content, ElementEntryList limits, LicenseData licenseData, bool isAuthorized)
            : base(header)
        {
            Name = name;
            Group = group;
            Category = category;
            Content = content;
            Limits = limits;
            LicenseData = licenseData;
            IsAuthorized = isAuthorized;
        }

        public string Name { get; }

        public string Group { get; }

        public string Category { get; }

        public SystemContent Content { get; }

        public ElementEntryList Limits { get; }

        /// <summary>
        /// The named line-array configurations (presets) the system carries.
        /// </summary>
        public PresetLibrary Library { get; private set; } = new PresetLibrary(new ReadOnlyItemList<KeyValueEntry>());

        /// <summary>
        /// The file of this system, as the document's layout writes it; a project built from the system reads it.
        /// </summary>
        public byte[] Data { get; private set; }

        /// <summary>
        /// Null when the file carries no licence data.
        /// </summary>
        public LicenseData LicenseData { get; }

        public bool IsAuthorized { get; }

        public bool HasLevel(LicenseFlags.LicenseLevel level)
        {
            return LicenseData != null && LicenseData.Levels.Contains(level);
        }

        public static License Read(GeneralSystem header, SystemDocument document)
        {
            var boxTypes = document.GetValues("BoxType").Select(line => Fields(line, 2)).ToList();
            var connections = document.GetValues("Connection").Select(line => Fields(line, 2)).ToList();
            foreach (string[] connection in connections.Where(connection => !boxTypes.Any(box => box[0] == connection[0])))
                throw new InvalidDataException("Connection of an unknown box type: " + connection[0]);
            var arrayTypes = boxTypes.Select(box => new ArrayTypeDefinition(box[0], box[1], new ReadOnlyItemList<BoxInput>(Items(box, 2).Select(input => new BoxInput(input))),
                new ReadOnlyItemList<NodeConnection>(
                connections.Where(connection => connection[0] == box[0]).Select(connection => new NodeConnection(connection[1], Items(connection, 2).Select(ReadSlot).ToList()))),
                ReadMesh(document.GetValues("Mesh").Select(line => Fields(line, 3)).FirstOrDefault(mesh => mesh[0] == box[0])))
            {
                Coverage = ReadCoverage(document.GetValues("Coverage").Select(line => Fields(line, 3)).FirstOrDefault(coverage => coverage[0] == box[0])),
                Weight = document.GetValues("Weight").Select(line => Fields(line, 2)).Where(weight => weight[0] == box[0]).Select(weight => Numbers(weight[1], 1)[0]).FirstOrDefault(),
                RiggingStart = ReadPoint(document.GetValues("Rigging").Select(line => Fields(line, 3)).FirstOrDefault(rigging => rigging[0] == box[0]), 1),
                RiggingEnd = ReadPoint(document.GetValues("Rigging").Select(line => Fields(line, 3)).FirstOrDefault(rigging => rigging[0] == box[0]), 2)
            });
            var entries = document.GetValues("Filter").Select(line => Fields(line, 2))
                .Select(entry => new LibraryEntry(entry[0], entry[1], new ParameterList(Items(entry, 2).Select(ReadPart))));
            var plugins = document.GetValues("Plugin").Select(line => Fields(line, 2)).Select(plugin => new PluginFile(plugin[0], Convert.FromBase64String(plugin[1])));
            var frames = document.GetValues("Frame").Select(line => Fields(line, 2)).Select(frame => ReadFrame(frame, document));
            var content = new SystemContent(new ReadOnlyItemList<ItemEntry>(frames), new ReadOnlyItemList<ArrayTypeDefinition>(arrayTypes), new ReadOnlyItemList<LibraryEntry>(entries), plugins.ToList())
            {
                SplayTables = new ReadOnlyItemList<SplayTable>(document.GetValues("Splay").Select(line => Fields(line, 4))
                    .Select(table => new SplayTable(table[0], table[1], table[2], Items(table, 3).Select(ReadSplayAngle).ToList()))),
                Elements = document.GetValues("ElementCondition").Select(line => Fields(line, 3)).Select(ReadCondition).ToList(),
                Connectors = document.GetValues("ConnectorCondition").Select(line => Fields(line, 3)).Select(ReadCondition).ToList()
            };
            var presets = document.GetValues("Preset").Select(line => Fields(line, 3)).Select(preset => new KeyValueEntry(preset[0], preset[1], ReadPreset(preset, document)));

            var limits = new ElementEntryList(document.GetValues("Limit").Select(line => Fields(line, 3)).Select(ReadLimit));

            LicenseData licenseData = null;
            IList<string> levels = document.GetValues("Licence");
            if (levels.Count > 0)
            {
                var components = document.GetValues("Component").Select(line => Fields(line, 2))
                    .Select(component => new LicensedComponent(component[0], component[1], Items(component, 2).Select(ReadLevel).ToList()));
                licenseData = new LicenseData(levels.SelectMany(line => line.Split(',')).Select(ReadLevel).ToList(), new ReadOnlyItemList<LicensedComponent>(components));
            }

            return new License(header, document.GetValue("Name") ?? header.ModelName, document.GetValue("Group") ?? "", document.GetValue("Category") ?? "", content, limits, licenseData, false)
            {
                Data = document.ToArray(),
                Library = new PresetLibrary(new ReadOnlyItemList<KeyValueEntry>(presets))
            };
        }

        private static string[] Fields(string line, int count)
        {
            string[] fields = line.Split(';').Select(field => field.Trim()).ToArray();
            if (fields.Length < count)
                throw new InvalidDataException("Too few fields: " + line);
            return fields;
        }

        private static IEnumerable<string> Items(string[] fields, int index)
        {
            return fields.Length <= index ? Enumerable.Empty<string>() : fields[index].Split(',').Select(item => item.Trim()).Where(item => item.Length > 0);
        }

        private static Mesh ReadMesh(string[] fields)
        {
            var mesh = new Mesh();
            if (fields == null)
                return mesh;
            foreach (double[] point in Items(fields, 1).Select(point => Numbers(point, 3)))
                mesh.Points.Add(new ItemLayer("", point[0], point[1], point[2]));
            foreach (double[] edge in Items(fields, 2).Select(edge => Numbers(edge, 2)))
            {
                if (edge[0] == 0 || edge[1] == 0 || Math.Abs(edge[0]) > mesh.Points.Count || Math.Abs(edge[1]) > mesh.Points.Count)
                    throw new InvalidDataException("Not a point of the mesh: " + string.Join(";", fields));
                mesh.Edges.Add(new Edge("", (int)edge[0], (int)edge[1]));
            }
            return mesh;
        }

        private static ItemEntry ReadFrame(string[] frame, SystemDocument document)
        {
            var entry = new ItemEntry(frame[0], frame[1], Items(frame, 2).ToList())
            {
                Mesh = ReadMesh(document.GetValues("Mesh").Select(line => Fields(line, 3)).FirstOrDefault(mesh => mesh[0] == frame[0]))
            };
            string[] geometry = document.GetValues("FrameGeometry").Select(line => Fields(line, 5)).FirstOrDefault(fields => fields[0] == frame[0]);
            if (geometry == null)
                return entry;
            if (!bool.TryParse(geometry[1], out bool flown))
                throw new InvalidDataException("Not true or false: " + geometry[1]);
            entry.IsFlown = flown;
            entry.Start = ReadPoint(geometry, 2);
            entry.End = ReadPoint(geometry, 3);
            entry.Length = Numbers(geometry[4], 1)[0];
            entry.PinPoints = Items(geometry, 5).Select(point => new s3.Point3D(Numbers(point, 3))).ToList();
            return entry;
        }

        private static ConditionEntry ReadCondition(string[] fields)
        {
            if (!Enum.TryParse(fields[1], true, out ConditionEntry.ConditionKind kind) || !Enum.IsDefined(typeof(ConditionEntry.ConditionKind), kind))
                throw new InvalidDataException("Unknown condition: " + string.Join(";", fields));
            return new ConditionEntry(fields[0], kind, fields.Length > 3 ? fields[3] : "", Numbers(fields[2], 1)[0]);
        }

        private static SplayAngle ReadSplayAngle(string item)
        {
            int separator = item.IndexOf(':');
            string angle = separator < 0 ? item : item.Substring(0, separator);
            return new SplayAngle(Numbers(angle, 1)[0], separator < 0 ? angle : item.Substring(separator + 1));
        }

        /// <summary>
        /// A preset's frame and its boxes, each given by a PresetElement line under the preset's key.
        /// </summary>
        private static Preset ReadPreset(string[] preset, SystemDocument document)
        {
            var configuration = new SystemDocument();
            configuration.Add("Type", preset[2]);
            foreach (string line in document.GetValues("PresetElement").Where(line => line.Split(';')[0].Trim() == preset[0]))
                configuration.Add("Element", line.Substring(line.IndexOf(';') + 1).Trim());
            var value = new Preset();
            value.Read(configuration);
            return value;
        }

        private static s3.Point3D ReadPoint(string[] fields, int index)
        {
            return fields == null ? new s3.Point3D() : new s3.Point3D(Numbers(fields[index], 3));
        }

        private static s3.Point3D ReadCoverage(string[] fields)
        {
            return fields == null ? new s3.Point3D() : new s3.Point3D(Numbers(fields[1], 1)[0], Numbers(fields[2], 1)[0], 0);
        }

        private static double[] Numbers(string text, int count)
        {
            string[] parts = text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            var numbers = new double[parts.Length];
            if (parts.Length != count || parts.Where((part, index) => !double.TryParse(part, NumberStyles.Float, CultureInfo.InvariantCulture, out numbers[index])).Any())
                throw new InvalidDataException("Not " + count + " numbers: " + text);
            return numbers;
        }

        private static ConnectionSlot ReadSlot(string slot)
        {
            int separator = slot.IndexOf(':');
            string inputs = separator < 0 ? slot : slot.Substring(0, separator);
            return new ConnectionSlot(inputs.Split('+').Select(input => input.Trim()).ToList(), separator < 0 ? "" : slot.Substring(separator + 1));
        }

        private static LibraryPart ReadPart(string part)
        {
            string[] fields = part.Split(':');
            double gain = 0;
            if (fields.Length > 2 && !double.TryParse(fields[2], NumberStyles.Float, CultureInfo.InvariantCulture, out gain))
                throw new InvalidDataException("Not a gain: " + part);
            return new LibraryPart(fields[0], fields.Length > 1 ? fields[1] : fields[0], new s3.MixerChannel { Gain = gain });
        }

        private static ElementEntry ReadLimit(string[] fields)
        {
            if (!Enum.TryParse(fields[1], true, out ElementEntry.LimitKind kind) || !Enum.IsDefined(typeof(ElementEntry.LimitKind), kind)
                || !int.TryParse(fields[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out int count))
                throw new InvalidDataException("Not a box limit: " + string.Join(";", fields));
            return new ElementEntry(fields[0], kind, count);
        }

        private static LicenseFlags.LicenseLevel ReadLevel(string level)
        {
            if (!Enum.TryParse(level.Trim(), true, out LicenseFlags.LicenseLevel value) || !Enum.IsDefined(typeof(LicenseFlags.LicenseLevel), value))
                throw new InvalidDataException("Unknown licence level: " + level);
            return value;
        }
    }
}
