namespace Geometry
{
    #region Using Directives

    using System;
    using Numeric = System.Numerics;
    using System.Collections.Generic;
    using System.Linq;
    using System.IO;
    using System.IO.Compression;
    using System.Reflection;
    using System.Text;

    #endregion
    
    /// <summary>
    /// Keeps typed values under text keys in memory and serializes them all at once to a tagged
    /// binary layout. Only the types handled in writeDynamicToStream can be stored.
    /// </summary>
    public class BinaryDataStore : ValueStoreBase
    {

        #region Private Variables
        private const string _suffixTypeIndicator = "__STI__";
        private const string _suffixJsonTypeIndicator = "__RT__";
        private const string _suffixRealType = "__CR__";

        private const string _nullString = "__NULL__";

        /// <summary>
        /// Each element tag must stay below 32, or a tag plus a flag would collide with another
        /// tag.
        /// </summary>
        private const byte TM_TYPE_BOOL = 0;
        private const byte TM_TYPE_SBYTE = 1;
        private const byte TM_TYPE_BYTE = 2;
        private const byte TM_TYPE_SHORT = 3;
        private const byte TM_TYPE_USHORT = 4;
        private const byte TM_TYPE_INT = 5;
        private const byte TM_TYPE_UINT = 6;
        private const byte TM_TYPE_LONG = 7;
        private const byte TM_TYPE_ULONG = 8;
        private const byte TM_TYPE_FLOAT = 9;
        private const byte TM_TYPE_DOUBLE = 10;
        private const byte TM_TYPE_DECIMAL = 11;
        private const byte TM_TYPE_CHAR = 12;
        private const byte TM_TYPE_STRING = 13;
        private const byte TM_TYPE_COMPLEX = 14;
        /// <summary>
        /// Flag values are added to an element tag to form the tag byte. For example, a double
        /// array is 10 + 32 = 42 and a double collection is 10 + 64 = 74. These numbers are written
        /// into every stored byte stream, so changing one makes existing data unreadable.
        /// </summary>
        private const byte TM_FLAG_ARRAY = 32;
        private const byte TM_FLAG_COLLECTION = 64;

        private static TypeFilter _filterTypesForCollection;

        #endregion

        /// <summary>
        /// Holds the values as written. Values read back through FromBytes are new objects, and
        /// collections come back as List&lt;T&gt;.
        /// </summary>
        private Dictionary<string, Object> _dictionary = new Dictionary<string, object>();

        #region Encoding Methods

        /// <summary>
        /// This method intializes a new instance of the data store.
        /// </summary>
        public BinaryDataStore()
        {

        }


        /// <summary>
        /// This method transform the stored data to an array of bytes.
        /// </summary>
        /// <param name="useUTF8">Flag to specify whether to use UTF8 encoding (if not ASCII is assumed).</param>
        /// <returns>Byte array of the content of the store.</returns>
        public byte[] ToBytes(bool useUTF8)
        {
            // ASCII encoding turns characters outside 7-bit ASCII into '?'. The same flag must be
            // passed to FromBytes, or multi-byte text is decoded wrongly.
            Encoding textEncoding = new System.Text.ASCIIEncoding();
            if (useUTF8) textEncoding = new System.Text.UTF8Encoding();
            MemoryStream str = new MemoryStream();

            writeToStream(str, textEncoding, _dictionary.Count);
            foreach (KeyValuePair<string, object> entry in _dictionary)
            {
                writeToStream(str, textEncoding, entry.Key);
                writeDynamicToStream(str, textEncoding, entry.Value);
            }

            return str.ToArray();
        }

        /// <summary>
        /// This method loads and extract a byte array to the store.
        /// </summary>
        /// <param name="sourceBytes">Array of bytes coming from the source.</param>
        /// <param name="useUTF8">Flag to specify whether to use UTF8 encoding (if not ASCII is assumed).</param>
        public void FromBytes(byte[] sourceBytes, bool useUTF8)
        {
            FromBytesRange(sourceBytes, 0, sourceBytes.Length, useUTF8);
        }

        /// <summary>
        /// Method that extract and load a portion of a byte array into the store.
        /// </summary>
        /// <param name="sourceBytes">Byte array coming from the source</param>
        /// <param name="offset">Position from which reading starts</param>
        /// <param name="length">Number of bytes from position to be read from the byte array to be loaded</param>
        /// <param name="useUTF8">Flag to specify whether to use UTF8 encoding (if not ASCII is assumed).</param>
        public void FromBytesRange(byte[] sourceBytes, int offset, int length, bool useUTF8)
        {
            Encoding textEncoding = new System.Text.ASCIIEncoding();
            if (useUTF8) textEncoding = new System.Text.UTF8Encoding();
            MemoryStream str = new MemoryStream(sourceBytes, offset, length);

            // The entry count is read and checked before the dictionary is cleared, so a stream
            // too short to hold that many entries throws and the current content stays intact.
            int dictCount = readFromStream<int>(str, textEncoding);
            // Each entry takes at least one byte, so a count larger than the remaining bytes
            // cannot be valid. A negative count is rejected here as well.
            checkLength(str, dictCount);
            _dictionary.Clear();
            for (int lauf = 0; lauf < dictCount; lauf++)
            {
                string key = readFromStream<string>(str, textEncoding);
                _dictionary.Add(key, readDynamicFromStream(str, textEncoding));
            }
        }

        /// <summary>
        /// Reads information from a file and stores it into the store.
        /// </summary>
        /// <param name="path">File path</param>
        /// <param name="compress">Compression flag; if set, the file is read as GZip.</param>
        public void LoadGzipFile(string path, bool compress)
        {
            #region Compression
            FileStream fsIn = new FileStream(path, FileMode.Open, FileAccess.Read);
            try
            {

            if (compress)
            {
                
                #region Gzip

                // leaveOpen is true, so the file stream is not closed by the GZip stream and has
                // to be closed separately.
                GZipStream comprStream = new GZipStream(fsIn, CompressionMode.Decompress, true);
                var tempArray = new List<byte>();
                try
                {

                int data = 0;
                // Reads one byte at a time until ReadByte reports the end of the stream with -1.
                while (data != -1)
                {
                    data = comprStream.ReadByte();
                    tempArray.Add((byte)data);
                }

                }
                finally
                {
                    comprStream.Close();
                }
                fsIn.Close();
                // Files are always read as UTF-8, matching SaveGzipFile, which always writes with
                // UTF-8.
                FromBytes(tempArray.ToArray(), true);
                #endregion

            }
            else
            {
                
                #region No Compression
                var reader = new BinaryReader(fsIn);
                var bs = reader.ReadBytes((int)fsIn.Length);
                reader.Close();
                fsIn.Close();

                FromBytes(bs, true);
                #endregion
            }
            }
            finally
            {
                fsIn.Close();
            }
            #endregion
        }

        /// <summary>
        /// This method saves the content of the store into a file, optionally GZip compressed.
        /// </summary>
        /// <param name="path">File path</param>
        /// <param name="compress">Compression flag</param>
        public void SaveGzipFile(string path, bool compress)
        {
            // FileMode.Create truncates any existing file at this path.
            FileStream fs = new FileStream(path, FileMode.Create);

            try
            {
            if (compress)
            {
                #region OnlyGZip

                // leaveOpen is true, so closing comprStream flushes the GZip trailer into fs
                // without closing it. That close must happen before fs.Close, or the file ends
                // without a complete trailer.
                GZipStream comprStream = new GZipStream(fs, CompressionMode.Compress, true);
                // Files are always written with UTF-8 text, whatever flag other callers use with
                // ToBytes.
                byte[] data = ToBytes(true);
                comprStream.Write(data, 0, data.Length);
                comprStream.Close();

                #endregion
            }
            else
            {
                #region(no Compression)
                BinaryWriter writer = new BinaryWriter(fs);
                writer.Write(ToBytes(true));
                writer.Close();
                #endregion
            }
            fs.Close();
            }
            catch
            {
                fs.Close();
                File.Delete(path);
                throw;
            }
        }

        #endregion

        #region Native set methods

        /// <summary>
        /// This method allows to save an object of any type in the dictionary of the store.
        /// </summary>
        /// <typeparam name="T">Type of the element to be saved.</typeparam>
        /// <param name="key">Key/Identifier of the element in the Dictionary.</param>
        /// <param name="value">Value of any type to be saved in the store.</param>
        private void setObjectIntoBuild<T>(string key, T value)
        {
            if (value == null)
            {
                WriteNull(new CacheKey(key));
                return;
            }

            // Dictionary.Add throws on a duplicate key, so each key can be written only once per
            // store. Writing the same key again throws ArgumentException instead of overwriting.
            _dictionary.Add(key, value);
        }

        /// <summary>
        /// This method allows to retrieve an object from the store by its type.
        /// </summary>
        /// <typeparam name="T">Type of the Element to be retrieved.</typeparam>
        /// <param name="key">ID of the Element in the Dictionary</param>
        /// <param name="defaultValue">Default value of an element</param>
        /// <returns>The stored value, the type's default for a stored null, or the default value</returns>
        private T getObjectFromBuild<T>(string key, T defaultValue)
        {
            object dictResult;
            if (_dictionary.TryGetValue(key, out dictResult))
            {
                if (nullCheck(dictResult)) return default(T);
                // The cast needs the stored object to be of type T. After FromBytes, collections
                // are List<T>, so reading them as ICollection<T> works, but asking for a different
                // element type throws InvalidCastException.
                return (T) dictResult;
            }
            return defaultValue;
        }

        private bool nullCheck(object value)
        {
            // Only a string can be the null marker. Any other stored object is never treated as
            // null.
            string text = value as string;
            if (text == null) return false;
            return text == _nullString;
        }

        /// <summary>
        /// Ignores both arguments and accepts every interface.
        /// </summary>
        private static bool isInterfaceCollection(Type type, object criteria)
        {
            return true;
        }

        /// <summary>
        /// Guards every count and length read from the stream. It must pass before any array is
        /// sized from that number: a value of -1 or one above the remaining bytes throws
        /// InvalidDataException instead of causing a huge or negative allocation.
        /// </summary>
        private static void checkLength(Stream datastream, long length)
        {
            if (length < 0 || length > datastream.Length - datastream.Position)
                throw new InvalidDataException("Length read from stream exceeds the available data.");
        }

        private static void readFully(Stream datastream, byte[] buffer, int count)
        {
            int offset = 0;
            while (offset < count)
            {
                int read = datastream.Read(buffer, offset, count - offset);
                if (read <= 0) throw new EndOfStreamException("Stream ended before the expected data was read.");
                offset += read;
            }
        }

        #endregion

        #region Read/Write to Stream

