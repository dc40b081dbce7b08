using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using s4lo;
using s4sy;

namespace s4syno
{
    /// <summary>
    /// An item of the library. The database service keeps it as a record, its properties by name
    /// and its entries as "Flags.&lt;name&gt;", and its data and pictures packed beside it; the
    /// packed part is read when first asked for.
    /// </summary>
    internal class QueryResult : IQueryResult
    {
        private const string FlagPrefix = "Flags.";

        private const char ListSeparator = '|';

        private readonly IDictionary<string, string> record;

        private readonly Lazy<Tuple<object, IEnumerable<ItemImage>>> packed;

        public QueryResult(IDictionary<string, string> record, Func<byte[]> readData)
        {
            this.record = record;
            Flags = record.Where(entry => entry.Key.StartsWith(FlagPrefix))
                .ToDictionary(entry => entry.Key.Substring(FlagPrefix.Length), entry => entry.Value);
            packed = new Lazy<Tuple<object, IEnumerable<ItemImage>>>(() => Unpack(readData()));
        }

        public QueryResult(string id, object data, string creator, string version, DataTypeDescriptor dataType, string name, string description,
            IEnumerable<string> names, IDictionary<string, string> flags, IEnumerable<ItemTag> tags, IEnumerable<ItemImage> images)
            : this(ToRecord(id, creator, version, dataType, name, description, names, flags, tags), () => new byte[0])
        {
            packed = new Lazy<Tuple<object, IEnumerable<ItemImage>>>(() => Tuple.Create(data, (IEnumerable<ItemImage>)images.ToList()));
        }

        public string Id => Get("Id");

        public string Name => Get("Name");

        public string Creator => Get("Creator");

        public string Version => Get("Version");

        public IDictionary<string, string> Flags { get; }

        public DateTime Date => record.ContainsKey("Date") ? DateTime.Parse(Get("Date"), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind) : DateTime.MinValue;

        public object Data => packed.Value.Item1;

        public DataTypeDescriptor DataType => new DataTypeDescriptor(Get("DataType.Name"), Get("DataType.Version"), Get("DataType.Description"));

        public IEnumerable<ItemTag> Tags => List("Tags").Select(tag => new ItemTag(tag));

        public string Description => Get("Description");

        public IEnumerable<string> Names => List("Names");

        public IEnumerable<ItemImage> Images => packed.Value.Item2;

        /// <summary>
        /// The record the service stores, with the entries as they are now; an item built here takes
        /// the present time as its date.
        /// </summary>
        public IDictionary<string, string> Record => record.Where(entry => !entry.Key.StartsWith(FlagPrefix))
            .Concat(Flags.Select(flag => new KeyValuePair<string, string>(FlagPrefix + flag.Key, flag.Value)))
            .ToDictionary(entry => entry.Key, entry => entry.Value);

        /// <summary>
        /// The data and the pictures packed into one array: the data through its registered type
        /// under "Data", each picture in its own format under "Images.&lt;n&gt;".
        /// </summary>
        public byte[] Pack()
        {
            var store = new BinaryStore();
            var writer = Data as IColorWriter;
            if (writer != null)
                store.WriteObject(new KeyPath("Data"), writer);
            var images = Images.ToList();
            if (images.Count > 0)
                store.Write(new KeyPath("Images.Count"), images.Count);
            for (var index = 0; index < images.Count; index++)
            {
                var key = new KeyPath("Images." + index + ".");
                using (var stream = new MemoryStream())
                {
                    images[index].Picture.Save(stream, (ImageFormat)new ImageFormatConverter().ConvertFrom(images[index].FormatName));
                    store.Write(key + "Data", stream.ToArray());
                }
                store.Write(key + "Format", images[index].FormatName);
                store.Write(key + "Name", images[index].Name);
                store.Write(key + "Tags", images[index].Tags);
            }
            return store.S4FileSaveToByteArray(true);
        }

        private static Tuple<object, IEnumerable<ItemImage>> Unpack(byte[] data)
        {
            var store = new BinaryStore();
            store.S4FileLoadFromByteArray(data, true);
            IPersistable payload;
            store.ReadObject(new KeyPath("Data"), out payload, null);
            int count;
            store.Read(new KeyPath("Images.Count"), out count, 0);
            var images = new List<ItemImage>();
            for (var index = 0; index < count; index++)
            {
                var key = new KeyPath("Images." + index + ".");
                byte[] bytes;
                string format, name;
                string[] tags;
                store.Read(key + "Data", out bytes, new byte[0]);
                store.Read(key + "Format", out format, string.Empty);
                store.Read(key + "Name", out name, string.Empty);
                store.Read(key + "Tags", out tags, new string[0]);
                using (var stream = new MemoryStream(bytes))
                using (var image = Image.FromStream(stream))
                    images.Add(new ItemImage(new Bitmap(image), format, name, tags));
            }
            return Tuple.Create((object)payload, (IEnumerable<ItemImage>)images);
        }

        private static IDictionary<string, string> ToRecord(string id, string creator, string version, DataTypeDescriptor dataType, string name,
            string description, IEnumerable<string> names, IDictionary<string, string> flags, IEnumerable<ItemTag> tags)
        {
            var result = new Dictionary<string, string>
            {
                { "Id", id }, { "Name", name }, { "Version", version }, { "Creator", creator }, { "Description", description },
                { "Date", DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture) },
                { "Names", string.Join(ListSeparator.ToString(), names) }, { "Tags", string.Join(ListSeparator.ToString(), tags.Select(tag => tag.Name)) },
                { "DataType.Name", dataType.Name }, { "DataType.Version", dataType.Version }, { "DataType.Description", dataType.Description }
            };
            foreach (var flag in flags)
                result[FlagPrefix + flag.Key] = flag.Value;
            return result;
        }

        private IEnumerable<string> List(string property)
        {
            return Get(property).Split(new[] { ListSeparator }, StringSplitOptions.RemoveEmptyEntries);
        }

        private string Get(string property)
        {
            string value;
            return record.TryGetValue(property, out value) ? value : string.Empty;
        }
    }
}
