/*
 * Serializes values into an in-memory byte stream and reads them back, and stores typed item lists
 * in length-prefixed blocks. BufferWriter is both the writer and the reader: writes append at the
 * stream position, reads consume from it, and ToBytes, SetBuffer and SetPosition move data and
 * position between the two roles. SerializableList.Write opens a block with BlockLengthPatcher,
 * writes a version, flags, a count and each item, and the patcher then goes back to fill in the
 * block's byte length. Read checks that header, rebuilds the items and seeks past the whole block.
 * NamedList adds lookup by item name, and ListBase keeps the same storage without serialization.
 */
using System;

namespace s3
{

	public class BufferWriter : IBinaryWriter, s3.IBinaryReader
	{
		/// <summary>
		/// Used only by WriteString and ReadString; WriteText and ReadStringOfLength always use
		/// ASCII, whatever this holds.
		/// </summary>
		private System.Text.Encoding encoding=new System.Text.ASCIIEncoding();

		/// <summary>
		/// A single cursor shared by all writes and reads, so a read after writes starts where the
		/// last write ended unless SetPosition moves it first.
		/// </summary>
		private System.IO.MemoryStream stream=new System.IO.MemoryStream();

		public BufferWriter()
		{
		}

		/// <summary>
		/// Passing false keeps the ASCII default.
		/// </summary>
		public BufferWriter(bool useUtf8)
		{
			if(useUtf8)
			{
				encoding= new System.Text.UTF8Encoding();
			}
		}

		/// <summary>
		/// A null encoding throws before the field is changed, so the ASCII default is never
		/// replaced by null.
		/// </summary>
		public BufferWriter(System.Text.Encoding textEncoding)
		{
			if(textEncoding == null)
			{
				throw new System.ArgumentNullException("encoding");
			}
			encoding=textEncoding;
		}

		/// <summary>
		/// Copies the whole stream contents, whatever the current position is.
		/// </summary>
		public byte[] ToBytes()
		{
			return stream.ToArray();
		}
	
		/// <summary>
		/// Replaces the stream, so anything written before is dropped. The new stream starts at
		/// position 0 and, being built on a fixed array, cannot grow past that array's length.
		/// </summary>
		public void SetBuffer(byte[] buffer)
		{
			stream=new System.IO.MemoryStream(buffer);
		}
	
		public long GetPosition()
		{
			return stream.Position;
		}
	
		public void SetPosition(long position)
		{
			stream.Position=position;
		}
	
		public void WriteByte(byte value)
		{
			stream.WriteByte(value);
		}
	
		/// <summary>
		/// Numbers are written in the byte order BitConverter uses on this machine. The Read
		/// methods convert back with BitConverter, so both sides match on the same platform.
		/// </summary>
		public void WriteInt16(short value)
		{
			byte[] bytes=System.BitConverter.GetBytes(value);
			stream.Write(bytes,0,bytes.Length);
		}
	
		public void WriteInt32(int value)
		{
			byte[] bytes=System.BitConverter.GetBytes(value);
			stream.Write(bytes,0,bytes.Length);
		}
	
		public void WriteInt64(long value)
		{
			byte[] bytes=System.BitConverter.GetBytes(value);
			stream.Write(bytes,0,bytes.Length);
		}
	
		public void WriteSingle(float value)
		{
			byte[] bytes=System.BitConverter.GetBytes(value);
			stream.Write(bytes,0,bytes.Length);
		}
	
		public void WriteDouble(double value)
		{
			byte[] bytes=System.BitConverter.GetBytes(value);
			stream.Write(bytes,0,bytes.Length);
		}
	
		/// <summary>
		/// Writes a 16-bit byte count followed by the encoded bytes, with no terminator; "abc"
		/// gives a count of 3 and 3 bytes, 5 bytes in all. The count is of encoded bytes, which
		/// under UTF-8 can exceed the character count.
		/// </summary>
		public void WriteString(string value)
		{
			byte[] bytes=encoding.GetBytes(value);
			byte[] length=System.BitConverter.GetBytes((short)bytes.Length);
			stream.Write(length,0,length.Length);
			stream.Write(bytes,0,bytes.Length);
		}
	