        #region Single Object
        private void writeToStream<T>(Stream datastream, Encoding dataencoding, T value)
        {
            // writeToStream and readFromStream both switch on the code from TypeCodeTable. These
            // local numbers must therefore equal the TM_TYPE_ constants the reader uses, or a
            // value would be written in one layout and read in another.
            const byte TYPE_BOOL = 0;
            const byte TYPE_SBYTE = 1;
            const byte TYPE_BYTE = 2;
            const byte TYPE_SHORT = 3;
            const byte TYPE_USHORT = 4;
            const byte TYPE_INT = 5;
            const byte TYPE_UINT = 6;
            const byte TYPE_LONG = 7;
            const byte TYPE_ULONG = 8;
            const byte TYPE_FLOAT = 9;
            const byte TYPE_DOUBLE = 10;
            const byte TYPE_DECIMAL = 11;
            const byte TYPE_CHAR = 12;
            const byte TYPE_STRING = 13;
            const byte TYPE_COMPLEX = 14;

            // GetType needs a non-null value. ToBytes only reaches here with dictionary values,
            // and those are never null.
            Type valuetype = value.GetType();
            switch (TypeCodeTable.TypeCodes[valuetype])
            {
                case TYPE_BOOL:
                    {
                        byte[] bytes = BitConverter.GetBytes((bool)(Object)value);
                        datastream.Write(bytes, 0, bytes.Length);
                        break;
                    }
                case TYPE_SHORT:
                    {
                        byte[] bytes = BitConverter.GetBytes((short)(Object)value);
                        datastream.Write(bytes, 0, bytes.Length);
                        break;
                    }
                case TYPE_USHORT:
                    {
                        byte[] bytes = BitConverter.GetBytes((ushort)(Object)value);
                        datastream.Write(bytes, 0, bytes.Length);
                        break;
                    }
                case TYPE_INT:
                    {
                        byte[] bytes = BitConverter.GetBytes((int)(Object)value);
                        datastream.Write(bytes, 0, bytes.Length);
                        break;
                    }
                case TYPE_UINT:
                    {
                        byte[] bytes = BitConverter.GetBytes((uint)(Object)value);
                        datastream.Write(bytes, 0, bytes.Length);
                        break;
                    }
                case TYPE_LONG:
                    {
                        byte[] bytes = BitConverter.GetBytes((long)(Object)value);
                        datastream.Write(bytes, 0, bytes.Length);
                        break;
                    }
                case TYPE_ULONG:
                    {
                        byte[] bytes = BitConverter.GetBytes((ulong)(Object)value);
                        datastream.Write(bytes, 0, bytes.Length);
                        break;
                    }
                case TYPE_FLOAT:
                    {
                        byte[] bytes = BitConverter.GetBytes((float)(Object)value);
                        datastream.Write(bytes, 0, bytes.Length);
                        break;
                    }
                case TYPE_DOUBLE:
                    {
                        byte[] bytes = BitConverter.GetBytes((double)(Object)value);
                        datastream.Write(bytes, 0, bytes.Length);
                        break;
                    }
                case TYPE_BYTE:
                    {
                        byte[] bytes = { (byte)(Object)value };
                        datastream.Write(bytes, 0, bytes.Length);
                        break;
                    }
                case TYPE_SBYTE:
                    {
                        // An sbyte is stored as its two's-complement byte, so -1 is written as
                        // 255, and the (sbyte) cast on reading turns 255 back into -1.
                        byte[] bytes = { (byte)(sbyte)(Object)value };
                        datastream.Write(bytes, 0, bytes.Length);
                        break;
                    }
                case TYPE_DECIMAL:
                    {
                        // Always 16 bytes, which is what the decimal read branch expects.
                        byte[] bytes = DecimalBytes.DecimalToBytes((decimal)(Object)value);
                        datastream.Write(bytes, 0, bytes.Length);
                        break;
                    }
                case TYPE_CHAR:
                    {
                        // A char is written as encoded text with an Int16 byte length in front.
                        // With UTF-8 a char takes 1 to 3 bytes, for example 'é' gives length 2
                        // plus 2 bytes.
                        byte[] bytes = dataencoding.GetBytes(value.ToString());
                        byte[] byteslength = BitConverter.GetBytes((short)bytes.Length);
                        datastream.Write(byteslength, 0, byteslength.Length);
                        datastream.Write(bytes, 0, bytes.Length);
                        break;
                    }
                case TYPE_STRING:
                    {
                        byte[] bytes = dataencoding.GetBytes((String)(Object)value);
                        // Strings use an Int32 length prefix, unlike the Int16 prefix for a single
                        // char. The reader must use the same widths.
                        byte[] byteslength = BitConverter.GetBytes(bytes.Length);
                        datastream.Write(byteslength, 0, byteslength.Length);
                        datastream.Write(bytes, 0, bytes.Length);
                        break;
                    }
                case TYPE_COMPLEX:
                    {
                        // A Complex takes 16 bytes: the real part as a double, then the imaginary
                        // part as a double, in that order.
                        byte[] bytesreal = BitConverter.GetBytes(((Numeric.Complex)(Object)value).Real);
                        byte[] bytesimag = BitConverter.GetBytes(((Numeric.Complex)(Object)value).Imaginary);
                        datastream.Write(bytesreal, 0, bytesreal.Length);
                        datastream.Write(bytesimag, 0, bytesimag.Length);
                        break;
                    }
            }
        }

        #endregion

        #region Array Elements

        private void writeArrayToStream<T>(Stream datastream, Encoding dataencoding, T[] value)
        {
            // Array layout: Int32 length, Int32 lower bound, then the elements. readArray reads
            // the lower bound and discards it, so arrays always come back zero-based.
            int length = value.Length;
            writeToStream(datastream, dataencoding, length);
            int lowerBound = value.GetLowerBound(0);
            writeToStream(datastream, dataencoding, lowerBound);
            for (var lauf = lowerBound; lauf < lowerBound + length; lauf++)
            {
                writeToStream(datastream, dataencoding, value[lauf]);
            }
        }

        private void writeCollectionToStream<T>(Stream datastream, Encoding dataencoding, ICollection<T> value)
        {
            // Collection layout: Int32 count, then the elements in enumeration order, with no
            // lower bound field.
            writeToStream(datastream, dataencoding, value.Count);
            foreach (var varentry in value) writeToStream(datastream, dataencoding, varentry);
        }

        #endregion

        #region Dynamic Type

