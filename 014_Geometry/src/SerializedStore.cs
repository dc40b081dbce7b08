namespace Geometry {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Numerics;

	/// <summary>
	/// Stores objects as bytes in dictionaries and converts them to and from a collection of bytes
	/// </summary>
	internal class SerializedStore {
		#region Internal Methods


		/// <summary>
		/// Write a boolean to the collection stored in the dictionary with the given key
		/// </summary>
		internal void WriteBool(CacheKey key, Boolean value) {
			// Each primitive record is one length byte followed by the value bytes, so a Boolean
			// takes 2 bytes: [1, value].
			var data = new Byte[2] {
				0x1, // data length
				0x0,
			};

			// The value goes at index 1 because index 0 holds the length byte.
			ByteConverter.WriteBool( value, data, 1 );

			// Dictionary.Add throws on a key that is already present, so each key can be written
			// only once per store.
			values.Add( key, data );
		}

		/// <summary>
		/// Write an Int16 to the collection stored in the dictionary with the given key
		/// </summary>
		internal void WriteShort(CacheKey key, Int16 value) {
			var data = new Byte[3] {
				0x2, // data length
				0x0,
				0x0,
			};

			ByteConverter.WriteInt16( value, data, 1 );

			values.Add( key, data );
		}

		/// <summary>
		/// Write an UInt16 to the collection stored in the dictionary with the given key
		/// </summary>
		internal void WriteUShort(CacheKey key, UInt16 value) {
			var data = new Byte[3] {
				0x2, // data length
				0x0,
				0x0,
			};

			ByteConverter.WriteUInt16( value, data, 1 );

			values.Add( key, data );
		}

		/// <summary>
		/// Write an Int32 to the collection stored in the dictionary with the given key.
		/// </summary>
		internal void WriteInt(CacheKey key, Int32 value) {
			// An Int32 record is 5 bytes: [4, b0, b1, b2, b3].
			var data = new Byte[5] { // +1 is added for the data length
				0x4, // data length
				0x0,
				0x0,
				0x0,
				0x0,
			};

			// Offset 1 leaves the length byte at index 0 untouched.
			ByteConverter.WriteInt32( value, data, 1 );

			values.Add( key, data );
		}

		/// <summary>
		/// Write an UInt32 to the collection stored in the dictionary with the given key.
		/// </summary>
		internal void WriteUInt(CacheKey key, UInt32 value) {
			var data = new Byte[5] { // +1 is added for the data length
				0x4, // data length
				0x0,
				0x0,
				0x0,
				0x0,
			};

			ByteConverter.WriteUInt32( value, data, 1 );

			values.Add( key, data );
		}


		/// <summary>
		/// Write an Int64 to the collection stored in the dictionary with the given key.
		/// </summary>
		internal void WriteLong(CacheKey key, Int64 value) {
			// An 8-byte value plus the length byte gives 9 bytes in total.
			var data = new Byte[9] { // +1 is added for the data length
				0x8, // data length
				0x0,
				0x0,
				0x0,
				0x0,
				0x0,
				0x0,
				0x0,
				0x0,
			};

			ByteConverter.WriteInt64( value, data, 1 );

			values.Add( key, data );
		}

		/// <summary>
		/// Write an UInt64 to the collection stored in the dictionary with the given key.
		/// </summary>
		internal void WriteULong(CacheKey key, UInt64 value) {
			var data = new Byte[9] { // +1 is added for the data length
				0x8, // data length
				0x0,
				0x0,
				0x0,
				0x0,
				0x0,
				0x0,
				0x0,
				0x0,
			};

			ByteConverter.WriteUInt64( value, data, 1 );

			values.Add( key, data );
		}

		/// <summary>
		/// Write a Float to the collection stored in the dictionary with the given key.
		/// </summary>
		internal void WriteFloat(CacheKey key, Single value) {
			var data = new Byte[5] { // +1 is added for the data length
				0x4, // data length
				0x0,
				0x0,
				0x0,
				0x0,
			};

			ByteConverter.WriteSingle( value, data, 1 );

			values.Add( key, data );
		}

		/// <summary>
		/// Write a Double to the collection stored in the dictionary with the given key.
		/// </summary>
		internal void WriteDouble(CacheKey key, Double value) {
			var data = new Byte[9] { // +1 is added for the data length
				0x8, // data length
				0x0,
				0x0,
				0x0,
				0x0,
				0x0,
				0x0,
				0x0,
				0x0,
			};

			ByteConverter.WriteDouble( value, data, 1 );

			values.Add( key, data );
		}

		/// <summary>
		/// Write a Byte to the collection stored in the dictionary with the given key.
		/// </summary>
		internal void WriteByte(CacheKey key, Byte value) {
			var data = new Byte[2] {
				0x1, // data length
				0x0,
			};

			ByteConverter.WriteByte( value, data, 1 );

			values.Add( key, data );
		}

		/// <summary>
		/// Write a SByte to the collection stored in the dictionary with the given key.
		/// </summary>
		internal void WriteSByte(CacheKey key, SByte value) {
			byte[] data = new Byte[2] {
				0x1, // data length
				0x0,
			};

			ByteConverter.WriteSByte( value, data, 1 );

			values.Add( key, data );
		}


		/// <summary>
		/// Write a decimal to the collection stored in the dictionary with the given key.
		/// </summary>
		internal void WriteDecimal(CacheKey key, Decimal value) {
			// Decimal takes 16 bytes, so the length byte is 0x10 and the record is 17 bytes long.
			var data = new Byte[17]; // Data length will consume 1 byte and Value will consume 16 bytes.
			data[0] = 0x10; // data length is 16 bytes

			ByteConverter.WriteDecimal( value, data, 1 );

			values.Add( key, data );
		}

		/// <summary>
		/// Write a complex to the collection stored in the dictionary with the given key.
		/// </summary>
		internal void WriteComplex(CacheKey key, Complex value) {
			// A Complex uses the same 17-byte layout as Decimal: a 0x10 length byte, then 16 value
			// bytes.
			var data = new Byte[17]; // Data length will consume 1 byte and Value will consume 16 bytes.
			data[0] = 0x10; // data length is 16 bytes

			ByteConverter.WriteComplex( value, data, 1 );

			values.Add( key, data );
		}

		/// <summary>
		/// Write a char to the collection stored in the dictionary with the given key.
		/// </summary>
		internal void WriteChar(CacheKey key, Char value) {
			var result = new List<Byte>();
			var bytes = ByteConverter.CharToBytes( value );

			// The length is stored in a single byte, so the (Byte) cast keeps only the low 8 bits
			// of the encoded length.
			result.Add( (Byte)bytes.Length );
			result.AddRange( bytes );

			values.Add( key, result.ToArray() );
		}

		/// <summary>
		/// Write a string to the collection stored in the dictionary with the given key
		/// </summary>
		internal void WriteString(CacheKey key, String value) {
			// A null string is not encoded. It is recorded through MarkNull under the same key
			// instead.
			if (value == null) {
				MarkNull( key );

				return;
			}
			var result = new List<Byte>();
			var bytes = ByteConverter.StringToBytes( value );

			// As in WriteChar, this length prefix is one byte wide, so a longer record is refused
			// rather than stored with a wrapped length that the reader would misparse.
			if (bytes.Length > Byte.MaxValue) {
				throw new Exception( "A string to be saved must encode to at most 255 bytes." );
			}
			result.Add( (Byte)bytes.Length );
			result.AddRange( bytes );

			values.Add( key, result.ToArray() );
		}

		/// <summary>
		/// Three outcomes are possible. A missing key returns defaultValue. A present zero-length
		/// record returns default(T), not defaultValue. Any other record is decoded from its bytes.
		/// </summary>
		internal T ReadOrDefault<T>(CacheKey key, T defaultValue) {
			var exists = values.TryGetValue( key, out var data );

			if (exists) {
				// empty
				if (IsEmpty( data )) {
					// This returns default(T), so a caller's defaultValue is ignored for an entry
					// that exists but is empty.
					return default( T );
				}

				return ByteConverter.ReadValue<T>( data );
			} else {
				// not exist
				return defaultValue;
			}
		}

		/// <summary>
		/// Add an array of bytes to the collection stored in the dictionary with the given id and corresponding value
		/// </summary>
		internal void WriteStruct<T>(CacheKey key, T value) where T : struct, IBinarySource {
			// Struct records use a 4-byte length prefix rather than the one-byte prefix of
			// primitives, so a struct is not limited to 255 bytes.
			var bytes = value.ToBytes();

			// + 4 indicating
			// 4 bytes for length indicator
			var data = new Byte[4 + bytes.Length];
			// The 4-byte length sits at offset 0 and the payload starts at offset 4. For example,
			// a 12-byte payload gives a 16-byte record.
			ByteConverter.WriteInt32( bytes.Length, data, 0 );
			Buffer.BlockCopy( bytes, 0, data, 4, bytes.Length );

			// The record and its type name go into separate dictionaries. Both Add calls throw on
			// a duplicate key, so a repeated key fails at the first Add.
			structValues.Add( key, data );
			// The type name is stored under the key plus a suffix, so ReadStruct can compare it
			// with the requested T before decoding.
			structTypes.Add( key + StructTypeSuffix, value.GetDataTypeIndicator() );
		}

		/// <summary>
		/// Read an array of bytes from the collection stored in the dictionary with the given id and check the stored type at the same time.
		/// </summary>
		internal void ReadStruct<T>(CacheKey key, out T value, T defaultValue) where T : struct, IBinarySource {
			// Only structValues is checked here. A key written with a primitive Write method is
			// not found and yields defaultValue.
			var exists = structValues.TryGetValue(key, out var data);

			if (exists) {
				// The indexer throws KeyNotFoundException if no type entry exists for this key.
				var typeName = structTypes[key + StructTypeSuffix];

				// The stored type name must equal the name that default(T) reports. Otherwise the
				// bytes are not decoded and an exception is thrown.
				if (typeName == default( T ).GetDataTypeIndicator()) {
					value = (T)default( T ).InitFromDataBytes( data );
				} else {
					throw new Exception( "Requested type does not match with type stored in dictionary." );
				}
			} else {

				// A missing key is not an error; the caller's default is returned through the out
				// parameter.
				value = defaultValue;
			}
		}
		#endregion

		#region Protected Methods

		/// <summary>
		/// Converts all Statics stored in Dictionary to a byte array
		/// </summary>
		internal Byte[] Serialize() {
			// The layout is three sections in a fixed order: primitives, struct records, struct
			// type names. Each section is preceded by its Int32 byte count.
			var result = new List<Byte>();
			var valueBytes = KeyValueSerializer.WriteBytesMap( values );

			// The count is written before the bytes so that ReadBlock can find where the section
			// ends.
			result.AddRange( ByteConverter.Int32ToBytes( valueBytes.Count ) ); // length first
			result.AddRange( valueBytes );

			// This order must match the order of the ReadBlock calls in Deserialize.
			var structBytes = KeyValueSerializer.WriteBytesMap( structValues );

			result.AddRange( ByteConverter.Int32ToBytes( structBytes.Count ) );
			result.AddRange( structBytes );

			var typeBytes = KeyValueSerializer.WriteStringMap( structTypes );

			result.AddRange( ByteConverter.Int32ToBytes( typeBytes.Count ) );
			result.AddRange( typeBytes );

			return result.ToArray();
		}
		#endregion

		#region Private Methods

		/// <summary>
		/// Converts byte[] to Dictionaries of byte[]
		/// </summary>
		internal void Deserialize(Byte[] data) {
			// The offset runs across the whole buffer. Each ReadBlock call moves it past one
			// 4-byte header and its block.
			Int64 offset = 0x0;

			// This section must be read first, because Serialize writes the primitive map first.
			values = KeyValueSerializer.ReadCompactBytesMap( ReadBlock( data, ref offset ) );

			// The replaced dictionaries drop whatever the store held before; Deserialize does not
			// merge with existing entries.
			structValues = KeyValueSerializer.ReadBytesMap( ReadBlock( data, ref offset ) );

			structTypes = KeyValueSerializer.ReadStringMap( ReadBlock( data, ref offset ) );
		}

		#region Copied

		/// <summary>
		/// Runtime metadata lives in the primitive map under the key plus a suffix, so it travels
		/// with Serialize and Deserialize like any other value.
		/// </summary>
		internal void SetRuntimeType(CacheKey key, String value) => WriteString( key + RuntimeTypeSuffix, value );
		internal void SetRuntimeMajor(CacheKey key, Int32 value) => WriteInt( key + RuntimeMajorSuffix, value );
		internal void SetRuntimeMinor(CacheKey key, Int32 value) => WriteInt( key + RuntimeMinorSuffix, value );
		internal void SetCustomRuntime(CacheKey key, String value) => WriteString( key + CustomRuntimeSuffix, value );
		/// <summary>
		/// The null marker is a one-byte record holding 0x00.
		/// </summary>
		internal void MarkNull(CacheKey key) {
			// Like the Write methods, this uses Add, so marking a key that already has a value
			// throws.
			values.Add( key, new Byte[1] { 0x00 } );
		}
		/// <summary>
		/// This checks both the primitive and struct maps. It does not check struct type names,
		/// since those are stored under suffixed keys.
		/// </summary>
		internal Boolean Contains(CacheKey key) {
			if (values.ContainsKey( key )) {
				return true;
			} else if (structValues.ContainsKey( key )) {
				return true;
			} else {
				return false;
			}
		}

		internal Boolean HasRuntimeType(CacheKey key) => values.ContainsKey( key + RuntimeTypeSuffix );
		internal Boolean HasCustomRuntime(CacheKey key) => values.ContainsKey( key + CustomRuntimeSuffix );

		/// <summary>
		/// When no runtime type entry exists, an empty string is returned.
		/// </summary>
		internal String GetRuntimeType(CacheKey key) => ReadOrDefault( key + RuntimeTypeSuffix, "" );
		internal Int32 GetRuntimeMajor(CacheKey key) => ReadOrDefault( key + RuntimeMajorSuffix, 0 );
		internal Int32 GetRuntimeMinor(CacheKey key) => ReadOrDefault( key + RuntimeMinorSuffix, 0 );
		/// <summary>
		/// A missing entry makes this parse an empty string.
		/// </summary>
		internal CacheKey GetCustomRuntime(CacheKey key) => CacheKey.Parse( ReadOrDefault( key + CustomRuntimeSuffix, "" ) );

		/// <summary>
		/// This is true only for a stored record of zero length. A missing key gives false.
		/// </summary>
		internal Boolean IsNull(CacheKey key) {
			var isNull = false;

			if (values.TryGetValue( key: key, value: out var data )) {
				isNull = IsEmpty( data );
			}

			return isNull;
		}
		#endregion

		/// <summary>
		/// Reads a block of bytes that is prefixed with its length
		/// </summary>
		private Byte[] ReadBlock(Byte[] data, ref Int64 offset) {
			// Every block starts with a 4-byte Int32 length header.
			var header = new Byte[4];

			// Array.Copy throws if fewer than 4 bytes remain after offset.
			Array.Copy( data, offset, header, 0L, 4L );

			var length = ByteConverter.ReadValue<Int32>( header );

			var block = new Byte[length];
			// The offset moves past the header before the block is copied.
			offset += 4;

			// For example, at offset 0 with a header of 10, bytes 4 to 13 are copied and the next
			// header starts at 14.
			Array.Copy( data, offset, block, 0L, (Int64)length );

			offset += length;

			return block;
		}

		/// <summary>
		/// Returns true if value has a length of 0
		/// </summary>
		private Boolean IsEmpty(Byte[] data) => data.Length == 0;
		#endregion

		// Private Members
		private const String StructTypeSuffix = "__STI__";
		/// <summary>
		/// The suffixes are appended to the caller's key, so keys must not themselves end in these
		/// strings or they would collide with metadata.
		/// </summary>
		private const String RuntimeTypeSuffix = "__RT__";
		private const String RuntimeMajorSuffix = "__RMAJ__";
		private const String RuntimeMinorSuffix = "__RMIN__";
		private const String CustomRuntimeSuffix = "__CR__";
		private const String NullSuffix = "__NULL__";

		/// <summary>
		/// Primitive records are stored here, keyed by their plain key.
		/// </summary>
		private Dictionary<CacheKey, Byte[]> values = new Dictionary<CacheKey, Byte[]>();
		/// <summary>
		/// Struct records, with their 4-byte length prefix, are stored here.
		/// </summary>
		private Dictionary<CacheKey, Byte[]> structValues = new Dictionary<CacheKey, Byte[]>();
		/// <summary>
		/// Struct type names are stored here, keyed by the struct key plus StructTypeSuffix.
		/// </summary>
		private Dictionary<CacheKey, String> structTypes = new Dictionary<CacheKey, String>();
	}

	/// <summary>
	/// Base for reading and writing values
	/// </summary>
	public abstract class ValueStoreBase {
		/// <summary>
		/// This is the contract every value store implements. Read overloads return the supplied
		/// default when a key is absent, and Write overloads store under the given key.
		/// </summary>
		internal abstract Boolean HasEntry(CacheKey key);

		internal abstract String ReadTypeName(CacheKey key);

		internal abstract Int32 ReadVersionMajor(CacheKey key);

		internal abstract Int32 ReadRuntimeMajor(CacheKey key);

		internal abstract Boolean SupportsVersion { get; }

		internal abstract Boolean HasRuntimeType(CacheKey key);

		internal abstract Boolean HasCustomRuntime(CacheKey key);

		internal abstract CacheKey ReadCustomRuntime(CacheKey key);

		/// <summary>
		/// The T[] and ICollection&lt;T&gt; overloads that follow do the same for sequences of
		/// structs.
		/// </summary>
		public abstract void ReadStruct2<T>(CacheKey key, out T value, T defaultValue) where T : struct, IBinarySource;

		public abstract void ReadStruct2<T>(CacheKey key, out T[] value, T[] defaultValue) where T : struct, IBinarySource;

		public abstract void ReadStruct<T>(CacheKey key, ICollection<T> values, ICollection<T> defaultValues) where T : struct, IBinarySource;

		/// <summary>
		/// Each supported primitive type has three read overloads: a single value, an array, and an
		/// ICollection that is filled in place.
		/// </summary>
		public abstract void ReadPrimitive(CacheKey key, out Boolean value, Boolean defaultValue);

		public abstract void ReadPrimitive(CacheKey key, out Boolean[] value, Boolean[] defaultValue);

		public abstract void ReadPrimitive(CacheKey key, ICollection<Boolean> values, ICollection<Boolean> defaultValues);

		public abstract void ReadPrimitive(CacheKey key, out Byte value, Byte defaultValue);

		public abstract void ReadPrimitive(CacheKey key, out Byte[] value, Byte[] defaultValue);

		public abstract void ReadPrimitive(CacheKey key, ICollection<Byte> values, ICollection<Byte> defaultValues);

		public abstract void ReadPrimitive(CacheKey key, out SByte value, SByte defaultValue);

		public abstract void ReadPrimitive(CacheKey key, out SByte[] value, SByte[] defaultValue);

		public abstract void ReadPrimitive(CacheKey key, ICollection<SByte> values, ICollection<SByte> defaultValues);

		public abstract void ReadPrimitive(CacheKey key, out Int16 value, Int16 defaultValue);

		public abstract void ReadPrimitive(CacheKey key, out Int16[] value, Int16[] defaultValue);

		public abstract void ReadPrimitive(CacheKey key, ICollection<Int16> values, ICollection<Int16> defaultValues);

		public abstract void ReadPrimitive(CacheKey key, out UInt16 value, UInt16 defaultValue);

		public abstract void ReadPrimitive(CacheKey key, out UInt16[] value, UInt16[] defaultValue);

		public abstract void ReadPrimitive(CacheKey key, ICollection<UInt16> values, ICollection<UInt16> defaultValues);

		public abstract void ReadPrimitive(CacheKey key, out Int32 value, Int32 defaultValue);

		public abstract void ReadPrimitive(CacheKey key, out Int32[] value, Int32[] defaultValue);

		public abstract void ReadPrimitive(CacheKey key, ICollection<Int32> values, ICollection<Int32> defaultValues);

		public abstract void ReadPrimitive(CacheKey key, out UInt32 value, UInt32 defaultValue);

		public abstract void ReadPrimitive(CacheKey key, out UInt32[] value, UInt32[] defaultValue);

		public abstract void ReadPrimitive(CacheKey key, ICollection<UInt32> values, ICollection<UInt32> defaultValues);

		public abstract void ReadPrimitive(CacheKey key, out Int64 value, Int64 defaultValue);

		public abstract void ReadPrimitive(CacheKey key, out Int64[] value, Int64[] defaultValue);

		public abstract void ReadPrimitive(CacheKey key, ICollection<Int64> values, ICollection<Int64> defaultValues);

		public abstract void ReadPrimitive(CacheKey key, out UInt64 value, UInt64 defaultValue);

		public abstract void ReadPrimitive(CacheKey key, out UInt64[] value, UInt64[] defaultValue);

		public abstract void ReadPrimitive(CacheKey key, ICollection<UInt64> values, ICollection<UInt64> defaultValues);

		public abstract void ReadPrimitive(CacheKey key, out Single value, Single defaultValue);

		public abstract void ReadPrimitive(CacheKey key, out Single[] value, Single[] defaultValue);

		public abstract void ReadPrimitive(CacheKey key, ICollection<Single> values, ICollection<Single> defaultValues);

		public abstract void ReadPrimitive(CacheKey key, out Double value, Double defaultValue);

		public abstract void ReadPrimitive(CacheKey key, out Double[] value, Double[] defaultValue);

		public abstract void ReadPrimitive(CacheKey key, ICollection<Double> values, ICollection<Double> defaultValues);

		public abstract void ReadPrimitive(CacheKey key, out Complex value, Complex defaultValue);

		public abstract void ReadPrimitive(CacheKey key, out Complex[] value, Complex[] defaultValue);

		public abstract void ReadPrimitive(CacheKey key, ICollection<Complex> values, ICollection<Complex> defaultValues);

		public abstract void ReadPrimitive(CacheKey key, out Decimal value, Decimal defaultValue);

		public abstract void ReadPrimitive(CacheKey key, out Decimal[] value, Decimal[] defaultValue);

		public abstract void ReadPrimitive(CacheKey key, ICollection<Decimal> values, ICollection<Decimal> defaultValues);

		public abstract void ReadPrimitive(CacheKey key, out Char value, Char defaultValue);

		public abstract void ReadPrimitive(CacheKey key, out Char[] value, Char[] defaultValue);

		public abstract void ReadPrimitive(CacheKey key, ICollection<Char> values, ICollection<Char> defaultValues);

		public abstract void ReadPrimitive(CacheKey key, out String value, String defaultValue);


		public abstract void ReadPrimitive(CacheKey key, out String[] value, String[] defaultValue);

		public abstract void ReadPrimitive(CacheKey key, ICollection<String> values, ICollection<String> defaultValues);

		/// <summary>
		/// This lets a caller tell a value recorded as null apart from a value that was never
		/// written.
		/// </summary>
		public abstract Boolean IsNull(CacheKey key);

		internal abstract void WriteRuntimeType(CacheKey key, String value);

		internal abstract void WriteRuntimeMajor(CacheKey key, Int32 value);

		internal abstract void WriteRuntimeMinor(CacheKey key, Int32 value);

		/// <summary>
		/// This records that a key holds null, without storing any value bytes.
		/// </summary>
		internal abstract void WriteNull(CacheKey key);

		internal abstract void WriteCustomRuntime(CacheKey key, String value);

		public abstract void WriteStruct2<T>(CacheKey key, T value) where T : struct, IBinarySource;

		public abstract void WriteStruct2<T>(CacheKey key, T[] value) where T : struct, IBinarySource;

		public abstract void WriteStruct2<T>(CacheKey key, ICollection<T> values) where T : struct, IBinarySource;

		/// <summary>
		/// The write overloads mirror the ReadPrimitive overloads type for type.
		/// </summary>
		public abstract void WritePrimitive(CacheKey key, Boolean value);

		public abstract void WritePrimitive(CacheKey key, Boolean[] value);

		public abstract void WritePrimitive(CacheKey key, ICollection<Boolean> values);

		public abstract void WritePrimitive(CacheKey key, Byte value);

		public abstract void WritePrimitive(CacheKey key, Byte[] value);

		public abstract void WritePrimitive(CacheKey key, ICollection<Byte> values);

		public abstract void WritePrimitive(CacheKey key, SByte value);

		public abstract void WritePrimitive(CacheKey key, SByte[] value);

		public abstract void WritePrimitive(CacheKey key, ICollection<SByte> values);

		public abstract void WritePrimitive(CacheKey key, Int16 value);

		public abstract void WritePrimitive(CacheKey key, Int16[] value);

		public abstract void WritePrimitive(CacheKey key, ICollection<Int16> values);

		public abstract void WritePrimitive(CacheKey key, UInt16 value);

		public abstract void WritePrimitive(CacheKey key, UInt16[] value);

		public abstract void WritePrimitive(CacheKey key, ICollection<UInt16> values);

		public abstract void WritePrimitive(CacheKey key, Int32 value);

		public abstract void WritePrimitive(CacheKey key, Int32[] value);

		public abstract void WritePrimitive(CacheKey key, ICollection<Int32> values);

		public abstract void WritePrimitive(CacheKey key, UInt32 value);

		public abstract void WritePrimitive(CacheKey key, UInt32[] value);

		public abstract void WritePrimitive(CacheKey key, ICollection<UInt32> values);

		public abstract void WritePrimitive(CacheKey key, Int64 value);

		public abstract void WritePrimitive(CacheKey key, Int64[] value);

		public abstract void WritePrimitive(CacheKey key, ICollection<Int64> values);

		public abstract void WritePrimitive(CacheKey key, UInt64 value);

		public abstract void WritePrimitive(CacheKey key, UInt64[] value);

		public abstract void WritePrimitive(CacheKey key, ICollection<UInt64> values);

		public abstract void WritePrimitive(CacheKey key, Single value);

		public abstract void WritePrimitive(CacheKey key, Single[] value);

		public abstract void WritePrimitive(CacheKey key, ICollection<Single> values);

		public abstract void WritePrimitive(CacheKey key, Double value);

		public abstract void WritePrimitive(CacheKey key, Double[] value);

		public abstract void WritePrimitive(CacheKey key, ICollection<Double> values);

		public abstract void WritePrimitive(CacheKey key, Complex value);

		public abstract void WritePrimitive(CacheKey key, Complex[] value);

		public abstract void WritePrimitive(CacheKey key, ICollection<Complex> values);

		public abstract void WritePrimitive(CacheKey key, Decimal value);

		public abstract void WritePrimitive(CacheKey key, Decimal[] value);

		public abstract void WritePrimitive(CacheKey key, ICollection<Decimal> values);

		public abstract void WritePrimitive(CacheKey key, Char value);

		public abstract void WritePrimitive(CacheKey key, Char[] value);

		public abstract void WritePrimitive(CacheKey key, ICollection<Char> values);

		public abstract void WritePrimitive(CacheKey key, String value);

		public abstract void WritePrimitive(CacheKey key, String[] value);

		public abstract void WritePrimitive(CacheKey key, ICollection<String> values);
	}
}