		/// <summary>
		/// Writes raw ASCII bytes with no length prefix, so the reader must already know the
		/// length, as ReadStringOfLength does.
		/// </summary>
		public void WriteText(string value)
		{
			System.Text.ASCIIEncoding ascii=new System.Text.ASCIIEncoding();
			byte[] bytes=ascii.GetBytes(value);
			stream.Write(bytes,0,bytes.Length);
		}
	
		/// <summary>
		/// Writes a fixed-width field of exactly length bytes: null becomes that many spaces,
		/// longer text is cut and shorter text is padded with spaces. With length 4, "AB" writes
		/// "AB  " and "ABCDEF" writes "ABCD".
		/// </summary>
		public void WriteText(string value,int length)
		{
			if(value==null)
			{
				value=new string(' ',length);
			}
			else
			{
				value=(value.Length>length)?value.Substring(0,length):value.PadRight(length);
			}
			System.Text.ASCIIEncoding ascii=new System.Text.ASCIIEncoding();
			byte[] bytes=ascii.GetBytes(value);
			stream.Write(bytes,0,bytes.Length);
		}
	
		public byte ReadByte()
		{
			return (byte)stream.ReadByte();
		}
	
		public byte[] ReadBytes(int count)
		{
			byte[] bytes=new byte[count];
			stream.Read(bytes,0,count);
			return bytes;
		}
	
		public short ReadInt16()
		{
			byte[] bytes=new byte[2];
			stream.Read(bytes,0,2);
			return System.BitConverter.ToInt16(bytes,0);
		}
	
		/// <summary>
		/// Reads through a BinaryReader over the same stream, so values come from the current
		/// position and the position advances by 2 per value.
		/// </summary>
		public short[] ReadInt16Array(int count)
		{
			short[] values=new short[count];
			System.IO.BinaryReader reader=new System.IO.BinaryReader(stream);
			for(int i=0;i<count;i++)
			{
				values[i]=reader.ReadInt16();
			}
			return values;
		}
	
		public int ReadInt32()
		{
			byte[] bytes=new byte[4];
			stream.Read(bytes,0,4);
			return System.BitConverter.ToInt32(bytes,0);
		}
	
		public long ReadInt64()
		{
			byte[] bytes=new byte[8];
			stream.Read(bytes,0,8);
			return System.BitConverter.ToInt64(bytes,0);
		}
	
		public float ReadSingle()
		{
			byte[] bytes=new byte[4];
			stream.Read(bytes,0,4);
			return System.BitConverter.ToSingle(bytes,0);
		}
	
		public double ReadDouble()
		{
			byte[] bytes=new byte[8];
			stream.Read(bytes,0,8);
			return System.BitConverter.ToDouble(bytes,0);
		}
	
		/// <summary>
		/// Mirrors WriteString: the 16-bit count says how many bytes to take and the field encoding
		/// decodes them, so both sides need the same encoding.
		/// </summary>
		public string ReadString()
		{
			short length=ReadInt16();
			byte[] bytes=new byte[length];
			stream.Read(bytes,0,length);
			return encoding.GetString(bytes);
		}
	
		/// <summary>
		/// Reads a fixed number of bytes as ASCII and pairs with WriteText(value,length); any
		/// padding spaces stay in the result.
		/// </summary>
		public string ReadStringOfLength(short length)
		{
			System.Text.ASCIIEncoding ascii=new System.Text.ASCIIEncoding();
			byte[] bytes=new byte[length];
			stream.Read(bytes,0,length);
			return ascii.GetString(bytes);
		}
	}

	/// <summary>
	/// Writes a 4-byte placeholder at the start of a block and later overwrites it with the block's
	/// byte length, counted from the placeholder itself. BeginBlock must come before the block's
	/// content and EndBlock after its last write. One patcher holds a single start, so nested
	/// blocks each need their own instance.
	/// </summary>
	public class BlockLengthPatcher
	{
		private long start;

