using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace s4lo
{
    /// <summary>
    /// The key/value store of a file (PropertyStore's S4 data, the packed theme archive): values
    /// under string keys, packed to and from one byte array. The packed form is the entry count,
    /// then per entry its key, a type tag and the value, in the order the keys were first written;
    /// loading and saving again gives the same bytes. An empty store packs to an empty array, so a
    /// caller can leave the data out. Every caller asks for the binary form, the only one there is.
    /// </summary>
    public class BinaryStore : IBinaryStore, IDataStore
    {
        private static readonly Type[] Tags =
        {
            typeof(bool), typeof(byte), typeof(int), typeof(long), typeof(ulong), typeof(double),
            typeof(string), typeof(byte[]), typeof(int[]), typeof(double[]), typeof(string[])
        };

        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void S4FileLoadFromByteArray(byte[] data, bool binary)
        {
            values.Clear();
            if (data.Length == 0)
            {
                return;
            }
            using (BinaryReader reader = new BinaryReader(new MemoryStream(data)))
            {
                int count = reader.ReadInt32();
                for (int index = 0; index < count; index++)
                {
                    string key = reader.ReadString();
                    values.Add(key, Read(reader, reader.ReadByte()));
                }
            }
        }

        public byte[] S4FileSaveToByteArray(bool binary)
        {
            if (values.Count == 0)
            {
                return new byte[0];
            }
            MemoryStream stream = new MemoryStream();
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(values.Count);
                foreach (KeyValuePair<string, object> entry in values)
                {
                    writer.Write(entry.Key);
                    Write(writer, entry.Value);
                }
            }
            return stream.ToArray();
        }

        public void Read<T>(KeyPath key, out T value, T defaultValue)
        {
            value = values.TryGetValue(key.ToString(), out object stored) ? (T)stored : defaultValue;
        }

        public void Read<T>(KeyPath key, ICollection<T> items, ICollection<T> defaultItems)
        {
            items.Clear();
            foreach (T item in values.TryGetValue(key.ToString(), out object stored) ? (IEnumerable<T>)stored : defaultItems.ToArray())
            {
                items.Add(item);
            }
        }

        public void ReadObject<T>(KeyPath key, out T value, T defaultValue) where T : class, IPersistable
        {
            // Nothing stored under the key (a file from before the key existed) gives the default.
            value = values.ContainsKey((key + ColorServices.TypeKey).ToString()) ? (T)ColorServices.Read(this, key, new LoadState()) ?? defaultValue : defaultValue;
        }

        public void WriteObject<T>(KeyPath key, T value) where T : IColorWriter
        {
            ColorServices.Write(value, this, key, new SaveState());
        }

        /// <summary>
        /// Lists and sets are kept as arrays; a type that the packed form has no tag for throws
        /// NotSupportedException here rather than when saving.
        /// </summary>
        public void Write<T>(KeyPath key, T value)
        {
            object stored = value is ICollection<double> list ? list.ToArray() : value is ICollection<int> ints ? ints.ToArray() : (object)value;
            if (stored != null && Array.IndexOf(Tags, stored.GetType()) < 0)
            {
                throw new NotSupportedException("Cannot store a " + stored.GetType() + " under " + key);
            }
            values[key.ToString()] = stored;
        }

        private static void Write(BinaryWriter writer, object value)
        {
            writer.Write((byte)(value == null ? 255 : Array.IndexOf(Tags, value.GetType())));
            switch (value)
            {
                case bool flag: writer.Write(flag); break;
                case byte number: writer.Write(number); break;
                case int number: writer.Write(number); break;
                case long number: writer.Write(number); break;
                case ulong number: writer.Write(number); break;
                case double number: writer.Write(number); break;
                case string text: writer.Write(text); break;
                case byte[] bytes: writer.Write(bytes.Length); writer.Write(bytes); break;
                case int[] numbers: writer.Write(numbers.Length); Array.ForEach(numbers, writer.Write); break;
                case double[] numbers: writer.Write(numbers.Length); Array.ForEach(numbers, writer.Write); break;
                case string[] texts: writer.Write(texts.Length); Array.ForEach(texts, writer.Write); break;
            }
        }

        private static object Read(BinaryReader reader, byte tag)
        {
            switch (tag)
            {
                case 0: return reader.ReadBoolean();
                case 1: return reader.ReadByte();
                case 2: return reader.ReadInt32();
                case 3: return reader.ReadInt64();
                case 4: return reader.ReadUInt64();
                case 5: return reader.ReadDouble();
                case 6: return reader.ReadString();
                case 7: return reader.ReadBytes(reader.ReadInt32());
                case 8: return Enumerable.Range(0, reader.ReadInt32()).Select(i => reader.ReadInt32()).ToArray();
                case 9: return Enumerable.Range(0, reader.ReadInt32()).Select(i => reader.ReadDouble()).ToArray();
                case 10: return Enumerable.Range(0, reader.ReadInt32()).Select(i => reader.ReadString()).ToArray();
                case 255: return null;
                default: throw new InvalidDataException("Unknown value tag " + tag);
            }
        }
    }
}