        /// <summary>
        /// Writes one tag byte followed by the payload for that tag. Any value type not listed here
        /// throws, so only the primitive types, string, Complex, their arrays and
        /// ICollection&lt;T&gt; of them can be stored.
        /// </summary>
        private void writeDynamicToStream(Stream datastream, Encoding dataencoding, object value)
        {
            Type valueType = value.GetType();
            // The filter delegate is created once and then shared by all instances through the
            // static field.
            if (_filterTypesForCollection == null) _filterTypesForCollection = isInterfaceCollection;
            // The filter accepts every interface, so this list holds all interfaces of the value's
            // type. The collection branches look for an exact closed ICollection<T> in it.
            List<Type> getallinterfaces = valueType.FindInterfaces(_filterTypesForCollection, null).ToList();

            // Each exact type is tested before its array and before the interface test. Arrays
            // also implement ICollection<T>, so if the collection test came first, an array would
            // be tagged and read back as a List<T>.
            if (valueType == typeof(Boolean))
            {
                datastream.WriteByte(TM_TYPE_BOOL);
                writeToStream(datastream, dataencoding, (Boolean)value);
            }
            else if (valueType == typeof(Boolean[]))
            {
                datastream.WriteByte(TM_TYPE_BOOL + TM_FLAG_ARRAY);
                writeArrayToStream(datastream, dataencoding, (Boolean[])value);
            }
            else if (getallinterfaces.Contains(typeof(ICollection<Boolean>)))
            {
                datastream.WriteByte(TM_TYPE_BOOL + TM_FLAG_COLLECTION);
                writeCollectionToStream(datastream, dataencoding, (ICollection<Boolean>)value);
            }
            else if (valueType == typeof(Int16))
            {
                datastream.WriteByte(TM_TYPE_SHORT);
                writeToStream(datastream, dataencoding, (Int16)value);
            }
            else if (valueType == typeof(Int16[]))
            {
                datastream.WriteByte(TM_TYPE_SHORT + TM_FLAG_ARRAY);
                writeArrayToStream(datastream, dataencoding, (Int16[])value);
            }
            else if (getallinterfaces.Contains(typeof(ICollection<Int16>)))
            {
                datastream.WriteByte(TM_TYPE_SHORT + TM_FLAG_COLLECTION);
                writeCollectionToStream(datastream, dataencoding, (ICollection<Int16>)value);
            }
            else if (valueType == typeof(UInt16))
            {
                datastream.WriteByte(TM_TYPE_USHORT);
                writeToStream(datastream, dataencoding, (UInt16)value);
            }
            else if (valueType == typeof(UInt16[]))
            {
                datastream.WriteByte(TM_TYPE_USHORT + TM_FLAG_ARRAY);
                writeArrayToStream(datastream, dataencoding, (UInt16[])value);
            }
            else if (getallinterfaces.Contains(typeof(ICollection<UInt16>)))
            {
                datastream.WriteByte(TM_TYPE_USHORT + TM_FLAG_COLLECTION);
                writeCollectionToStream(datastream, dataencoding, (ICollection<UInt16>)value);
            }
            else if (valueType == typeof(Int32))
            { 
                datastream.WriteByte(TM_TYPE_INT);
                writeToStream(datastream, dataencoding, (Int32)value);
            }
            else if (valueType == typeof(Int32[]))
            {
                datastream.WriteByte(TM_TYPE_INT + TM_FLAG_ARRAY);
                writeArrayToStream(datastream, dataencoding, (Int32[])value);
            }
            else if (getallinterfaces.Contains(typeof(ICollection<Int32>)))
            {
                datastream.WriteByte(TM_TYPE_INT + TM_FLAG_COLLECTION);
                writeCollectionToStream(datastream, dataencoding, (ICollection<Int32>)value);
            }
            else if (valueType == typeof(UInt32))
            {
                datastream.WriteByte(TM_TYPE_UINT);
                writeToStream(datastream, dataencoding, (UInt32)value);
            }
            else if (valueType == typeof(UInt32[]))
            {
                datastream.WriteByte(TM_TYPE_UINT + TM_FLAG_ARRAY);
                writeArrayToStream(datastream, dataencoding, (UInt32[])value);
            }
            else if (getallinterfaces.Contains(typeof(ICollection<UInt32>)))
            {
                datastream.WriteByte(TM_TYPE_UINT + TM_FLAG_COLLECTION);
                writeCollectionToStream(datastream, dataencoding, (ICollection<UInt32>)value);
            }
            else if (valueType == typeof(Int64))
            {
                datastream.WriteByte(TM_TYPE_LONG);
                writeToStream(datastream, dataencoding, (Int64)value);
            }
            else if (valueType == typeof(Int64[]))
            {
                datastream.WriteByte(TM_TYPE_LONG + TM_FLAG_ARRAY);
                writeArrayToStream(datastream, dataencoding, (Int64[])value);
            }
            else if (getallinterfaces.Contains(typeof(ICollection<Int64>)))
            {
                datastream.WriteByte(TM_TYPE_LONG + TM_FLAG_COLLECTION);
                writeCollectionToStream(datastream, dataencoding, (ICollection<Int64>)value);
            }
            else if (valueType == typeof(UInt64))
            {
                datastream.WriteByte(TM_TYPE_ULONG);
                writeToStream(datastream, dataencoding, (UInt64)value);
            }
            else if (valueType == typeof(UInt64[]))
            {
                datastream.WriteByte(TM_TYPE_ULONG + TM_FLAG_ARRAY);
                writeArrayToStream(datastream, dataencoding, (UInt64[])value);
            }
            else if (getallinterfaces.Contains(typeof(ICollection<UInt64>)))
            {
                datastream.WriteByte(TM_TYPE_ULONG + TM_FLAG_COLLECTION);
                writeCollectionToStream(datastream, dataencoding, (ICollection<UInt64>)value);
            }
            else if (valueType == typeof(Single))
            {
                datastream.WriteByte(TM_TYPE_FLOAT);
                writeToStream(datastream, dataencoding, (Single)value);
            }
            else if (valueType == typeof(Single[]))
            {
                datastream.WriteByte(TM_TYPE_FLOAT + TM_FLAG_ARRAY);
                writeArrayToStream(datastream, dataencoding, (Single[])value); 
            }
            else if (getallinterfaces.Contains(typeof(ICollection<Single>)))
            {
                datastream.WriteByte(TM_TYPE_FLOAT + TM_FLAG_COLLECTION);
                writeCollectionToStream(datastream, dataencoding, (ICollection<Single>)value);
            }
            else if (valueType == typeof(Double))
            {
                datastream.WriteByte(TM_TYPE_DOUBLE);
                writeToStream(datastream, dataencoding, (Double)value);
            }
            else if (valueType == typeof(Double[]))
            {
                datastream.WriteByte(TM_TYPE_DOUBLE + TM_FLAG_ARRAY);
                writeArrayToStream(datastream, dataencoding, (Double[])value);
            }
            else if (getallinterfaces.Contains(typeof(ICollection<Double>)))
            {
                datastream.WriteByte(TM_TYPE_DOUBLE + TM_FLAG_COLLECTION);
                writeCollectionToStream(datastream, dataencoding, (ICollection<Double>)value);
            }
            else if (valueType == typeof(Byte))
            {
                datastream.WriteByte(TM_TYPE_BYTE);
                writeToStream(datastream, dataencoding,(Byte)value);
            }
            else if (valueType == typeof(Byte[]))
            {
                datastream.WriteByte(TM_TYPE_BYTE + TM_FLAG_ARRAY);
                writeArrayToStream(datastream, dataencoding, (Byte[])value);
            }
            else if (getallinterfaces.Contains(typeof(ICollection<Byte>)))
            {
                datastream.WriteByte(TM_TYPE_BYTE + TM_FLAG_COLLECTION);
                writeCollectionToStream(datastream, dataencoding, (ICollection<Byte>)value);
            }
            else if (valueType == typeof(SByte))
            { 
                datastream.WriteByte(TM_TYPE_SBYTE);
                writeToStream(datastream, dataencoding, (SByte)value);
            }
            else if (valueType == typeof(SByte[]))
            {
                datastream.WriteByte(TM_TYPE_SBYTE + TM_FLAG_ARRAY);
                writeArrayToStream(datastream, dataencoding, (SByte[])value);
            }
            else if (getallinterfaces.Contains(typeof(ICollection<SByte>)))
            {
                datastream.WriteByte(TM_TYPE_SBYTE + TM_FLAG_COLLECTION);
                writeCollectionToStream(datastream, dataencoding, (ICollection<SByte>)value);
            }
            else if (valueType == typeof(Decimal))
            {
                datastream.WriteByte(TM_TYPE_DECIMAL);
                writeToStream(datastream, dataencoding, (Decimal)value);
            }
            else if (valueType == typeof(Decimal[]))
            {
                datastream.WriteByte(TM_TYPE_DECIMAL + TM_FLAG_ARRAY);
                writeArrayToStream(datastream, dataencoding, (Decimal[])value);
            }
            else if (getallinterfaces.Contains(typeof(ICollection<Decimal>)))
            {
                datastream.WriteByte(TM_TYPE_DECIMAL + TM_FLAG_COLLECTION);
                writeCollectionToStream(datastream, dataencoding, (ICollection<Decimal>)value);
            }
            else if (valueType == typeof(Char))
            {
                datastream.WriteByte(TM_TYPE_CHAR);
                writeToStream(datastream, dataencoding, (Char)value);
            }
            else if (valueType == typeof(Char[]))
            {
                datastream.WriteByte(TM_TYPE_CHAR + TM_FLAG_ARRAY);
                writeArrayToStream(datastream, dataencoding, (Char[])value);
            }
            else if (getallinterfaces.Contains(typeof(ICollection<Char>)))
            {
                datastream.WriteByte(TM_TYPE_CHAR + TM_FLAG_COLLECTION);
                writeCollectionToStream(datastream, dataencoding, (ICollection<Char>)value);
            }
            else if (valueType == typeof(String))
            {
                datastream.WriteByte(TM_TYPE_STRING);
                writeToStream(datastream, dataencoding, (String)value);
            }
            else if (valueType == typeof(String[]))
            {
                datastream.WriteByte(TM_TYPE_STRING + TM_FLAG_ARRAY);
                writeArrayToStream(datastream, dataencoding, (String[])value);
            }
            else if (getallinterfaces.Contains(typeof(ICollection<String>)))
            {
                datastream.WriteByte(TM_TYPE_STRING + TM_FLAG_COLLECTION);
                writeCollectionToStream(datastream, dataencoding, (ICollection<String>)value);
            }
            else if (valueType == typeof(Numeric.Complex))
            {
                datastream.WriteByte(TM_TYPE_COMPLEX);
                writeToStream(datastream, dataencoding, (Numeric.Complex)value);
            }
            else if (valueType == typeof(Numeric.Complex[]))
            {
                datastream.WriteByte(TM_TYPE_COMPLEX + TM_FLAG_ARRAY);
                writeArrayToStream(datastream, dataencoding, (Numeric.Complex[])value);
            }
            else if (getallinterfaces.Contains(typeof(ICollection<Numeric.Complex>)))
            {
                datastream.WriteByte(TM_TYPE_COMPLEX + TM_FLAG_COLLECTION);
                writeCollectionToStream(datastream, dataencoding, (ICollection<Numeric.Complex>)value);
            } 
            else throw new InvalidOperationException("Type cannot be written to stream!");
        }

        #endregion


        #region Read Functions
        #region Single Object
        /// <summary>
        /// The byte count read for each type must match what writeToStream writes for it.
        /// BitConverter uses the machine's byte order, so data is read back only on machines with
        /// the same endianness.
        /// </summary>
        private T readFromStream<T>(Stream datastream, Encoding dataencoding)
        {
            var valueType = typeof(T);

            switch (TypeCodeTable.TypeCodes[valueType])
            {
                case TM_TYPE_BOOL:
                    {
                        var bytes = new byte[1];
                        readFully(datastream, bytes, 1);
                        return (T)(Object)BitConverter.ToBoolean(bytes, 0);
                    }
                case TM_TYPE_SHORT:
                    {
                        var bytes = new byte[2];
                        readFully(datastream, bytes, 2);
                        return (T)(Object)BitConverter.ToInt16(bytes, 0);
                    }
                case TM_TYPE_USHORT:
                    {
                        var bytes = new byte[2];
                        readFully(datastream, bytes, 2);
                        return (T)(Object)BitConverter.ToUInt16(bytes, 0);
                    }
                case TM_TYPE_INT:
                    {
                        var bytes = new byte[4];
                        readFully(datastream, bytes, 4);
                        return (T)(Object)BitConverter.ToInt32(bytes, 0);
                    }
                case TM_TYPE_UINT:
                    {
                        var bytes = new byte[4];
                        readFully(datastream, bytes, 4);
                        return (T)(Object)BitConverter.ToUInt32(bytes, 0);
                    }
                case TM_TYPE_LONG:
                    {
                        var bytes = new byte[8];
                        readFully(datastream, bytes, 8);
                        return (T)(Object)BitConverter.ToInt64(bytes, 0);
                    }
                case TM_TYPE_ULONG:
                    {
                        var bytes = new byte[8];
                        readFully(datastream, bytes, 8);
                        return (T)(Object)BitConverter.ToUInt64(bytes, 0);
                    }
                case TM_TYPE_FLOAT:
                    {
                        var bytes = new byte[4];
                        readFully(datastream, bytes, 4);
                        return (T)(Object)BitConverter.ToSingle(bytes, 0);
                    }
                case TM_TYPE_DOUBLE:
                    {
                        var bytes = new byte[8];
                        readFully(datastream, bytes, 8);
                        return (T)(Object)BitConverter.ToDouble(bytes, 0);
                    }
                case TM_TYPE_BYTE:
                    {
                        // A tag byte is read through this branch. If the stream has ended, an
                        // EndOfStreamException is thrown.
                        var bytes = new byte[1];
                        readFully(datastream, bytes, 1);
                        return (T)(Object)bytes[0];
                    }
                case TM_TYPE_SBYTE:
                    {
                        var bytes = new byte[1];
                        readFully(datastream, bytes, 1);
                        return (T)(Object)((sbyte)bytes[0]);
                    }


                // Not so easy they are dealing with more bytes.
                case TM_TYPE_DECIMAL:
                    {
                        var bytes = new byte[16];
                        readFully(datastream, bytes, 16);
                        return (T)(Object)DecimalBytes.DecimalFromBytes(bytes);
                    }
                case TM_TYPE_CHAR:
                    {
                        // The Int16 length prefix is checked before allocating, so a negative or
                        // oversized prefix throws.
                        short length = readFromStream<Int16>(datastream, dataencoding);
                        checkLength(datastream, length);
                        var bytes = new byte[length];
                        datastream.Read(bytes, 0, length);
                        // Only the first character of the decoded text is returned. A char written
                        // by writeToStream decodes to exactly one character.
                        return (T)(Object)(dataencoding.GetString(bytes).ToCharArray(0, 1)[0]);
                    }
                case TM_TYPE_STRING:
                    {
                        int length = readFromStream<Int32>(datastream, dataencoding);
                        checkLength(datastream, length);
                        var bytes = new byte[length];
                        datastream.Read(bytes, 0, length);
                        return (T)(Object)dataencoding.GetString(bytes);
                    }
                case TM_TYPE_COMPLEX:
                    {
                        var bytesreal = new byte[8];
                        var bytesimag = new byte[8];
                        readFully(datastream, bytesreal, 8);
                        readFully(datastream, bytesimag, 8);
                        return (T)(Object)new Numeric.Complex(BitConverter.ToDouble(bytesreal, 0), BitConverter.ToDouble(bytesimag, 0));
                    }
                default:
                    {
                        // An unknown type code here means T is not a supported element type.
                        throw new Exception("Unknown type to be read from stream.");
                    }
            }
        }
        #endregion
        #region Array
        private T[] readArray<T>(Stream datastream, Encoding dataencoding)
        {
            Int32 dim1Count = readFromStream<Int32>(datastream, dataencoding);
            // The lower bound stored by writeArrayToStream is skipped here. The read is still
            // needed to keep the stream position aligned.
            readFromStream<Int32>(datastream, dataencoding);
            checkLength(datastream, dim1Count);
            var result = new T[dim1Count];
            for (var lauf = 0; lauf < dim1Count; lauf++)
            {
                result[lauf] = readFromStream<T>(datastream, dataencoding);
            }
            return result;
        }
        #endregion
        #region Collection
        private ICollection<T> readCollection<T>(Stream datastream, Encoding dataencoding)
        {            
            int listLength = readFromStream<Int32>(datastream, dataencoding);
            checkLength(datastream, listLength);
            // The list is created with its final capacity because the count has already been
            // checked against the remaining bytes.
            ICollection<T> result = new List<T>(listLength);
            for (var lauf = 0; lauf < listLength; lauf++)
            {
                result.Add(readFromStream<T>(datastream, dataencoding));
            }

            return result;
        }