		private IBinaryWriter writer;

		private BlockLengthPatcher()
		{
		}

		public BlockLengthPatcher(IBinaryWriter target)
		{
			writer=target;
		}

		public void BeginBlock()
		{
			start=writer.GetPosition();
			writer.WriteInt32((int)start);
		}

		/// <summary>
		/// Jumps back, writes end minus start, and returns to end so later writes follow the block.
		/// The length includes the 4-byte field: a block with 8 content bytes written at position 0
		/// ends at 12 and stores 12.
		/// </summary>
		public void EndBlock()
		{
			long end=writer.GetPosition();
			writer.SetPosition(start);
			writer.WriteInt32((int)(end-start));
			writer.SetPosition(end);
		}
	}

	/// <summary>
	/// Stores items in an untyped ArrayList and casts them back to T or IBinarySerializable on the
	/// way out.
	/// </summary>
	public class SerializableList<T>:IBinarySerializable,IReadable,IWritable,IObjectProvider,IItemCollection where T:IBinarySerializable,new()
	{
		/// <summary>
		/// Copies each item through its GetObject, so the copy is as deep as the items make it; a
		/// nested list copies itself the same way through IObjectProvider.GetObject.
		/// </summary>
		protected SerializableList<T> CloneList()
		{
			SerializableList<T> copy=new SerializableList<T>();
			CopyTo(copy);
			return copy;
		}
		
		protected void CopyTo(SerializableList<T> target)
		{
			for(int i=0;i<items.Count;i++)
			{
				target.Add((T)((IBinarySerializable)items[i]).GetObject());
			}
		}
	
		public int Add(T item)
		{
			return items.Add(item);
		}
	
		public void RemoveAt(int index)
		{
			items.RemoveAt(index);
		}
	
		public int Count
		{
			get
			{
				return items.Count;
			}
		}

		protected System.Collections.ArrayList Items
		{
			get
			{
				return items;
			}
			set
			{
				items=value;
			}
		}

		public void Clear()
		{
			items.Clear();
		}

		private System.Collections.ArrayList items=new System.Collections.ArrayList();

		[System.Runtime.CompilerServices.IndexerName("Item")]
		public T this[int iIndex]
		{   
			get
			{    
				return (T)items[iIndex];
			}
			set
			{   
				items[iIndex]=value;
			}
		}

		IBinarySerializable IItemCollection.this[int iIndex]
		{   
			get
			{    
				return (IBinarySerializable)items[iIndex];
			}
			set
			{   
				items[iIndex]=value;
			}
		}

		/// <summary>
		/// Returns 0 on success. Returns -1 on a non-positive length, on a version other than 0, or
		/// when an item fails to read. After the early failures the reader stays inside the block;
		/// after an item failure, the items read so far stay in the list. A negative flags value
		/// skips the items but still moves past the block by its stored length. The final seek to
		/// start+length also skips any bytes an item left unread.
		/// </summary>
		public int Read(IBinaryReader reader) 
		{
			long start=reader.GetPosition();
			int length=reader.ReadInt32();
			if(length <= 0)
			{
				return -1;
			}
			short version=reader.ReadInt16();
			if(version!=0)
			{
				return -1;
			}
			short flags=reader.ReadInt16();
			if(flags>=0)
			{
				int count=reader.ReadInt32();
				// Existing items are dropped before the new ones are read.
				items.Clear();
				for(int i=0;i<count;i++)
				{
					// Each item is made with T's parameterless constructor, added, and then filled
					// in place from the reader.
					Add(System.Activator.CreateInstance<T>());
					if( ((IBinarySerializable)items[i]).Read(reader) != 0 )
					{
						return -1;
					}
				}
			}
			reader.SetPosition(start+length);
			return 0;
		}

