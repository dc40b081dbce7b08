/*
 * Stores keyed arrays and collections as length-prefixed binary blocks in one file, each block
 * optionally gzip-compressed, and reads them back by key. In write mode every Add method records
 * the current end offset under its key and appends the converted bytes. Finish then writes a
 * header that points at a trailing payload block, appends the payload and then the key-to-offset
 * index, and closes the file. In load mode the constructor reads the header, the payload and the
 * index in that order, after which the Read methods seek to a key's offset and decode its block.
 * The compressed flag is not stored in the file, so a reader must pass the same value the writer
 * used.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Numerics;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Geometry {
	// @cond
	class ArchiveFile {

		/// <summary>
		/// Any mode other than Load creates or truncates the file, so opening an existing archive
		/// for writing discards its content.
		/// </summary>
		internal ArchiveFile (string path, HybridStore.OpenMode mode, bool compressed) {
			this.compressed = compressed;
			if (mode != HybridStore.OpenMode.Load) {
				this.stream = new FileStream(path, FileMode.Create, FileAccess.Write);
				InitializeFile();
			} else {
				this.stream = new FileStream(path, FileMode.Open, FileAccess.Read);
				// ReadIndex must follow ReadHeader, because the index is read from wherever the
				// stream stands after the payload block.
				ReadHeader();
				ReadIndex();
			}
		}

		/// <summary>
		/// Closes the stream of an instance that never reached Finish, such as a reader; after
		/// Finish the stream has already been closed.
		/// </summary>
		~ArchiveFile() {
			if (stream != null)
				stream.Close();
		}

		/// <summary>
		/// The header is one 8-byte long: the file offset of the payload block.
		/// </summary>
		const long HeaderSize = (long)8;

		FileStream stream;
		readonly bool compressed;
		/// <summary>
		/// End of the last block written, which is where the next block starts and the value
		/// recorded for the next key; it starts at HeaderSize.
		/// </summary>
		long writeOffset;
		/// <summary>
		/// Set only when loading; holds the decoded block that the header offset points at.
		/// </summary>
		byte[] payload;
		/// <summary>
		/// Maps each key to the start of its block's length prefix. The Add methods fill it when
		/// writing; when loading it is replaced as a whole by the stored index.
		/// </summary>
		Dictionary<CacheKey, long> offsets = new Dictionary<CacheKey,long>();

		internal bool Contains(CacheKey key) {
			return offsets.ContainsKey(key);
		}

		/// <summary>
		/// Order matters here. The header receives writeOffset before the payload is appended, so
		/// it points at the payload block. The index must come directly after the payload, because
		/// ReadIndex reads whatever block follows it.
		/// </summary>
		internal void Finish(byte[] data) {
			WriteHeader();
			AppendBlock(data);
			WriteIndex();
			stream.Close();
		}

		internal byte[] GetPayload() {
			return payload;
		}

		/// <summary>
		/// Every Add method follows this pattern: the key is mapped to the current writeOffset
		/// before the block is appended. Dictionary.Add throws on a duplicate key before anything
		/// is written.
		/// </summary>
		internal void AddBoolArray(CacheKey key, bool[] values) {
			offsets.Add(key, writeOffset);
			AppendBlock(ByteConverter.BoolArrayToBytes(values));
		}

		internal void AddShortArray(CacheKey key, short[] values) {
			offsets.Add(key, writeOffset);
			AppendBlock(ByteConverter.Int16ArrayToBytes(values));
		}

		internal void AddUShortArray(CacheKey key, ushort[] values) {
			offsets.Add(key, writeOffset);
			AppendBlock(ByteConverter.UInt16ArrayToBytes(values));
		}

		internal void AddIntArray(CacheKey key, int[] values) {
			offsets.Add(key, writeOffset);
			AppendBlock(ByteConverter.Int32ArrayToBytes(values));
		}

		internal void AddUIntArray(CacheKey key, uint[] values) {
			offsets.Add(key, writeOffset);
			AppendBlock(ByteConverter.UInt32ArrayToBytes(values));
		}

		internal void AddLongArray(CacheKey key, long[] values) {
			offsets.Add(key, writeOffset);
			AppendBlock(ByteConverter.Int64ArrayToBytes(values));
		}

		internal void AddULongArray(CacheKey key, ulong[] values) {
			offsets.Add(key, writeOffset);
			AppendBlock(ByteConverter.UInt64ArrayToBytes(values));
		}

		internal void AddFloatArray(CacheKey key, float[] values) {
			offsets.Add(key, writeOffset);
			AppendBlock(ByteConverter.SingleArrayToBytes(values));
		}

		internal void AddDoubleArray(CacheKey key, double[] values) {
			offsets.Add(key, writeOffset);
			AppendBlock(ByteConverter.DoubleArrayToBytes(values));
		}

		internal void AddByteArray(CacheKey key, byte[] values) {
			offsets.Add(key, writeOffset);
			AppendBlock(ByteConverter.ByteArrayToBytes(values));
		}

		internal void AddSByteArray(CacheKey key, sbyte[] values) {
			offsets.Add(key, writeOffset);
			AppendBlock(ByteConverter.SByteArrayToBytes(values));
		}

		internal void AddDecimalArray(CacheKey key, decimal[] values) {
			offsets.Add(key, writeOffset);
			AppendBlock(ByteConverter.DecimalArrayToBytes(values));
		}
		
		internal void AddCharArray(CacheKey key, char[] values) {
			offsets.Add(key, writeOffset);
			AppendBlock(ByteConverter.CharArrayToBytes(values));
		}

		internal void AddStringArray(CacheKey key, string[] values) {
			offsets.Add(key, writeOffset);
			AppendBlock(ByteConverter.StringArrayToBytes(values));
		}

		internal void AddComplexArray(CacheKey key, Complex[] values) {
			offsets.Add(key, writeOffset);
			AppendBlock(ByteConverter.ComplexArrayToBytes(values));
		}

		internal void AddBoolCollection(CacheKey key, ICollection<bool> values) {
			offsets.Add(key, writeOffset);
			AppendBlock(ByteConverter.BoolCollectionToBytes(values));
		}

		internal void AddShortCollection(CacheKey key, ICollection<short> values) {
			offsets.Add(key, writeOffset);
			AppendBlock(ByteConverter.Int16CollectionToBytes(values));
		}

		internal void AddUShortCollection(CacheKey key, ICollection<ushort> values) {
			offsets.Add(key, writeOffset);
			AppendBlock(ByteConverter.UInt16CollectionToBytes(values));
		}

		internal void AddIntCollection(CacheKey key, ICollection<int> values) {
			offsets.Add(key, writeOffset);
			AppendBlock(ByteConverter.Int32CollectionToBytes(values));
		}

		internal void AddUIntCollection(CacheKey key, ICollection<uint> values) {
			offsets.Add(key, writeOffset);
			AppendBlock(ByteConverter.UInt32CollectionToBytes(values));
		}

		internal void AddLongCollection(CacheKey key, ICollection<long> values) {
			offsets.Add(key, writeOffset);
			AppendBlock(ByteConverter.Int64CollectionToBytes(values));
		}

		internal void AddULongCollection(CacheKey key, ICollection<ulong> values) {
			offsets.Add(key, writeOffset);
			AppendBlock(ByteConverter.UInt64CollectionToBytes(values));
		}

		internal void AddFloatCollection(CacheKey key, ICollection<float> values) {
			offsets.Add(key, writeOffset);
			AppendBlock(ByteConverter.SingleCollectionToBytes(values));
		}

		internal void AddDoubleCollection(CacheKey key, ICollection<double> values) {
			offsets.Add(key, writeOffset);
			AppendBlock(ByteConverter.DoubleCollectionToBytes(values));
		}

		internal void AddByteCollection(CacheKey key, ICollection<byte> values) {
			offsets.Add(key, writeOffset);
			AppendBlock(ByteConverter.ByteCollectionToBytes(values));
		}

		internal void AddSByteCollection(CacheKey key, ICollection<sbyte> values) {
			offsets.Add(key, writeOffset);
			AppendBlock(ByteConverter.SByteCollectionToBytes(values));
		}

		internal void AddDecimalCollection(CacheKey key, ICollection<decimal> values) {
			offsets.Add(key, writeOffset);
			AppendBlock(ByteConverter.DecimalCollectionToBytes(values));
		}

		internal void AddCharCollection(CacheKey key, ICollection<char> values) {
			offsets.Add(key, writeOffset);
			AppendBlock(ByteConverter.CharCollectionToBytes(values));
		}

		internal void AddStringCollection(CacheKey key, ICollection<string> values) {
			offsets.Add(key, writeOffset);
			AppendBlock(ByteConverter.StringCollectionToBytes(values));
		}

		internal void AddComplexCollection(CacheKey key, ICollection<Complex> values) {
			offsets.Add(key, writeOffset);
			AppendBlock(ByteConverter.ComplexCollectionToBytes(values));
		}

		internal void AddStructArray<T>(CacheKey key, T[] values)
			where T : struct, IBinarySource {
			offsets.Add(key, writeOffset);
			AppendBlock(ByteConverter.StructArrayToBytes<T>(values));
		}

		internal void AddStructCollection<T>(CacheKey key, ICollection<T> values)
			where T : struct, IBinarySource {
			offsets.Add(key, writeOffset);
			AppendBlock(ByteConverter.StructCollectionToBytes<T>(values));
		}

		/// <summary>
		/// typeCode is passed unchanged to the converter; an unknown key throws
		/// KeyNotFoundException from the offsets lookup.
		/// </summary>
		internal T[] ReadArray<T>(CacheKey key, int typeCode) {
			return ByteConverter.ReadArray<T>(ReadBlock(key), typeCode);
		}

		internal void ReadInto<T>(CacheKey key, ICollection<T> target, int typeCode) {
			ByteConverter.ReadCollection<T>(ReadBlock(key), target, typeCode);
		}

		internal T[] ReadStructArray<T>(CacheKey key) where T : struct, IBinarySource {
			return ByteConverter.ReadStructArray<T>(ReadBlock(key));
		}

		internal void ReadStructInto<T>(CacheKey key, ICollection<T> target) where T : struct, IBinarySource {
			ByteConverter.ReadStructCollection<T>(ReadBlock(key), target);
		}

		/// <summary>
		/// Reads the 8-byte payload offset at position 0, seeks there and decodes the payload
		/// block, leaving the stream just past it.
		/// </summary>
		void ReadHeader() {
			stream.Position = (long)0;
			byte[] offsetBytes = new byte[8];
			stream.Read(offsetBytes, 0, 8);
			long payloadOffset = ByteConverter.ReadValue<long>(offsetBytes);
			stream.Position = payloadOffset;
			payload = ReadBlock();
		}

		void ReadIndex() {
			offsets = KeyValueSerializer.ReadLongMap(ReadBlock());
		}

		byte[] ReadBlock(CacheKey key) {
			stream.Position = offsets[key];
			return ReadBlock();
		}

		/// <summary>
		/// Block format: a 4-byte length followed by that many bytes. The length counts the stored
		/// bytes, which are the compressed bytes when compression is on, so decompression runs
		/// after the whole block is read.
		/// </summary>
		byte[] ReadBlock() {
			int lengthSize = 4;
			byte[] lengthBytes = new byte[lengthSize];
			stream.Read(lengthBytes, 0, lengthSize);
			int length = ByteConverter.ReadValue<int>(lengthBytes);
			byte[] data = new byte[length];
			stream.Read(data, 0, length);
			if (this.compressed) {
				data = Decompress(data);
			}
			return data;
		}

		/// <summary>
		/// Reserves the header as zero bytes; its real value is written only by Finish.
		/// </summary>
		void InitializeFile() {
			stream.SetLength(HeaderSize);
			writeOffset = HeaderSize;
		}

		/// <summary>
		/// Overwrites the reserved header with the offset the next block will receive, which in
		/// Finish is the payload block.
		/// </summary>
		void WriteHeader() {
			stream.Position = (long)0;
			stream.Write(ByteConverter.Int64ToBytes(writeOffset), 0, 8);
		}

		/// <summary>
		/// Example: with writeOffset and length both 8 and 10 bytes to store, the file grows to 22
		/// bytes, the length 10 goes at 8, the data at 12 to 21, and writeOffset becomes 22.
		/// Position is set explicitly because WriteHeader may have moved it to 0.
		/// </summary>
		void AppendBlock(byte[] data) {
			if (this.compressed) {
				data = Compress(data);
			}
			stream.SetLength(stream.Length + data.Length + 4);
			stream.Position = writeOffset;
			stream.Write(ByteConverter.Int32ToBytes(data.Length), 0, 4);
			stream.Write(data, 0, data.Length);
			writeOffset += data.Length + 4;
		}

		/// <summary>
		/// The index is serialized as a map of keys to long offsets and stored as an ordinary
		/// block, compressed like the others.
		/// </summary>
		void WriteIndex() {
			AppendBlock(KeyValueSerializer.WriteLongMap(offsets).ToArray());
		}

		/// <summary>
		/// zip must be closed before output.ToArray, because GZipStream writes its final bytes on
		/// close; MemoryStream.ToArray still works after the stream is closed.
		/// </summary>
		byte[] Compress(byte[] data) {
			MemoryStream input = new MemoryStream(data);
			MemoryStream output = new MemoryStream();
			GZipStream zip = new GZipStream(output, CompressionMode.Compress);
			input.CopyTo(zip);
			zip.Close();
			return output.ToArray();
		}

		/// <summary>
		/// Decompresses the whole block in memory; the output size follows from the data, not from
		/// the stored length.
		/// </summary>
		byte[] Decompress(byte[] data) {
			GZipStream zip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress);
			MemoryStream output = new MemoryStream();
			zip.CopyTo(output);
			zip.Close();
			return output.ToArray();
		}
	}
	// @endcond
}