        #endregion

        #region Dynamic
        /// <summary>
        /// Reads the tag byte written by writeDynamicToStream and dispatches on the same tag
        /// arithmetic. Collections always come back as List&lt;T&gt;, whatever collection type was
        /// written.
        /// </summary>
        private Object readDynamicFromStream(Stream datastream, Encoding dataencoding)
        {
            Object result = null;

            byte TypeHint = readFromStream<byte>(datastream, dataencoding);

            switch (TypeHint)
            {
                case TM_TYPE_BOOL:
                    {
                        result = readFromStream<bool>(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_BOOL + TM_FLAG_ARRAY:
                    {
                        result = readArray<bool>(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_BOOL + TM_FLAG_COLLECTION:
                    {
                        result = readCollection<bool>(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_SHORT:
                    {
                        result = readFromStream<Int16>(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_SHORT + TM_FLAG_ARRAY:
                    {
                        result = readArray<Int16>(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_SHORT + TM_FLAG_COLLECTION:
                    {
                        result = readCollection<Int16>(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_USHORT:
                    {
                        result = readFromStream<UInt16>(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_USHORT + TM_FLAG_ARRAY:
                    {
                        result = readArray<UInt16>(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_USHORT + TM_FLAG_COLLECTION:
                    {
                        result = readCollection<UInt16>(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_INT:
                    {
                        result = readFromStream<Int32>(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_INT + TM_FLAG_ARRAY:
                    {
                        result = readArray<Int32>(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_INT + TM_FLAG_COLLECTION:
                    {
                        result = readCollection<Int32>(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_UINT:
                    {
                        result = readFromStream<UInt32>(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_UINT + TM_FLAG_ARRAY:
                    {
                        result = readArray<UInt32>(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_UINT + TM_FLAG_COLLECTION:
                    {
                        result = readCollection<UInt32>(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_LONG:
                    {
                        result = readFromStream<Int64>(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_LONG + TM_FLAG_ARRAY:
                    {
                        result = readArray<Int64>(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_LONG + TM_FLAG_COLLECTION:
                    {
                        result = readCollection<Int64>(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_ULONG:
                    {
                        result = readFromStream<UInt64>(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_ULONG + TM_FLAG_ARRAY:
                    {
                        result = readArray<UInt64>(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_ULONG + TM_FLAG_COLLECTION:
                    {
                        result = readCollection<UInt64>(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_FLOAT:
                    {
                        result = readFromStream<Single>(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_FLOAT + TM_FLAG_ARRAY:
                    {
                        result = readArray<Single>(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_FLOAT + TM_FLAG_COLLECTION:
                    {
                        result = readCollection<Single>(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_DOUBLE:
                    {
                        result = readFromStream<Double>(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_DOUBLE + TM_FLAG_ARRAY:
                    {
                        result = readArray<Double>(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_DOUBLE + TM_FLAG_COLLECTION:
                    {
                        result = readCollection<Double>(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_BYTE:
                    {
                        result = readFromStream<Byte>(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_BYTE + TM_FLAG_ARRAY:
                    {
                        result = readArray<Byte>(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_BYTE + TM_FLAG_COLLECTION:
                    {
                        result = readCollection<Byte>(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_SBYTE:
                    {
                        result = readFromStream<SByte>(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_SBYTE + TM_FLAG_ARRAY:
                    {
                        result = readArray<SByte>(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_SBYTE + TM_FLAG_COLLECTION:
                    {
                        result = readCollection<SByte>(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_DECIMAL:
                    {
                        result = readFromStream<Decimal>(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_DECIMAL + TM_FLAG_ARRAY:
                    {
                        result = readArray<Decimal>(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_DECIMAL + TM_FLAG_COLLECTION:
                    {
                        result = readCollection<Decimal>(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_CHAR:
                    {
                        result = readFromStream<Char>(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_CHAR + TM_FLAG_ARRAY:
                    {
                        result = readArray<Char>(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_CHAR + TM_FLAG_COLLECTION:
                    {
                        result = readCollection<Char>(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_STRING:
                    {
                        result = readFromStream<String>(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_STRING + TM_FLAG_ARRAY:
                    {
                        result = readArray<String>(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_STRING + TM_FLAG_COLLECTION:
                    {
                        result = readCollection<String>(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_COMPLEX:
                    {
                        result = readFromStream<Numeric.Complex >(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_COMPLEX + TM_FLAG_ARRAY:
                    {
                        result = readArray<Numeric.Complex>(datastream, dataencoding);
                        break;
                    }
                case TM_TYPE_COMPLEX + TM_FLAG_COLLECTION:
                    {
                        result = readCollection<Numeric.Complex>(datastream, dataencoding);
                        break;
                    }
                default:
                    throw new InvalidDataException("Unknown type tag read from stream.");
            }

            return result;
        }
        #endregion
        #endregion
        #endregion

        #region set and get Methods

        /// <summary>
        /// This method saves a binary record into the store, together with its type indicator.
        /// </summary>
        /// <typeparam name="T">Type of the element to be saved.</typeparam>
        /// <param name="theID">Identifier of the object to be saved into the store</param>
        /// <param name="theValue">Value to be saved into the store.</param>
        public override void WriteStruct2<T>(CacheKey theID, T theValue)
        {
            this.WritePrimitive(theID, theValue.ToBytes());
            this.WritePrimitive(theID + _suffixTypeIndicator, theValue.GetDataTypeIndicator());
        }

        /// <summary>
        /// This method stores an entire array into the store
        /// </summary>
        /// <typeparam name="T">Type of the element to be saved.</typeparam>
        /// <param name="theID">Unique identifier of the element to be saved.</param>
        /// <param name="theValue">Array to be saved in the store</param>
        public override void WriteStruct2<T>(CacheKey theID, T[] theValue)
        {
            if (theValue == null)
            {
                this.WriteNull(theID);
                return;
            }

            // Records are joined back to back with nothing between them. The reader splits them
            // again using the byte size of default(T), so every record of T must produce the same
            // number of bytes.
            List<byte> numTempList = new List<byte>();
            for (int lauf = 0; lauf < theValue.Length; lauf++)
            {
                byte[] tempList = ((IBinarySource)theValue[lauf]).ToBytes();
                numTempList.AddRange(new List<byte>(tempList));
            }

            setObjectIntoBuild<byte[]>(theID.GetText(), numTempList.ToArray());
            T dummN = default(T);

            // An empty array has no element to ask for its indicator, so default(T) provides it.
            // The read side compares against default(T) as well, so both sides match.
            if (theValue.Length >= 1)
            {
                this.WritePrimitive(theID + _suffixTypeIndicator, theValue[0].GetDataTypeIndicator());
            }
            else
            {
                this.WritePrimitive(theID + _suffixTypeIndicator, dummN.GetDataTypeIndicator());
            }
        }
        #region Collection
        /// <summary>
        /// This method allows to keep a register of a collection into the store.
        /// </summary>
        /// <typeparam name="T">Type of the elements of the collection.</typeparam>
        /// <param name="theID">Identifier of the collection</param>
        /// <param name="theValue">Collection to be saved</param>
        public override void WriteStruct2<T>(CacheKey theID, ICollection<T> theValue)
        {
            if (theValue == null) throw new System.Exception("A collection to be saved must not be null.");

            List<byte> numTempList = new List<byte>();

            foreach (T varElement in theValue)
            {
                // Each element must implement IBinarySource, or this cast throws
                // InvalidCastException.
                byte[] tempList = ((IBinarySource)varElement).ToBytes();
                numTempList.AddRange(new List<byte>(tempList));
            }

            // A null collection is rejected above, so the null marker is never written under a
            // collection key here.
            setObjectIntoBuild(theID.GetText(), numTempList.ToArray());
            T dummN = default(T);
            this.WritePrimitive(theID + _suffixTypeIndicator, dummN.GetDataTypeIndicator());
        }
        #endregion

        #region get section

        /// <summary>
        /// This method tells whether an entry is stored under the identifier.
        /// </summary>
        /// <param name="theID">Identifier of the entry</param>
        public override bool IsNull(CacheKey theID)
        {
            return _dictionary.ContainsKey(theID.GetText());
        }

        /// <summary>
        /// This method obtains a binary record from the store.
        /// </summary>
        /// <typeparam name="T">Type of the record</typeparam>
        /// <param name="theID">Identifier of the record</param>
        /// <param name="theValue">Record read from the store</param>
        /// <param name="theDefaultValue">Default value</param>
        public override void ReadStruct2<T>(CacheKey theID, out T theValue, T theDefaultValue)
        {
            var checkIfExists = _dictionary.ContainsKey(theID.GetText());

            if (checkIfExists)
            {
                // A missing indicator reads as an empty string. That fails the comparison unless
                // default(T) reports an empty indicator.
                var str = getObjectFromBuild<string>((theID + _suffixTypeIndicator).GetText(), "");
                var typeDummy = default(T);
                // The stored indicator string must equal the one from default(T), so a record can
                // only be read back as the type that wrote it.
                if (typeDummy.GetDataTypeIndicator() != str)
                    throw new ArgumentException("Requested type does not match with type stored in dictionary.");

                byte[] tempBytes = null;
                this.ReadPrimitive(theID, out tempBytes, null);

                var dum = default(T);

                theValue = (T)(object)dum.InitFromDataBytes(tempBytes);
            }
            else
            {
                theValue = theDefaultValue;
            }
        }

        /// <summary>
        /// This method obtains an array of binary records from the store
        /// </summary>
        /// <typeparam name="T">Type of the elements of the array.</typeparam>
        /// <param name="theID">Identifier of the array</param>
        /// <param name="theValue">Array read from the store</param>
        /// <param name="theDefaultValue">Default value</param>
        public override void ReadStruct2<T>(CacheKey theID, out T[] theValue, T[] theDefaultValue)
        {
            var checkIfExists = _dictionary.ContainsKey(theID.GetText());

            if (checkIfExists)
            {
                // A stored null marker means the array was written as null, so null is returned
                // before any byte splitting is attempted.
                if (HasCustomRuntime(theID))
                {
                    theValue = null;
                    return;
                }

                var str = getObjectFromBuild<string>((theID + _suffixTypeIndicator).GetText(), "");
                var typeDummy = default(T);
                if (typeDummy.GetDataTypeIndicator() != str)
                    throw new ArgumentException("Requested type does not match with type stored in dictionary.");

                byte[] tempBytes = null;
                this.ReadPrimitive(theID, out tempBytes, null);
                var sizeDummy = default(T);
                // The element size comes from serializing default(T). For example, 36 stored bytes
                // with a 12-byte element give 3 records; integer division drops any leftover
                // bytes.
                int elLength = sizeDummy.ToBytes().Length;
                int elDim = tempBytes.Length / elLength;
                var tempArray = new T[elDim];

                for (var lauf = 0; lauf < elDim; lauf++)
                {
                    var dum = default(T);

                    // Each slice starts at lauf * elLength. With a 12-byte element, record 2
                    // covers bytes 24 to 35.
                    tempArray[lauf] = (T)(object)dum.InitFromDataBytes(tempBytes.Skip(lauf * elLength).Take(elLength).ToArray());
                }
                theValue = tempArray;
            }
            else
            {
                theValue = theDefaultValue;
            }
        }

        /// <summary>
        /// This method allows to obtain a register of a collection from the store.
        /// </summary>
        /// <typeparam name="T">Type of the elements of the collection.</typeparam>
        /// <param name="theID">Identifier of the collection</param>
        /// <param name="theValue">Collection that receives the elements</param>
        /// <param name="theDefaultValue">Default elements</param>
        public override void ReadStruct<T>(CacheKey theID, ICollection<T> theValue, ICollection<T> theDefaultValue)
        {
            var checkIfExists = _dictionary.ContainsKey(theID.GetText());
            if (checkIfExists)
            {
                var str = getObjectFromBuild<string>((theID + _suffixTypeIndicator).GetText(), "");
                var typeDummy = default(T);
                if (typeDummy.GetDataTypeIndicator() != str)
                    throw new ArgumentException("Requested type does not match with type stored in dictionary.");

                byte[] tempBytes = null;
                this.ReadPrimitive(theID, out tempBytes, null);
                // The caller's collection is emptied before filling, so any elements it held
                // before are discarded.
                theValue.Clear();
                var sizeDummy = default(T);
                // Uses the same fixed-size splitting as the array read. For example, 20 bytes with
                // a 4-byte element give 5 elements.
                var elDim = sizeDummy.ToBytes().Length;
                int tempArrayLength = tempBytes.Length / elDim;
                for (var lauf = 0; lauf < tempArrayLength; lauf++)
                {
                    var dum = default(T);
                    theValue.Add((T)(object)dum.InitFromDataBytes(tempBytes.Skip(lauf * elDim).Take(elDim).ToArray()));
                }
            }
            else
            {
                // The defaults are copied into the caller's collection rather than replacing it,
                // so the caller keeps its own instance.
                theValue.Clear();

                foreach (T varEntry in theDefaultValue) theValue.Add(varEntry);
            }
        }

        #endregion


        #region Bool and bool[] and ICollection<bool> set and get
        /// <summary>
        /// This method is used to keep a bool in the store
        /// </summary>
        /// <param name="theID">Identifier to be saved</param>
        /// <param name="theValue">Boolean value to be saved</param>
        public override void WritePrimitive(CacheKey theID, bool theValue)
        {
            setObjectIntoBuild(theID.GetText(), theValue);
        }

        /// <summary>
        /// This method is used to keep a bool array in the store.
        /// </summary>
        /// <param name="theID">Identifier to be saved</param>
        /// <param name="theValue">Boolean array to be saved in the store</param>
        public override void WritePrimitive(CacheKey theID, bool[] theValue)
        {
            setObjectIntoBuild(theID.GetText(), theValue);
        }

        /// <summary>
        /// This method is used to keep a collection in the store.
        /// </summary>
        /// <param name="theID">Identifier to be saved</param>
        /// <param name="theValue">Collection to be saved in the store</param>
        public override void WritePrimitive(CacheKey theID, ICollection<bool> theValue)
        {
            if (theValue == null) throw new System.Exception("A collection to be saved must not be null.");
            setObjectIntoBuild(theID.GetText(), theValue);
        }
        /// <summary>
        /// This method is used to obtain a bool from the store.
        /// </summary>
        /// <param name="theID">Identifier</param>
        /// <param name="theValue">Boolean value stored in the store</param>
        /// <param name="theDefaultValue">Default variable value</param>
        public override void ReadPrimitive(CacheKey theID, out bool theValue, bool theDefaultValue)
        {
            theValue = getObjectFromBuild<bool>(theID.GetText(), theDefaultValue);
        }

        /// <summary>
        /// This method is used to obtain a bool array from the store.
        /// </summary>
        /// <param name="theID">Identifier</param>
        /// <param name="theValue">Boolean array stored in the store</param>
        /// <param name="theDefaultValue">Default variable value</param>
        public override void ReadPrimitive(CacheKey theID, out bool[] theValue, bool[] theDefaultValue)
        {
            theValue = getObjectFromBuild<bool[]>(theID.GetText(), theDefaultValue);
        }

        /// <summary>
        /// This method is used to obtain a collection from the store.
        /// </summary>
        /// <param name="theID">Identifier of the collection</param>
        /// <param name="theValue">Collection that receives the elements</param>
        /// <param name="theDefaultValue">Default variable value</param>
        public override void ReadPrimitive(CacheKey theID, ICollection<bool> theValue, ICollection<bool> theDefaultValue)
        {
            // The target is cleared first, then filled from the stored collection, or from the
            // default collection when the key is absent.
            if (theValue != null) theValue.Clear();
            var tempbool = getObjectFromBuild<ICollection<bool>>(theID.GetText(), theDefaultValue);
            foreach (var varBool in tempbool)
            {
                theValue.Add(varBool);
            }
        }
        #endregion
        #region Int16 and Int16[] and ICollection<Int16> set and get

        /// <summary>
        /// This method allows to store an Int16 in the store
        /// </summary>
        /// <param name="theID">Identifier of the element.</param>
        /// <param name="theValue">Int16 value to be saved in the store.</param>
        public override void WritePrimitive(CacheKey theID, Int16 theValue)
        {
            setObjectIntoBuild(theID.GetText(), theValue);
        }

        /// <summary>
        /// This method allows to save an array of Int16 in the store.
        /// </summary>
        /// <param name="theID">Identifier of the array</param>
        /// <param name="theValue">Int16 array to be saved in the store</param>
        public override void WritePrimitive(CacheKey theID, Int16[] theValue)
        {
            setObjectIntoBuild(theID.GetText(), theValue);
        }

        /// <summary>
        /// This method allows to save a collection of type Int16 in the store
        /// </summary>
        /// <param name="theID">Identifier of the collection</param>
        /// <param name="theValue">Collection value to be saved in the store</param>
        public override void WritePrimitive(CacheKey theID, ICollection<Int16> theValue)
        {
            if (theValue == null) throw new System.Exception("A collection to be saved must not be null.");
            setObjectIntoBuild(theID.GetText(), theValue);
        }

        /// <summary>
        /// This method obtains an Int16 from the store
        /// </summary>
        /// <param name="theID">Identifier of the Int16</param>
        /// <param name="theValue">Int16 stored in the store</param>
        /// <param name="theDefaultValue">Default variable value</param>
        public override void ReadPrimitive(CacheKey theID, out Int16 theValue, Int16 theDefaultValue)
        {
            theValue = getObjectFromBuild<Int16>(theID.GetText(), theDefaultValue);
        }

        /// <summary>
        /// This method obtains an array of Int16 from the store
        /// </summary>
        /// <param name="theID">Identifier of the array</param>
        /// <param name="theValue">Array of Int16</param>
        /// <param name="theDefaultValue">Default variable value</param>
        public override void ReadPrimitive(CacheKey theID, out Int16[] theValue, Int16[] theDefaultValue)
        {
            theValue = getObjectFromBuild<Int16[]>(theID.GetText(), theDefaultValue);
        }

        /// <summary>
        /// This method obtains a collection of type Int16 from the store
        /// </summary>
        /// <param name="theID">Identifier of the collection</param>
        /// <param name="theValue">Value of the collection</param>
        /// <param name="theDefaultValue">Default variable value</param>
        public override void ReadPrimitive(CacheKey theID, ICollection<Int16> theValue, ICollection<Int16> theDefaultValue)
        {
            if (theValue != null) theValue.Clear();
            var tempint16 = getObjectFromBuild<ICollection<Int16>>(theID.GetText(), theDefaultValue);
            foreach (var varB in tempint16)
            {
                theValue.Add(varB);
            }
        }
        #endregion
        #region UInt16 and UInt16[] and ICollection<UInt16> set and get

        /// <summary>
        /// This method allows to store an UInt16 in the store
        /// </summary>
        /// <param name="theID">Identifier of the element.</param>
        /// <param name="theValue">UInt16 value to be saved in the store.</param>
        public override void WritePrimitive(CacheKey theID, UInt16 theValue)
        {
            setObjectIntoBuild(theID.GetText(), theValue);
        }

        /// <summary>
        /// This method allows to save an array of UInt16 in the store.
        /// </summary>
        /// <param name="theID">Identifier of the array</param>
        /// <param name="theValue">UInt16 array to be saved in the store</param>
        public override void WritePrimitive(CacheKey theID, UInt16[] theValue)
        {
            setObjectIntoBuild(theID.GetText(), theValue);
        }

        /// <summary>
        /// This method allows to save a collection of type UInt16 in the store
        /// </summary>
        /// <param name="theID">Identifier of the collection</param>
        /// <param name="theValue">Collection value to be saved in the store</param>
        public override void WritePrimitive(CacheKey theID, ICollection<UInt16> theValue)
        {
            if (theValue == null) throw new System.Exception("A collection to be saved must not be null.");
            setObjectIntoBuild(theID.GetText(), theValue);
        }

        /// <summary>
        /// This method obtains an UInt16 from the store
        /// </summary>
        /// <param name="theID">Identifier of the UInt16</param>
        /// <param name="theValue">UInt16 stored in the store</param>
        /// <param name="theDefaultValue">Default variable value</param>
        public override void ReadPrimitive(CacheKey theID, out UInt16 theValue, UInt16 theDefaultValue)
        {
            theValue = getObjectFromBuild<UInt16>(theID.GetText(), theDefaultValue);
        }

        /// <summary>
        /// This method obtains an array of UInt16 from the store
        /// </summary>
        /// <param name="theID">Identifier of the array</param>
        /// <param name="theValue">Array of UInt16</param>
        /// <param name="theDefaultValue">Default variable value</param>
        public override void ReadPrimitive(CacheKey theID, out UInt16[] theValue, UInt16[] theDefaultValue)
        {
            theValue = getObjectFromBuild<UInt16[]>(theID.GetText(), theDefaultValue);
        }

        /// <summary>
        /// This method obtains a collection of type UInt16 from the store
        /// </summary>
        /// <param name="theID">Identifier of the collection</param>
        /// <param name="theValue">Value of the collection</param>
        /// <param name="theDefaultValue">Default variable value</param>
        public override void ReadPrimitive(CacheKey theID, ICollection<UInt16> theValue, ICollection<UInt16> theDefaultValue)
        {
            if (theValue != null) theValue.Clear();
            var tempuint16 = getObjectFromBuild<ICollection<UInt16>>(theID.GetText(), theDefaultValue);
            foreach (var varB in tempuint16)
            {
                theValue.Add(varB);
            }

        }
        #endregion
        #region Int32 and Int32[] and ICollection<Int32> set and get

        /// <summary>
        /// This method allows to store an Int32 in the store
        /// </summary>
        /// <param name="theID">Identifier of the element.</param>
        /// <param name="theValue">Int32 value to be saved in the store.</param>
        public override void WritePrimitive(CacheKey theID, Int32 theValue)
        {
            setObjectIntoBuild(theID.GetText(), theValue);
        }

        /// <summary>
        /// This method allows to save an array of Int32 in the store.
        /// </summary>
        /// <param name="theID">Identifier of the array</param>
        /// <param name="theValue">Int32 array to be saved in the store</param>
        public override void WritePrimitive(CacheKey theID, Int32[] theValue)
        {
            setObjectIntoBuild(theID.GetText(), theValue);
        }

        /// <summary>
        /// This method allows to save a collection of type Int32 in the store
        /// </summary>
        /// <param name="theID">Identifier of the collection</param>
        /// <param name="theValue">Collection value to be saved in the store</param>
        public override void WritePrimitive(CacheKey theID, ICollection<Int32> theValue)
        {
            if (theValue == null) throw new System.Exception("A collection to be saved must not be null.");
            setObjectIntoBuild(theID.GetText(), theValue);
        }

        /// <summary>
        /// This method obtains an Int32 from the store.
        /// </summary>
        /// <param name="theID">Identifier to look for the Int32 in the store</param>
        /// <param name="theValue">Value of the Int32 to be looked for </param>
        /// <param name="theDefaultValue">Default variable value</param>
        public override void ReadPrimitive(CacheKey theID, out Int32 theValue, Int32 theDefaultValue)
        {
            theValue = getObjectFromBuild<Int32>(theID.GetText(), theDefaultValue);
        }

        /// <summary>
        /// This method obtains an array of Int32 from the store
        /// </summary>
        /// <param name="theID">Identifier of the array</param>
        /// <param name="theValue">Array of Int32</param>
        /// <param name="theDefaultValue">Default variable value</param>
        public override void ReadPrimitive(CacheKey theID, out Int32[] theValue, Int32[] theDefaultValue)
        {
            theValue = getObjectFromBuild<Int32[]>(theID.GetText(), theDefaultValue);
        }

        /// <summary>
        /// This method obtains a collection of type Int32 from the store
        /// </summary>
        /// <param name="theID">Identifier of the collection</param>
        /// <param name="theValue">Value of the collection</param>
        /// <param name="theDefaultValue">Default variable value</param>
        public override void ReadPrimitive(CacheKey theID, ICollection<Int32> theValue, ICollection<Int32> theDefaultValue)
        {
            if (theValue != null) theValue.Clear();
            var tempint32 = getObjectFromBuild<ICollection<Int32>>(theID.GetText(), theDefaultValue);
            foreach (var varB in tempint32)
            {
                theValue.Add(varB);
            }
        }
        #endregion
        #region UInt32 and UInt32[] and ICollection<UInt32> set and get

        /// <summary>
        /// This method allows to store an UInt32 in the store
        /// </summary>
        /// <param name="theID">Identifier of the element.</param>
        /// <param name="theValue">UInt32 value to be saved in the store.</param>
        public override void WritePrimitive(CacheKey theID, UInt32 theValue)
        {
            setObjectIntoBuild(theID.GetText(), theValue);
        }

        /// <summary>
        /// This method allows to save an array of UInt32 in the store.
        /// </summary>
        /// <param name="theID">Identifier of the array</param>
        /// <param name="theValue">UInt32 array to be saved in the store</param>
        public override void WritePrimitive(CacheKey theID, UInt32[] theValue)
        {
            setObjectIntoBuild(theID.GetText(), theValue);
        }

        /// <summary>
        /// This method allows to save a collection of type UInt32 in the store
        /// </summary>
        /// <param name="theID">Identifier of the collection</param>
        /// <param name="theValue">Collection value to be saved in the store</param>
        public override void WritePrimitive(CacheKey theID, ICollection<UInt32> theValue)
        {
            if (theValue == null) throw new System.Exception("A collection to be saved must not be null.");
            setObjectIntoBuild(theID.GetText(), theValue);
        }

        /// <summary>
        /// This method obtains an UInt32 from the store.
        /// </summary>
        /// <param name="theID">Identifier to look for the UInt32 in the store</param>
        /// <param name="theValue">Value of the UInt32 to be looked for </param>
        /// <param name="theDefaultValue">Default variable value</param>
        public override void ReadPrimitive(CacheKey theID, out UInt32 theValue, UInt32 theDefaultValue)
        {
            theValue = getObjectFromBuild<UInt32>(theID.GetText(), theDefaultValue);
        }

        /// <summary>
        /// This method obtains an array of UInt32 from the store
        /// </summary>
        /// <param name="theID">Identifier of the array</param>
        /// <param name="theValue">Array of UInt32</param>
        /// <param name="theDefaultValue">Default variable value</param>
        public override void ReadPrimitive(CacheKey theID, out UInt32[] theValue, UInt32[] theDefaultValue)
        {
            theValue = getObjectFromBuild<UInt32[]>(theID.GetText(), theDefaultValue);
        }

        /// <summary>
        /// This method obtains a collection of type UInt32 from the store
        /// </summary>
        /// <param name="theID">Identifier of the collection</param>
        /// <param name="theValue">Value of the collection</param>
        /// <param name="theDefaultValue">Default variable value</param>
        public override void ReadPrimitive(CacheKey theID, ICollection<UInt32> theValue, ICollection<UInt32> theDefaultValue)
        {
            if (theValue != null) theValue.Clear();
            var tempuint32 = getObjectFromBuild<ICollection<UInt32>>(theID.GetText(), theDefaultValue);
            foreach (var varB in tempuint32)
            {
                theValue.Add(varB);
            }

        }
        #endregion
        #region 64 Bit types section


        #region Int64
        public override void WritePrimitive(CacheKey theID, Int64 theValue)
        {
            setObjectIntoBuild(theID.GetText(), theValue);
        }
        public override void WritePrimitive(CacheKey theID, Int64[] theValue)
        {
            setObjectIntoBuild(theID.GetText(), theValue);
        }

        public override void WritePrimitive(CacheKey theID, ICollection<Int64> theValue)
        {
            if (theValue == null) throw new System.Exception("A collection to be saved must not be null.");
            setObjectIntoBuild(theID.GetText(), theValue);
        }
        public override void ReadPrimitive(CacheKey theID, out Int64 theValue, Int64 theDefaultValue)
        {
            theValue = getObjectFromBuild<Int64>(theID.GetText(), theDefaultValue);
        }
        public override void ReadPrimitive(CacheKey theID, out Int64[] theValue, Int64[] theDefaultValue)
        {
            theValue = getObjectFromBuild<Int64[]>(theID.GetText(), theDefaultValue);
        }
        public override void ReadPrimitive(CacheKey theID, ICollection<Int64> theValue, ICollection<Int64> theDefaultValue)
        {
            if (theValue != null) theValue.Clear();
            var tempint64 = getObjectFromBuild(theID.GetText(), theDefaultValue);
            foreach (var varB in tempint64)
            {
                theValue.Add(varB);
            }

        }
        #endregion
        #region UInt64
        public override void WritePrimitive(CacheKey theID, UInt64 theValue)
        {
            setObjectIntoBuild(theID.GetText(), theValue);
        }

        public override void WritePrimitive(CacheKey theID, UInt64[] theValue)
        {
            setObjectIntoBuild(theID.GetText(), theValue);
        }

        public override void WritePrimitive(CacheKey theID, ICollection<UInt64> theValue)
        {
            if (theValue == null) throw new System.Exception("A collection to be saved must not be null.");
            setObjectIntoBuild(theID.GetText(), theValue);
        }
        public override void ReadPrimitive(CacheKey theID, out UInt64 theValue, UInt64 theDefaultValue)
        {
            theValue = getObjectFromBuild<UInt64>(theID.GetText(), theDefaultValue);
        }
        public override void ReadPrimitive(CacheKey theID, out UInt64[] theValue, UInt64[] theDefaultValue)
        {
            theValue = getObjectFromBuild<UInt64[]>(theID.GetText(), theDefaultValue);
        }
        public override void ReadPrimitive(CacheKey theID, ICollection<UInt64> theValue, ICollection<UInt64> theDefaultValue)
        {
            if (theValue != null) theValue.Clear();
            var tempuint64 = getObjectFromBuild<ICollection<UInt64>>(theID.GetText(), theDefaultValue);
            foreach (var varB in tempuint64)
            {
                theValue.Add(varB);
            }
        }
        #endregion
        #endregion
        #region Single and Single[] and ICollection<Single> set and get

        /// <summary>
        /// This method allows to store an Single in the store
        /// </summary>
        /// <param name="theID">Identifier of the element.</param>
        /// <param name="theValue">Single value to be saved in the store.</param>
        public override void WritePrimitive(CacheKey theID, float theValue)
        {
            setObjectIntoBuild<float>(theID.GetText(), theValue);
        }

        /// <summary>
        /// This method allows to save an array of Single in the store.
        /// </summary>
        /// <param name="theID">Identifier of the array</param>
        /// <param name="theValue">Single array to be saved in the store</param>
        public override void WritePrimitive(CacheKey theID, float[] theValue)
        {
            setObjectIntoBuild(theID.GetText(), theValue);
        }

        /// <summary>
        /// This method allows to save a collection of type Single in the store
        /// </summary>
        /// <param name="theID">Identifier of the collection</param>
        /// <param name="theValue">Collection value to be saved in the store</param>
        public override void WritePrimitive(CacheKey theID, ICollection<float> theValue)
        {
            if (theValue == null) throw new System.Exception("A collection to be saved must not be null.");
            setObjectIntoBuild(theID.GetText(), theValue);
        }

        /// <summary>
        /// This method obtains an Single from the store.
        /// </summary>
        /// <param name="theID">Identifier to look for the Single in the store</param>
        /// <param name="theValue">Value of the Single to be looked for </param>
        /// <param name="theDefaultValue">Default variable value</param>
        public override void ReadPrimitive(CacheKey theID, out float theValue, float theDefaultValue)
        {
            theValue = getObjectFromBuild<float>(theID.GetText(), theDefaultValue);
        }

        /// <summary>
        /// This method obtains an array of Single from the store
        /// </summary>
        /// <param name="theID">Identifier of the array</param>
        /// <param name="theValue">Array of Single</param>
        /// <param name="theDefaultValue">Default variable value</param>
        public override void ReadPrimitive(CacheKey theID, out float[] theValue, float[] theDefaultValue)
        {
            theValue = getObjectFromBuild<float[]>(theID.GetText(), theDefaultValue);
        }

        /// <summary>
        /// This method obtains a collection of type Single from the store
        /// </summary>
        /// <param name="theID">Identifier of the collection</param>
        /// <param name="theValue">Value of the collection</param>
        /// <param name="theDefaultValue">Default variable value</param>
        public override void ReadPrimitive(CacheKey theID, ICollection<float> theValue, ICollection<float> theDefaultValue)
        {
            if (theValue != null) theValue.Clear();
            var tempfloat = getObjectFromBuild<ICollection<float>>(theID.GetText(), theDefaultValue);
            foreach (float varFloat in tempfloat)
            {
                // The elements are copied one by one into the caller's collection, so the caller's
                // instance is filled rather than replaced.
                var varB = (float)varFloat;
                theValue.Add(varB);
            }
        }
        #endregion
        #region Double and Double[] and ICollection<Double> set and get

        /// <summary>
        /// This method allows to store an Double in the store
        /// </summary>
        /// <param name="theID">Identifier of the element.</param>
        /// <param name="theValue">Double value to be saved in the store.</param>
        public override void WritePrimitive(CacheKey theID, double theValue)
        {
            setObjectIntoBuild(theID.GetText(), theValue);
        }

        /// <summary>
        /// This method allows to save an array of Double in the store.
        /// </summary>
        /// <param name="theID">Identifier of the array</param>
        /// <param name="theValue">Double array to be saved in the store</param>
        public override void WritePrimitive(CacheKey theID, double[] theValue)
        {
            setObjectIntoBuild(theID.GetText(), theValue);
        }

        /// <summary>
        /// This method allows to save a collection of type Double in the store
        /// </summary>
        /// <param name="theID">Identifier of the collection</param>
        /// <param name="theValue">Collection value to be saved in the store</param>
        public override void WritePrimitive(CacheKey theID, ICollection<double> theValue)
        {
            if (theValue == null) throw new System.Exception("A collection to be saved must not be null.");
            setObjectIntoBuild(theID.GetText(), theValue);
        }

        /// <summary>
        /// This method obtains an Double from the store.
        /// </summary>
        /// <param name="theID">Identifier to look for the Double in the store</param>
        /// <param name="theValue">Value of the Double to be looked for </param>
        /// <param name="theDefaultValue">Default variable value</param>
        public override void ReadPrimitive(CacheKey theID, out double theValue, double theDefaultValue)
        {
            theValue = getObjectFromBuild<double>(theID.GetText(), theDefaultValue);
        }

        /// <summary>
        /// This method obtains an array of Double from the store
        /// </summary>
        /// <param name="theID">Identifier of the array</param>
        /// <param name="theValue">Array of Double</param>
        /// <param name="theDefaultValue">Default variable value</param>
        public override void ReadPrimitive(CacheKey theID, out double[] theValue, double[] theDefaultValue)
        {
            theValue = getObjectFromBuild<double[]>(theID.GetText(), theDefaultValue);
        }

        /// <summary>
        /// This method obtains a collection of type Double from the store
        /// </summary>
        /// <param name="theID">Identifier of the collection</param>
        /// <param name="theValue">Value of the collection</param>
        /// <param name="theDefaultValue">Default variable value</param>
        public override void ReadPrimitive(CacheKey theID, ICollection<double> theValue, ICollection<double> theDefaultValue)
        {
            if (theValue != null) theValue.Clear();
            var tempdouble = getObjectFromBuild<ICollection<double>>(theID.GetText(), theDefaultValue);
            foreach (double varDouble in tempdouble)
            {
                var varB = (double)varDouble;
                theValue.Add(varB);
            }
        }
        #endregion
        #region Byte and Byte[] and ICollection<Byte> set and get

        /// <summary>
        /// This method allows to store an Byte in the store
        /// </summary>
        /// <param name="theID">Identifier of the element.</param>
        /// <param name="theValue">Byte value to be saved in the store.</param>
        public override void WritePrimitive(CacheKey theID, byte theValue)
        {
            setObjectIntoBuild(theID.GetText(), theValue);
        }

        /// <summary>
        /// This method allows to save an array of Byte in the store.
        /// </summary>
        /// <param name="theID">Identifier of the array</param>
        /// <param name="theValue">Byte array to be saved in the store</param>
        public override void WritePrimitive(CacheKey theID, byte[] theValue)
        {
            setObjectIntoBuild(theID.GetText(), theValue);
        }

        /// <summary>
        /// This method allows to save a collection of type Byte in the store
        /// </summary>
        /// <param name="theID">Identifier of the collection</param>
        /// <param name="theValue">Collection value to be saved in the store</param>
        public override void WritePrimitive(CacheKey theID, ICollection<byte> theValue)
        {
            if (theValue == null) throw new System.Exception("A collection to be saved must not be null.");
            setObjectIntoBuild(theID.GetText(), theValue);
        }

        /// <summary>
        /// This method obtains an Byte from the store.
        /// </summary>
        /// <param name="theID">Identifier to look for the Byte in the store</param>
        /// <param name="theValue">Value of the Byte to be looked for </param>
        /// <param name="theDefaultValue">Default variable value</param>
        public override void ReadPrimitive(CacheKey theID, out byte theValue, byte theDefaultValue)
        {
            theValue = getObjectFromBuild<byte>(theID.GetText(), theDefaultValue);
        }

        /// <summary>
        /// This method obtains an array of Byte from the store
        /// </summary>
        /// <param name="theID">Identifier of the array</param>
        /// <param name="theValue">Array of Byte</param>
        /// <param name="theDefaultValue">Default variable value</param>
        public override void ReadPrimitive(CacheKey theID, out byte[] theValue, byte[] theDefaultValue)
        {
            theValue = getObjectFromBuild<byte[]>(theID.GetText(), theDefaultValue);
        }

        /// <summary>
        /// This method obtains a collection of type Byte from the store
        /// </summary>
        /// <param name="theID">Identifier of the collection</param>
        /// <param name="theValue">Value of the collection</param>
        /// <param name="theDefaultValue">Default variable value</param>
        public override void ReadPrimitive(CacheKey theID, ICollection<byte> theValue, ICollection<byte> theDefaultValue)
        {
            if (theValue != null) theValue.Clear();
            var tempbyte = getObjectFromBuild<ICollection<byte>>(theID.GetText(), theDefaultValue);
            foreach (var varB in tempbyte)
            {
                theValue.Add(varB);
            }

        }
        #endregion
        #region SByte and SByte[] and ICollection<SByte> set and get

        /// <summary>
        /// This method allows to store an SByte in the store
        /// </summary>
        /// <param name="theID">Identifier of the element.</param>
        /// <param name="theValue">SByte value to be saved in the store.</param>
        public override void WritePrimitive(CacheKey theID, sbyte theValue)
        {
            setObjectIntoBuild(theID.GetText(), theValue);
        }

        /// <summary>
        /// This method allows to save an array of SByte in the store.
        /// </summary>
        /// <param name="theID">Identifier of the array</param>
        /// <param name="theValue">SByte array to be saved in the store</param>
        public override void WritePrimitive(CacheKey theID, sbyte[] theValue)
        {
            setObjectIntoBuild(theID.GetText(), theValue);
        }

        /// <summary>
        /// This method allows to save a collection of type SByte in the store
        /// </summary>
        /// <param name="theID">Identifier of the collection</param>
        /// <param name="theValue">Collection value to be saved in the store</param>
        public override void WritePrimitive(CacheKey theID, ICollection<sbyte> theValue)
        {
            if (theValue == null) throw new System.Exception("A collection to be saved must not be null.");
            setObjectIntoBuild(theID.GetText(), theValue);
        }

        /// <summary>
        /// This method obtains an SByte from the store.
        /// </summary>
        /// <param name="theID">Identifier to look for the SByte in the store</param>
        /// <param name="theValue">Value of the SByte to be looked for </param>
        /// <param name="theDefaultValue">Default variable value</param>
        public override void ReadPrimitive(CacheKey theID, out sbyte theValue, sbyte theDefaultValue)
        {
            theValue = getObjectFromBuild<sbyte>(theID.GetText(), theDefaultValue);
        }

        /// <summary>
        /// This method obtains an array of SByte from the store
        /// </summary>
        /// <param name="theID">Identifier of the array</param>
        /// <param name="theValue">Array of SByte</param>
        /// <param name="theDefaultValue">Default variable value</param>
        public override void ReadPrimitive(CacheKey theID, out sbyte[] theValue, sbyte[] theDefaultValue)
        {
            theValue = getObjectFromBuild<sbyte[]>(theID.GetText(), theDefaultValue);
        }

        /// <summary>
        /// This method obtains a collection of type SByte from the store
        /// </summary>
        /// <param name="theID">Identifier of the collection</param>
        /// <param name="theValue">Value of the collection</param>
        /// <param name="theDefaultValue">Default variable value</param>
        public override void ReadPrimitive(CacheKey theID, ICollection<sbyte> theValue, ICollection<sbyte> theDefaultValue)
        {
            if (theValue != null) theValue.Clear();
            var tempsbyte = getObjectFromBuild<ICollection<sbyte>>(theID.GetText(), theDefaultValue);
            foreach (var varB in tempsbyte)
            {
                theValue.Add(varB);
            }

        }
        #endregion
        #region Decimal and Decimal[] and ICollection<Decimal> set and get

        /// <summary>
        /// This method allows to store an Decimal in the store
        /// </summary>
        /// <param name="theID">Identifier of the element.</param>
        /// <param name="theValue">Decimal value to be saved in the store.</param>
        public override void WritePrimitive(CacheKey theID, decimal theValue)
        {
            setObjectIntoBuild(theID.GetText(), theValue);
        }

        /// <summary>
        /// This method allows to save an array of Decimal in the store.
        /// </summary>
        /// <param name="theID">Identifier of the array</param>
        /// <param name="theValue">Decimal array to be saved in the store</param>
        public override void WritePrimitive(CacheKey theID, decimal[] theValue)
        {
            setObjectIntoBuild(theID.GetText(), theValue);
        }

        /// <summary>
        /// This method allows to save a collection of type Decimal in the store
        /// </summary>
        /// <param name="theID">Identifier of the collection</param>
        /// <param name="theValue">Collection value to be saved in the store</param>
        public override void WritePrimitive(CacheKey theID, ICollection<decimal> theValue)
        {
            if (theValue == null) throw new System.Exception("A collection to be saved must not be null.");
            setObjectIntoBuild(theID.GetText(), theValue);
        }

        /// <summary>
        /// This method obtains an Decimal from the store.
        /// </summary>
        /// <param name="theID">Identifier to look for the Decimal in the store</param>
        /// <param name="theValue">Value of the Decimal to be looked for </param>
        /// <param name="theDefaultValue">Default variable value</param>
        public override void ReadPrimitive(CacheKey theID, out decimal theValue, decimal theDefaultValue)
        {
            theValue = getObjectFromBuild<decimal>(theID.GetText(), theDefaultValue);
        }

        /// <summary>
        /// This method obtains an array of Decimal from the store
        /// </summary>
        /// <param name="theID">Identifier of the array</param>
        /// <param name="theValue">Array of Decimal</param>
        /// <param name="theDefaultValue">Default variable value</param>
        public override void ReadPrimitive(CacheKey theID, out decimal[] theValue, decimal[] theDefaultValue)
        {
            theValue = getObjectFromBuild<decimal[]>(theID.GetText(), theDefaultValue);
        }

        /// <summary>
        /// This method obtains a collection of type Decimal from the store
        /// </summary>
        /// <param name="theID">Identifier of the collection</param>
        /// <param name="theValue">Value of the collection</param>
        /// <param name="theDefaultValue">Default variable value</param>
        public override void ReadPrimitive(CacheKey theID, ICollection<decimal> theValue, ICollection<decimal> theDefaultValue)
        {
            if (theValue != null) theValue.Clear();
            var tempDecimal = getObjectFromBuild<ICollection<decimal>>(theID.GetText(), theDefaultValue);
            foreach (var varB in tempDecimal)
            {
                theValue.Add(varB);
            }
        }
        #endregion
        #region Char and Char[] and ICollection<Char> set and get

        /// <summary>
        /// This method allows to store an Char in the store
        /// </summary>
        /// <param name="theID">Identifier of the element.</param>
        /// <param name="theValue">Char value to be saved in the store.</param>
        public override void WritePrimitive(CacheKey theID, char theValue)
        {
            setObjectIntoBuild(theID.GetText(), theValue);
        }

        /// <summary>
        /// This method allows to save an array of Char in the store.
        /// </summary>
        /// <param name="theID">Identifier of the array</param>
        /// <param name="theValue">Char array to be saved in the store</param>
        public override void WritePrimitive(CacheKey theID, char[] theValue)
        {
            setObjectIntoBuild(theID.GetText(), theValue);
        }

        /// <summary>
        /// This method allows to save a collection of type Char in the store
        /// </summary>
        /// <param name="theID">Identifier of the collection</param>
        /// <param name="theValue">Collection value to be saved in the store</param>
        public override void WritePrimitive(CacheKey theID, ICollection<char> theValue)
        {
            if (theValue == null) throw new System.Exception("A collection to be saved must not be null.");
            setObjectIntoBuild(theID.GetText(), theValue);
        }

        /// <summary>
        /// This method obtains an Char from the store.
        /// </summary>
        /// <param name="theID">Identifier to look for the Char in the store</param>
        /// <param name="theValue">Value of the Char to be looked for </param>
        /// <param name="theDefaultValue">Default variable value</param>
        public override void ReadPrimitive(CacheKey theID, out char theValue, char theDefaultValue)
        {
            theValue = getObjectFromBuild<char>(theID.GetText(), theDefaultValue);
        }

        /// <summary>
        /// This method obtains an array of Char from the store
        /// </summary>
        /// <param name="theID">Identifier of the array</param>
        /// <param name="theValue">Array of Char</param>
        /// <param name="theDefaultValue">Default variable value</param>
        public override void ReadPrimitive(CacheKey theID, out char[] theValue, char[] theDefaultValue)
        {
            theValue = getObjectFromBuild<char[]>(theID.GetText(), theDefaultValue);
        }

        /// <summary>
        /// This method obtains a collection of type Char from the store
        /// </summary>
        /// <param name="theID">Identifier of the collection</param>
        /// <param name="theValue">Value of the collection</param>
        /// <param name="theDefaultValue">Default variable value</param>
        public override void ReadPrimitive(CacheKey theID, ICollection<char> theValue, ICollection<char> theDefaultValue)
        {
            if (theValue != null) theValue.Clear();
            var tempChar = getObjectFromBuild<ICollection<char>>(theID.GetText(), theDefaultValue);
            foreach (var varB in tempChar)
            {
                theValue.Add(varB);
            }

        }
        #endregion
        #region String and String[] and ICollection<String> set and get

        /// <summary>
        /// This method allows to store an String in the store
        /// </summary>
        /// <param name="theID">Identifier of the element.</param>
        /// <param name="theValue">String value to be saved in the store.</param>
        public override void WritePrimitive(CacheKey theID, string theValue)
        {
            setObjectIntoBuild(theID.GetText(), theValue);
        }

        /// <summary>
        /// This method allows to save an array of String in the store.
        /// </summary>
        /// <param name="theID">Identifier of the array</param>
        /// <param name="theValue">String array to be saved in the store</param>
        public override void WritePrimitive(CacheKey theID, string[] theValue)
        {
            setObjectIntoBuild(theID.GetText(), theValue);
        }

        /// <summary>
        /// This method allows to save a collection of type String in the store
        /// </summary>
        /// <param name="theID">Identifier of the collection</param>
        /// <param name="theValue">Collection value to be saved in the store</param>
        public override void WritePrimitive(CacheKey theID, ICollection<string> theValue)
        {
            if (theValue == null) throw new System.Exception("A collection to be saved must not be null.");
            setObjectIntoBuild(theID.GetText(), theValue);
        }

        /// <summary>
        /// This method obtains an String from the store.
        /// </summary>
        /// <param name="theID">Identifier to look for the String in the store</param>
        /// <param name="theValue">Value of the String to be looked for </param>
        /// <param name="theDefaultValue">Default variable value</param>
        public override void ReadPrimitive(CacheKey theID, out string theValue, string theDefaultValue)
        {
            theValue = getObjectFromBuild<string>(theID.GetText(), theDefaultValue);
        }

        /// <summary>
        /// This method obtains an array of String from the store
        /// </summary>
        /// <param name="theID">Identifier of the array</param>
        /// <param name="theValue">Array of String</param>
        /// <param name="theDefaultValue">Default variable value</param>
        public override void ReadPrimitive(CacheKey theID, out string[] theValue, string[] theDefaultValue)
        {
            theValue = getObjectFromBuild<string[]>(theID.GetText(), theDefaultValue);
        }

        /// <summary>
        /// This method obtains a collection of type String from the store
        /// </summary>
        /// <param name="theID">Identifier of the collection</param>
        /// <param name="theValue">Value of the collection</param>
        /// <param name="theDefaultValue">Default variable value</param>
        public override void ReadPrimitive(CacheKey theID, ICollection<string> theValue, ICollection<string> theDefaultValue)
        {
            if (theValue != null) theValue.Clear();
            var tempString = getObjectFromBuild<ICollection<string>>(theID.GetText(), theDefaultValue);
            foreach (var varB in tempString)
            {
                theValue.Add(varB);
            }

        }
        #endregion
        #region Complex and Complex[] and ICollection<Complex> set and get

        /// <summary>
        /// This method allows to store an Complex in the store
        /// </summary>
        /// <param name="theID">Identifier of the element.</param>
        /// <param name="theValue">Complex value to be saved in the store.</param>
        public override void WritePrimitive(CacheKey theID, Numeric.Complex theValue)
        {
            setObjectIntoBuild(theID.GetText(), theValue);
        }

        /// <summary>
        /// This method allows to save an array of Complex in the store.
        /// </summary>
        /// <param name="theID">Identifier of the array</param>
        /// <param name="theValue">Complex array to be saved in the store</param>
        public override void WritePrimitive(CacheKey theID, Numeric.Complex[] theValue)
        {
            setObjectIntoBuild(theID.GetText(), theValue);
        }

        /// <summary>
        /// This method allows to save a collection of type Complex in the store
        /// </summary>
        /// <param name="theID">Identifier of the collection</param>
        /// <param name="theValue">Collection value to be saved in the store</param>
        public override void WritePrimitive(CacheKey theID, ICollection<Numeric.Complex> theValue)
        {
            if (theValue == null) throw new System.Exception("A collection to be saved must not be null.");
            setObjectIntoBuild(theID.GetText(), theValue);
        }

        /// <summary>
        /// This method obtains an Complex from the store.
        /// </summary>
        /// <param name="theID">Identifier to look for the Complex in the store</param>
        /// <param name="theValue">Value of the Complex to be looked for </param>
        /// <param name="theDefaultValue">Default variable value</param>
        public override void ReadPrimitive(CacheKey theID, out Numeric.Complex theValue, Numeric.Complex theDefaultValue)
        {
            theValue = getObjectFromBuild<Numeric.Complex>(theID.GetText(), theDefaultValue);
        }

        /// <summary>
        /// This method obtains an array of Complex from the store
        /// </summary>
        /// <param name="theID">Identifier of the array</param>
        /// <param name="theValue">Array of Complex</param>
        /// <param name="theDefaultValue">Default variable value</param>
        public override void ReadPrimitive(CacheKey theID, out Numeric.Complex[] theValue, Numeric.Complex[] theDefaultValue)
        {
            theValue = getObjectFromBuild<Numeric.Complex[]>(theID.GetText(), theDefaultValue);
        }

        /// <summary>
        /// This method obtains a collection of type Complex from the store
        /// </summary>
        /// <param name="theID">Identifier of the collection</param>
        /// <param name="theValue">Value of the collection</param>
        /// <param name="theDefaultValue">Default variable value</param>
        public override void ReadPrimitive(CacheKey theID, ICollection<Numeric.Complex> theValue, ICollection<Numeric.Complex> theDefaultValue)
        {
            if (theValue != null) theValue.Clear();
            var tempComplex = getObjectFromBuild<ICollection<Numeric.Complex>>(theID.GetText(), theDefaultValue);
            foreach (var varB in tempComplex)
            {
                theValue.Add(varB);
            }

        }
        #endregion

        #endregion

        #region Runtime information

        /// <summary>
        /// Looks for the runtime type name stored under the ID plus the JSON type suffix, not for
        /// the value itself.
        /// </summary>
        internal override bool HasEntry(CacheKey theID)
        {
            return _dictionary.ContainsKey((theID + _suffixJsonTypeIndicator).GetText());
        }

        internal override string ReadTypeName(CacheKey theID)
        {
            // A missing type name reads as an empty string.
            return getObjectFromBuild<string>((theID + _suffixJsonTypeIndicator).GetText(), "");
        }

        /// <summary>
        /// Counts and runtime versions are not stored by this format. These members throw, and
        /// SupportsVersion reports false.
        /// </summary>
        internal override int ReadVersionMajor(CacheKey theID)
        {
            throw new Exception("not supported");
        }

        internal override int ReadRuntimeMajor(CacheKey theID)
        {
            throw new Exception("not supported");
        }

        internal override bool HasRuntimeType(CacheKey theID)
        {
            return _dictionary.ContainsKey((theID + _suffixRealType).GetText());
        }

        /// <summary>
        /// Indexes the dictionary directly, so an absent entry throws KeyNotFoundException. Call
        /// HasRuntimeType first.
        /// </summary>
        internal override CacheKey ReadCustomRuntime(CacheKey theID)
        {
            return CacheKey.Parse((string)_dictionary[(theID + _suffixRealType).GetText()]);
        }

        /// <summary>
        /// "Custom runtime" here means the null marker is stored under the ID itself. It returns
        /// false when the key is absent or holds any other value.
        /// </summary>
        internal override bool HasCustomRuntime(CacheKey theID)
        {
            object dictResult;
            if (!_dictionary.TryGetValue(theID.GetText(), out dictResult)) return false;
            return nullCheck(dictResult);
        }

        internal override void WriteRuntimeType(CacheKey theID, string theValue)
        {
            setObjectIntoBuild<string>((theID + _suffixJsonTypeIndicator).GetText(), theValue);
        }

        internal override void WriteRuntimeMajor(CacheKey theID, int theValue)
        {
            throw new Exception("not supported");
        }

        internal override void WriteRuntimeMinor(CacheKey theID, int theValue)
        {
            throw new Exception("not supported");
        }

        internal override void WriteCustomRuntime(CacheKey theID, string theValue)
        {
            setObjectIntoBuild<string>((theID + _suffixRealType).GetText(), theValue);
        }

        /// <summary>
        /// Uses the same Add path as every other write, so writing null to an ID already in use
        /// throws.
        /// </summary>
        internal override void WriteNull(CacheKey theID)
        {
            setObjectIntoBuild<string>(theID.GetText(), _nullString);
        }

        /// <summary>
        /// Always false, which matches the throwing runtime major and minor members.
        /// </summary>
        internal override bool SupportsVersion
        {
            get { return false; }
        }

        #endregion
    }
}