		/// <summary>
		/// Layout is a 4-byte block length, a 16-bit version 0, 16-bit flags 0 and a 32-bit count,
		/// followed by each item's own bytes. An empty list takes 12 bytes and stores 12 as its
		/// length.
		/// </summary>
		public void Write(IBinaryWriter writer)
		{
			BlockLengthPatcher block=new BlockLengthPatcher(writer);
			block.BeginBlock();
			writer.WriteInt16(0);
			writer.WriteInt16(0);
			writer.WriteInt32(items.Count);
			for(int i=0;i<items.Count;i++)
			{
				((IBinarySerializable)items[i]).Write(writer);
			}
			block.EndBlock();
		}

		/// <summary>
		/// Explicit interface member, so copying a list of lists through CopyTo clones each inner
		/// list.
		/// </summary>
		object IObjectProvider.GetObject()
		{
			return CloneList();
		}
	}

	public class NamedList<T>:SerializableList<T>,IBinarySerializable,IReadable,IWritable,IObjectProvider,INamedCollection,IItemCollection where T:INamedElement,new()
	{
		INamedElement INamedCollection.this[int iIndex]
		{   
			get
			{    
				return (INamedElement)Items[iIndex];
			}
			set
			{   
				Items[iIndex]=value;
			}
		}
	
		/// <summary>
		/// Returns the first item whose Name equals name, or default(T) when none does; default(T)
		/// is null for a class item type.
		/// </summary>
		public T Find(string name)
		{
			int index=IndexOfName(name);
			if(index<0)
			{
				return default(T);
			}
			return (T)Items[index];
		}
	
		/// <summary>
		/// Linear scan using ordinal == on Name; when names repeat, the first match wins.
		/// </summary>
		public int IndexOfName(string name)
		{
			for(int i=0;i<Items.Count;i++)
			{
				if(((INamed)Items[i]).Name==name)
				{
					return i;
				}
			}
			return -1;
		}
	
		/// <summary>
		/// Always returns a name numbered higher than the number name ends with, even when name
		/// itself is free. "Gain" tries "Gain1"; "Track7" tries "Track8", then "Track9", and so on
		/// until one is unused.
		/// </summary>
		public string UniqueName(string name)
		{
			string stem;
			long number;
			TextHelper.SplitSuffix(name,out stem,out number);
			number=number+1;
			for(long i=number;i<long.MaxValue;i++)
			{
				string candidate=stem+i.ToString();
				if(IndexOfName(candidate)<0)
				{
					return candidate;
				}
			}
			return "";
		}
	
		/// <summary>
		/// Empty text maps to Fine, a name already in the list to Medium, and any other name to
		/// Coarse.
		/// </summary>
		public Resolution CheckName(string name)
		{
			if(name=="")
			{
				return Resolution.Fine;
			}
			if(IndexOfName(name)>=0)
			{
				return Resolution.Medium;
			}
			return Resolution.Coarse;
		}
	}

	/// <summary>
	/// Uses the same ArrayList-backed storage and indexers as SerializableList, without reading,
	/// writing or cloning of the list itself; CopyTo still copies items through GetObject.
	/// </summary>
	public abstract class ListBase<T>:IItemCollection where T:IBinarySerializable
	{
		protected void CopyTo(ListBase<T> target)
		{
			for(int i=0;i<items.Count;i++)
			{
				target.Add((T)((IBinarySerializable)items[i]).GetObject());
			}
		}
	
		public int Add(T item)
		{
			return items.Add(item);
		}
	
		public void RemoveAt(int index)
		{
			items.RemoveAt(index);
		}
	
		public int Count
		{
			get
			{
				return items.Count;
			}
		}

		protected System.Collections.ArrayList Items
		{
			get
			{
				return items;
			}
			set
			{
				items=value;
			}
		}

		public void Clear()
		{
			items.Clear();
		}

		private System.Collections.ArrayList items=new System.Collections.ArrayList();

		[System.Runtime.CompilerServices.IndexerName("Item")]
		public T this[int iIndex]
		{   
			get
			{    
				return (T)items[iIndex];
			}
			set
			{   
				items[iIndex]=value;
			}
		}

		IBinarySerializable IItemCollection.this[int iIndex]
		{   
			get
			{    
				return (IBinarySerializable)items[iIndex];
			}
			set
			{   
				items[iIndex]=value;
			}
		}
	}
}
