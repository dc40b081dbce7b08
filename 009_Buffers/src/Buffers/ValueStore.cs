/*
 * Keeps named values in one dictionary and converts the whole dictionary to and from a byte array.
 * The values can be primitive numbers, bool, decimal, char or string, or one-dimensional arrays of
 * these. The Set methods replace an entry, and the Get methods return the stored value or a
 * caller-supplied fallback. Serialize writes an entry count, then each key as a length-prefixed
 * string and each value as a one-byte type code from WriteObject followed by bytes from the
 * matching Add helper. DeserializeSegment reverses this through ReadObject and the private Get
 * helpers, which must consume exactly the bytes their Add counterparts wrote. Both directions take
 * the same ASCII-or-UTF-8 flag, and keys and text decode correctly only when the flags match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace Buffers {
	/// <summary>
	/// Dynamic data language, complication of different data types, that can be 
	/// serialised to byte data. A disadvantage
	/// of this data format is that it is not easily readable by a user.
	/// </summary>
	public class ValueStore : s4ilo.IDataWriter, s4ilo.IDataReader {
		// binary codes definition
		private const byte BOOL = 0x00;
		/// <summary>
		/// Scalar type codes run from 0x00 to 0x0D. An array is tagged with ARRAY OR'ed onto its
		/// element's scalar code, so int[] is 0x20 | 0x05 = 0x25. Because BOOL is 0x00, a bool
		/// array is tagged plain 0x20, which is why ReadObject maps the bare ARRAY case to a bool
		/// array. Any new scalar code must stay below 0x20 so scalar and array codes never collide.
		/// </summary>
		private const byte
			INT8 = 0x01,
			UINT8 = 0x02,
			INT16 = 0x03,
			UINT16 = 0x04;
		private const byte
			INT32 = 0x05,
			UINT32 = 0x06,
			INT64 = 0x07,
			UINT64 = 0x08;
		private const byte
			FLOAT = 0x09,
			DOUBLE = 0x0A,
			DECIMAL = 0x0B;
		private const byte
			CHAR = 0x0C,
			STRING = 0x0D;
		private const byte
			ARRAY = 0x20;

		/// <summary>
		/// Every setter follows the same pattern. It removes any entry under the key and then adds
		/// the new one, so the key holds only the latest value, whatever type it had before. A null
		/// key makes Dictionary throw ArgumentNullException from ContainsKey.
		/// </summary>
		public void SetBool(string sGlobalKey, bool bValueToStore)
        {
            if (this.mDictionary.ContainsKey(sGlobalKey))
            {
                this.mDictionary.Remove(sGlobalKey);
            }
            this.mDictionary.Add(sGlobalKey, bValueToStore);
        }

        /// <summary>
        /// The array reference itself is stored. Changes the caller makes to the array afterwards
        /// therefore show up in later Get calls and in the next Serialize.
        /// </summary>
        public void SetBoolArray(string sGlobalKey, bool[] baValueToStore)
        {
            if (this.mDictionary.ContainsKey(sGlobalKey))
            {
                this.mDictionary.Remove(sGlobalKey);
            }
            this.mDictionary.Add(sGlobalKey, baValueToStore);
        }

        public void SetByte(string sGlobalKey, byte byValueToStore)
        {
            if (this.mDictionary.ContainsKey(sGlobalKey))
            {
                this.mDictionary.Remove(sGlobalKey);
            }
            this.mDictionary.Add(sGlobalKey, byValueToStore);
        }

        public void SetByteArray(string sGlobalKey, byte[] byaValueToStore)
        {
            if (this.mDictionary.ContainsKey(sGlobalKey))
            {
                this.mDictionary.Remove(sGlobalKey);
            }
            this.mDictionary.Add(sGlobalKey, byaValueToStore);
        }

        public void SetSByte(string sGlobalKey, sbyte sbyValueToStore)
        {
            if (this.mDictionary.ContainsKey(sGlobalKey))
            {
                this.mDictionary.Remove(sGlobalKey);
            }
            this.mDictionary.Add(sGlobalKey, sbyValueToStore);
        }

        public void SetSByteArray(string sGlobalKey, sbyte[] sbyaValueToStore)
        {
            if (this.mDictionary.ContainsKey(sGlobalKey))
            {
                this.mDictionary.Remove(sGlobalKey);
            }
            this.mDictionary.Add(sGlobalKey, sbyaValueToStore);
        }

        public void SetShort(string sGlobalKey, short shValueToStore)
        {
            if (this.mDictionary.ContainsKey(sGlobalKey))
            {
                this.mDictionary.Remove(sGlobalKey);
            }
            this.mDictionary.Add(sGlobalKey, shValueToStore);
        }

        public void SetShortArray(string sGlobalKey, short[] shaValueToStore)
        {
            if (this.mDictionary.ContainsKey(sGlobalKey))
            {
                this.mDictionary.Remove(sGlobalKey);
            }
            this.mDictionary.Add(sGlobalKey, shaValueToStore);
        }

        public void SetUShort(string sGlobalKey, ushort ushValueToStore)
        {
            if (this.mDictionary.ContainsKey(sGlobalKey))
            {
                this.mDictionary.Remove(sGlobalKey);
            }
            this.mDictionary.Add(sGlobalKey, ushValueToStore);
        }

        public void SetUShortArray(string sGlobalKey, ushort[] ushaValueToStore)
        {
            if (this.mDictionary.ContainsKey(sGlobalKey))
            {
                this.mDictionary.Remove(sGlobalKey);
            }
            this.mDictionary.Add(sGlobalKey, ushaValueToStore);
        }

        public void SetInt(string sGlobalKey, int iValueToStore)
        {
            if (this.mDictionary.ContainsKey(sGlobalKey))
            {
                this.mDictionary.Remove(sGlobalKey);
            }
            this.mDictionary.Add(sGlobalKey, iValueToStore);
        }

        public void SetIntArray(string sGlobalKey, int[] iaValueToStore)
        {
            if (this.mDictionary.ContainsKey(sGlobalKey))
            {
                this.mDictionary.Remove(sGlobalKey);
            }
            this.mDictionary.Add(sGlobalKey, iaValueToStore);
        }

        public void SetUInt(string sGlobalKey, uint uiValueToStore)
        {
            if (this.mDictionary.ContainsKey(sGlobalKey))
            {
                this.mDictionary.Remove(sGlobalKey);
            }
            this.mDictionary.Add(sGlobalKey, uiValueToStore);
        }

        public void SetUIntArray(string sGlobalKey, uint[] uiaValueToStore)
        {
            if (this.mDictionary.ContainsKey(sGlobalKey))
            {
                this.mDictionary.Remove(sGlobalKey);
            }
            this.mDictionary.Add(sGlobalKey, uiaValueToStore);
        }

        public void SetLong(string sGlobalKey, long lValueToStore)
        {
            if (this.mDictionary.ContainsKey(sGlobalKey))
            {
                this.mDictionary.Remove(sGlobalKey);
            }
            this.mDictionary.Add(sGlobalKey, lValueToStore);
        }

        public void SetLongArray(string sGlobalKey, long[] laValueToStore)
        {
            if (this.mDictionary.ContainsKey(sGlobalKey))
            {
                this.mDictionary.Remove(sGlobalKey);
            }
            this.mDictionary.Add(sGlobalKey, laValueToStore);
        }

        public void SetULong(string sGlobalKey, ulong ulValueToStore)
        {
            if (this.mDictionary.ContainsKey(sGlobalKey))
            {
                this.mDictionary.Remove(sGlobalKey);
            }
            this.mDictionary.Add(sGlobalKey, ulValueToStore);
        }

        public void SetULongArray(string sGlobalKey, ulong[] ulaValueToStore)
        {
            if (this.mDictionary.ContainsKey(sGlobalKey))
            {
                this.mDictionary.Remove(sGlobalKey);
            }
            this.mDictionary.Add(sGlobalKey, ulaValueToStore);
        }

        public void SetFloat(string sGlobalKey, float fValueToStore)
        {
            if (this.mDictionary.ContainsKey(sGlobalKey))
            {
                this.mDictionary.Remove(sGlobalKey);
            }
            this.mDictionary.Add(sGlobalKey, fValueToStore);
        }

        public void SetFloatArray(string sGlobalKey, float[] faValueToStore)
        {
            if (this.mDictionary.ContainsKey(sGlobalKey))
            {
                this.mDictionary.Remove(sGlobalKey);
            }
            this.mDictionary.Add(sGlobalKey, faValueToStore);
        }

        public void SetDouble(string sGlobalKey, double dValueToStore)
        {
            if (this.mDictionary.ContainsKey(sGlobalKey))
            {
                this.mDictionary.Remove(sGlobalKey);
            }
            this.mDictionary.Add(sGlobalKey, dValueToStore);
        }

        public void SetDoubleArray(string sGlobalKey, double[] daValueToStore)
        {
            if (this.mDictionary.ContainsKey(sGlobalKey))
            {
                this.mDictionary.Remove(sGlobalKey);
            }
            this.mDictionary.Add(sGlobalKey, daValueToStore);
        }

        public void SetDecimal(string sGlobalKey, decimal decValueToStore)
        {
            if (this.mDictionary.ContainsKey(sGlobalKey))
            {
                this.mDictionary.Remove(sGlobalKey);
            }
            this.mDictionary.Add(sGlobalKey, decValueToStore);
        }

        public void SetDecimalArray(string sGlobalKey, decimal[] decaValueToStore)
        {
            if (this.mDictionary.ContainsKey(sGlobalKey))
            {
                this.mDictionary.Remove(sGlobalKey);
            }
            this.mDictionary.Add(sGlobalKey, decaValueToStore);
        }

        public void SetChar(string sGlobalKey, char chrValueToStore)
        {
            if (this.mDictionary.ContainsKey(sGlobalKey))
            {
                this.mDictionary.Remove(sGlobalKey);
            }
            this.mDictionary.Add(sGlobalKey, chrValueToStore);
        }

        public void SetCharArray(string sGlobalKey, char[] chraValueToStore)
        {
            if (this.mDictionary.ContainsKey(sGlobalKey))
            {
                this.mDictionary.Remove(sGlobalKey);
            }
            this.mDictionary.Add(sGlobalKey, chraValueToStore);
        }

        /// <summary>
        /// Serialize needs a non-null value here. WriteObject calls GetType on each stored value,
        /// and that call throws NullReferenceException for null.
        /// </summary>
        public void SetString(string sGlobalKey, string strValueToStore)
        {
            if (this.mDictionary.ContainsKey(sGlobalKey))
            {
                this.mDictionary.Remove(sGlobalKey);
            }
            this.mDictionary.Add(sGlobalKey, strValueToStore);
        }

        /// <summary>
        /// AddString passes each element to Encoding.GetBytes, which throws ArgumentNullException
        /// for null. Every element must therefore be non-null before Serialize runs.
        /// </summary>
        public void SetStringArray(string sGlobalKey, string[] straValueToStore)
        {
            if (this.mDictionary.ContainsKey(sGlobalKey))
            {
                this.mDictionary.Remove(sGlobalKey);
            }
            this.mDictionary.Add(sGlobalKey, straValueToStore);
        }

        /// <summary>
        /// Reports presence only; an entry whose stored value is null still counts as existing.
        /// </summary>
        public bool KeyExists(string sGlobalKey)
        {
            return this.mDictionary.ContainsKey(sGlobalKey);
        }

        /// <summary>
        /// TryGetValue returns the boxed object, and the cast must match the stored type exactly: a
        /// value set through SetByte and read here throws InvalidCastException. The second argument
        /// is returned only when the key is absent and is never written into the dictionary.
        /// </summary>
        public bool GetBool(string sGlobalKey, bool bValueToGet)
        {
            object obj;
            if (this.mDictionary.TryGetValue(sGlobalKey, out obj))
            {
                return (bool)obj;
            }
            return bValueToGet;
        }

        /// <summary>
        /// Returns the stored array reference itself, so edits to the result also change the stored
        /// value.
        /// </summary>
        public bool[] GetBoolArray(string sGlobalKey, bool[] baValueToGet)
        {
            object obj;
            if (this.mDictionary.TryGetValue(sGlobalKey, out obj))
            {
                return (bool[])obj;
            }
            return baValueToGet;
        }
        public byte GetByte(string sGlobalKey, byte byValueToGet)
        {
            object obj;
            if (this.mDictionary.TryGetValue(sGlobalKey, out obj))
            {
                return (byte)obj;
            }
            return byValueToGet;
        }

        public byte[] GetByteArray(string sGlobalKey, byte[] byaValueToGet)
        {
            object obj;
            if (this.mDictionary.TryGetValue(sGlobalKey, out obj))
            {
                return (byte[])obj;
            }
            return byaValueToGet;
        }

        public sbyte GetSByte(string sGlobalKey, sbyte sbValueToGet)
        {
            object obj;
            if (this.mDictionary.TryGetValue(sGlobalKey, out obj))
            {
                return (sbyte)obj;
            }
            return sbValueToGet;
        }

        public sbyte[] GetSByteArray(string sGlobalKey, sbyte[] sbaValueToGet)
        {
            object obj;
            if (this.mDictionary.TryGetValue(sGlobalKey, out obj))
            {
                return (sbyte[])obj;
            }
            return sbaValueToGet;
        }

        public short GetShort(string sGlobalKey, short shValueToGet)
        {
            object obj;
            if (this.mDictionary.TryGetValue(sGlobalKey, out obj))
            {
                return (short)obj;
            }
            return shValueToGet;
        }

        public short[] GetShortArray(string sGlobalKey, short[] shaValueToGet)
        {
            object obj;
            if (this.mDictionary.TryGetValue(sGlobalKey, out obj))
            {
                return (short[])obj;
            }
            return shaValueToGet;
        }

        public ushort GetUShort(string sGlobalKey, ushort ushValueToGet)
        {
            object obj;
            if (this.mDictionary.TryGetValue(sGlobalKey, out obj))
            {
                return (ushort)obj;
            }
            return ushValueToGet;
        }

        public ushort[] GetUShortArray(string sGlobalKey, ushort[] ushaValueToGet)
        {
            object obj;
            if (this.mDictionary.TryGetValue(sGlobalKey, out obj))
            {
                return (ushort[])obj;
            }
            return ushaValueToGet;
        }

        /// <summary>
        /// Each type has its own code in the byte format, so a value read back by Deserialize keeps
        /// its type. An int set with SetInt therefore still satisfies GetInt after a round trip.
        /// </summary>
        public int GetInt(string sGlobalKey, int iValueToGet)
        {
            object obj;
            if (this.mDictionary.TryGetValue(sGlobalKey, out obj))
            {
                return (int)obj;
            }
            return iValueToGet;
        }

        public int[] GetIntArray(string sGlobalKey, int[] iaValueToGet)
        {
            object obj;
            if (this.mDictionary.TryGetValue(sGlobalKey, out obj))
            {
                return (int[])obj;
            }
            return iaValueToGet;
        }

        public uint GetUInt(string sGlobalKey, uint uiValueToGet)
        {
            object obj;
            if (this.mDictionary.TryGetValue(sGlobalKey, out obj))
            {
                return (uint)obj;
            }
            return uiValueToGet;
        }

        public uint[] GetUIntArray(string sGlobalKey, uint[] uiaValueToGet)
        {
            object obj;
            if (this.mDictionary.TryGetValue(sGlobalKey, out obj))
            {
                return (uint[])obj;
            }
            return uiaValueToGet;
        }

        /// <summary>
        /// Unboxing allows no widening. An entry stored with SetInt holds a boxed int, and casting
        /// it to long here throws InvalidCastException instead of converting.
        /// </summary>
        public long GetLong(string sGlobalKey, long lValueToGet)
        {
            object obj;
            if (this.mDictionary.TryGetValue(sGlobalKey, out obj))
            {
                return (long)obj;
            }
            return lValueToGet;
        }

        public long[] GetLongArray(string sGlobalKey, long[] laValueToGet)
        {
            object obj;
            if (this.mDictionary.TryGetValue(sGlobalKey, out obj))
            {
                return (long[])obj;
            }
            return laValueToGet;
        }

        public ulong GetULong(string sGlobalKey, ulong ulValueToGet)
        {
            object obj;
            if (this.mDictionary.TryGetValue(sGlobalKey, out obj))
            {
                return (ulong)obj;
            }
            return ulValueToGet;
        }

        public ulong[] GetULongArray(string sGlobalKey, ulong[] ulaValueToGet)
        {
            object obj;
            if (this.mDictionary.TryGetValue(sGlobalKey, out obj))
            {
                return (ulong[])obj;
            }
            return ulaValueToGet;
        }

        public float GetFloat(string sGlobalKey, float fValueToGet)
        {
            object obj;
            if (this.mDictionary.TryGetValue(sGlobalKey, out obj))
            {
                return (float)obj;
            }
            return fValueToGet;
        }

        public float[] GetFloatArray(string sGlobalKey, float[] faValueToGet)
        {
            object obj;
            if (this.mDictionary.TryGetValue(sGlobalKey, out obj))
            {
                return (float[])obj;
            }
            return faValueToGet;
        }

        public double GetDouble(string sGlobalKey, double dValueToGet)
        {
            object obj;
            if (this.mDictionary.TryGetValue(sGlobalKey, out obj))
            {
                return (double)obj;
            }
            return dValueToGet;
        }

        public double[] GetDoubleArray(string sGlobalKey, double[] daValueToGet)
        {
            object obj;
            if (this.mDictionary.TryGetValue(sGlobalKey, out obj))
            {
                return (double[])obj;
            }
            return daValueToGet;
        }

        public decimal GetDecimal(string sGlobalKey, decimal decValueToGet)
        {
            object obj;
            if (this.mDictionary.TryGetValue(sGlobalKey, out obj))
            {
                return (decimal)obj;
            }
            return decValueToGet;
        }

        public decimal[] GetDecimalArray(string sGlobalKey, decimal[] decaValueToGet)
        {
            object obj;
            if (this.mDictionary.TryGetValue(sGlobalKey, out obj))
            {
                return (decimal[])obj;
            }
            return decaValueToGet;
        }

        public char GetChar(string sGlobalKey, char chValueToGet)
        {
            object obj;
            if (this.mDictionary.TryGetValue(sGlobalKey, out obj))
            {
                return (char)obj;
            }
            return chValueToGet;
        }

        public char[] GetCharArray(string sGlobalKey, char[] chaValueToGet)
        {
            object obj;
            if (this.mDictionary.TryGetValue(sGlobalKey, out obj))
            {
                return (char[])obj;
            }
            return chaValueToGet;
        }

        /// <summary>
        /// If Deserialize met an unknown type code, it stored null under the key. That null is
        /// returned here instead of the fallback, while value-type getters such as GetInt throw
        /// NullReferenceException when unboxing it.
        /// </summary>
        public string GetString(string sGlobalKey, string strValueToGet)
        {
            object obj;
            if (this.mDictionary.TryGetValue(sGlobalKey, out obj))
            {
                return (string)obj;
            }
            return strValueToGet;
        }

        public string[] GetStringArray(string sGlobalKey, string[] straValueToGet)
        {
            object obj;
            if (this.mDictionary.TryGetValue(sGlobalKey, out obj))
            {
                return (string[])obj;
            }
            return straValueToGet;
        }

		/// <summary>
		/// Rebuilds a decimal from the 16 bytes that _SerialiseDecimal produces. The bytes form
		/// four groups of four, and each group is assembled least significant byte first into one
		/// int. The ints come in the lo, mid, hi, flags order that decimal.GetBits uses. The caller
		/// must supply at least 16 bytes.
		/// </summary>
		private static decimal _DeserialiseDecimal(byte[] sourceArray) {
			int[] temp = new int[4] {
				sourceArray[0] | sourceArray[1] << 8 | sourceArray[2] << 16 | sourceArray[3] << 24,
				sourceArray[4] | sourceArray[5] << 8 | sourceArray[6] << 16 | sourceArray[7] << 24,
				sourceArray[8] | sourceArray[9] << 8 | sourceArray[10] << 16 | sourceArray[11] << 24,
				sourceArray[12] | sourceArray[13] << 8 | sourceArray[14] << 16 | sourceArray[15] << 24,
			};
			// The decimal(int[]) constructor checks the flags int and throws ArgumentException
			// when the scale or sign bits are out of range, so corrupt bytes fail here.
			return new decimal(temp);
		}

		/// <summary>
		/// Writes the four ints from decimal.GetBits as 16 bytes, each int least significant byte
		/// first, whatever the machine's byte order. For 1.5m the bits are {15, 0, 0, 0x00010000},
		/// giving 0F 00 00 00, then eight zero bytes, then 00 00 01 00.
		/// </summary>
		private static byte[] _SerialiseDecimal(decimal sourceValue) {
			byte[] tempByteArray = new byte[16];
			// GetBits returns the low, middle and high 32 bits of the 96-bit integer, then a flags
			// int holding the scale in bits 16 to 23 and the sign in bit 31.
			int[] tempIntArray = decimal.GetBits(sourceValue);

			// i walks the four ints while j advances by 4 to that int's first byte slot; each
			// shift followed by a byte cast keeps eight bits.
			for (int i = 0, j = 0; i < 4; i++, j += 4) {
				int tempValue = tempIntArray[i];
				tempByteArray[j + 0] = (byte)tempValue;
				tempByteArray[j + 1] = (byte)(tempValue >> 8);
				tempByteArray[j + 2] = (byte)(tempValue >> 16);
				tempByteArray[j + 3] = (byte)(tempValue >> 24);
			}

			return tempByteArray;
		}

		/// <summary>
		/// BitConverter writes a bool as one byte, 1 for true and 0 for false.
		/// </summary>
		private static void AddBool(Stream s, bool value) {
			byte[] byteValue = BitConverter.GetBytes(value);
			s.Write(byteValue, 0, byteValue.Length);
		}

		/// <summary>
		/// Every array helper writes the same header: the element count, then the lower bound from
		/// GetLowerBound, each as a four-byte int, followed by the elements. For a T[] array the
		/// lower bound is 0, so the loop covers indices 0 to len - 1. An empty array writes only
		/// the eight header bytes.
		/// </summary>
		private static void AddBoolArray(Stream s, bool[] array) {
			int len = array.Length;
			AddInt(s, len);
			int lower = array.GetLowerBound(0);
			AddInt(s, lower);
			for (int i = lower; i < lower + len; ++i)
				AddBool(s, array[i]);
		}

		/// <summary>
		/// The cast keeps the two's-complement bit pattern, so -1 is written as 0xFF and read back
		/// as -1 by GetSByte.
		/// </summary>
		private static void AddSByte(Stream s, sbyte value) {
			byte[] byteValue = new byte[1];
			byteValue[0] = (byte)value;
			s.Write(byteValue, 0, byteValue.Length);
		}

		private static void AddSByteArray(Stream s, sbyte[] array) {
			int len = array.Length;
			AddInt(s, len);
			int lower = array.GetLowerBound(0);
			AddInt(s, lower);
			for (int i = lower; i < lower + len; ++i)
				AddSByte(s, array[i]);
		}

		private static void AddByte(Stream s, byte value) {
			byte[] byteValue = new byte[1];
			byteValue[0] = value;
			s.Write(byteValue, 0, byteValue.Length);
		}

		private static void AddByteArray(Stream s, byte[] array) {
			int len = array.Length;
			AddInt(s, len);
			int lower = array.GetLowerBound(0);
			AddInt(s, lower);
			for (int i = lower; i < lower + len; ++i)
				AddByte(s, array[i]);
		}

		/// <summary>
		/// BitConverter emits bytes in the machine's own byte order, so the reader must run with
		/// the same endianness. The same holds for every BitConverter-based helper below.
		/// </summary>
		private static void AddShort(Stream s, short value) {
			byte[] byteValue = BitConverter.GetBytes(value);
			s.Write(byteValue, 0, byteValue.Length);
		}

		private static void AddShortArray(Stream s, short[] array) {
			int len = array.Length;
			AddInt(s, len);
			int lower = array.GetLowerBound(0);
			AddInt(s, lower);
			for (int i = lower; i < lower + len; ++i)
				AddShort(s, array[i]);
		}

		private static void AddUShort(Stream s, ushort value) {
			byte[] byteValue = BitConverter.GetBytes(value);
			s.Write(byteValue, 0, byteValue.Length);
		}

		private static void AddUShortArray(Stream s, ushort[] array) {
			int len = array.Length;
			AddInt(s, len);
			int lower = array.GetLowerBound(0);
			AddInt(s, lower);
			for (int i = lower; i < lower + len; ++i)
				AddUShort(s, array[i]);
		}

		/// <summary>
		/// Besides int values, this writes every count and length header in the format. Its
		/// four-byte size is what CheckLength and the readers assume.
		/// </summary>
		private static void AddInt(Stream s, int value) {
			byte[] byteValue = BitConverter.GetBytes(value);
			s.Write(byteValue, 0, byteValue.Length);
		}

		private static void AddIntArray(Stream s, int[] array) {
			int len = array.Length;
			AddInt(s, len);
			int lower = array.GetLowerBound(0);
			AddInt(s, lower);
			for (int i = lower; i < lower + len; ++i)
				AddInt(s, array[i]);
		}

		private static void AddUInt(Stream s, uint value) {
			byte[] byteValue = BitConverter.GetBytes(value);
			s.Write(byteValue, 0, byteValue.Length);
		}

		private static void AddUIntArray(Stream s, uint[] array) {
			int len = array.Length;
			AddInt(s, len);
			int lower = array.GetLowerBound(0);
			AddInt(s, lower);
			for (int i = lower; i < lower + len; ++i)
				AddUInt(s, array[i]);
		}

		private static void AddLong(Stream s, long value) {
			byte[] byteValue = BitConverter.GetBytes(value);
			s.Write(byteValue, 0, byteValue.Length);
		}

		private static void AddLongArray(Stream s, long[] array) {
			int len = array.Length;
			AddInt(s, len);
			int lower = array.GetLowerBound(0);
			AddInt(s, lower);
			for (int i = lower; i < lower + len; ++i)
				AddLong(s, array[i]);
		}

		private static void AddULong(Stream s, ulong value) {
			byte[] byteValue = BitConverter.GetBytes(value);
			s.Write(byteValue, 0, byteValue.Length);
		}

		private static void AddULongArray(Stream s, ulong[] array) {
			int len = array.Length;
			AddInt(s, len);
			int lower = array.GetLowerBound(0);
			AddInt(s, lower);
			for (int i = lower; i < lower + len; ++i)
				AddULong(s, array[i]);
		}

		/// <summary>
		/// Floats and doubles are written as their raw IEEE 754 bits, four and eight bytes, so NaN
		/// and infinities round-trip unchanged.
		/// </summary>
		private static void AddFloat(Stream s, float value) {
			byte[] byteValue = BitConverter.GetBytes(value);
			s.Write(byteValue, 0, byteValue.Length);
		}

		private static void AddFloatArray(Stream s, float[] array) {
			int len = array.Length;
			AddInt(s, len);
			int lower = array.GetLowerBound(0);
			AddInt(s, lower);
			for (int i = lower; i < lower + len; ++i)
				AddFloat(s, array[i]);
		}

		private static void AddDouble(Stream s, double value) {
			byte[] byteValue = BitConverter.GetBytes(value);
			s.Write(byteValue, 0, byteValue.Length);
		}

		private static void AddDoubleArray(Stream s, double[] array) {
			int len = array.Length;
			AddInt(s, len);
			int lower = array.GetLowerBound(0);
			AddInt(s, lower);
			for (int i = lower; i < lower + len; ++i)
				AddDouble(s, array[i]);
		}

		/// <summary>
		/// Always 16 bytes with no length prefix, which GetDecimal relies on.
		/// </summary>
		private static void AddDecimal(Stream s, decimal value) {
			byte[] byteValue = _SerialiseDecimal(value);
			s.Write(byteValue, 0, byteValue.Length);
		}

		private static void AddDecimalArray(Stream s, decimal[] array) {
			int len = array.Length;
			AddInt(s, len);
			int lower = array.GetLowerBound(0);
			AddInt(s, lower);
			for (int i = lower; i < lower + len; ++i)
				AddDecimal(s, array[i]);
		}

		/// <summary>
		/// A char is written as a one-character string in the chosen encoding, with a two-byte
		/// length ahead of it because the encoded size varies. With ASCII, 'A' becomes 01 00 41 on
		/// a little-endian machine. With UTF-8, 'é' takes two data bytes, so the prefix holds 2.
		/// </summary>
		private static void AddChar(Stream s, Encoding enc, char value) {
			byte[] byteValue = enc.GetBytes(value.ToString());
			byte[] byteValueLength = BitConverter.GetBytes((short)byteValue.Length);
			s.Write(byteValueLength, 0, byteValueLength.Length);
			s.Write(byteValue, 0, byteValue.Length);
		}

		private static void AddCharArray(Stream s, Encoding enc, char[] array) {
			int len = array.Length;
			AddInt(s, len);
			int lower = array.GetLowerBound(0);
			AddInt(s, lower);
			for (int i = lower; i < lower + len; ++i)
				AddChar(s, enc, array[i]);
		}

		/// <summary>
		/// A string gets a four-byte byte count, not a character count, followed by the encoded
		/// bytes. "hi" becomes 02 00 00 00 68 69 on a little-endian machine, and an empty string
		/// writes just four zero bytes. Dictionary keys are written with this same helper.
		/// </summary>
		private static void AddString(Stream s, Encoding enc, string value) {
			byte[] byteValue = enc.GetBytes(value);
			byte[] byteValueLength = BitConverter.GetBytes(byteValue.Length);
			s.Write(byteValueLength, 0, byteValueLength.Length);
			s.Write(byteValue, 0, byteValue.Length);
		}

		private static void AddStringArray(Stream s, Encoding enc, string[] array) {
			int len = array.Length;
			AddInt(s, len);
			int lower = array.GetLowerBound(0);
			AddInt(s, lower);
			for (int i = lower; i < lower + len; ++i)
				AddString(s, enc, array[i]);
		}

		/// <summary>
		/// Picks the type code by exact type comparison, writes it as one byte, then hands the
		/// value to the matching Add helper. ReadObject reads back this pair of code and payload.
		/// Branch order does not matter because each type matches at most one branch.
		/// </summary>
		protected static void WriteObject(Stream s, Encoding enc, object o) {
			Type type = o.GetType();

			if (type == typeof(bool)) {
				s.WriteByte(BOOL);
				AddBool(s, (bool)o);

			} else if (type == typeof(bool[])) {
				s.WriteByte(ARRAY);
				AddBoolArray(s, (bool[])o);

			} else if (type == typeof(sbyte)) {
				s.WriteByte(INT8);
				AddSByte(s, (sbyte)o);

			} else if (type == typeof(sbyte[])) {
				// ARRAY | INT8 is 0x21; every array code is its scalar code plus 0x20.
				s.WriteByte(ARRAY | INT8);
				AddSByteArray(s, (sbyte[])o);

			} else if (type == typeof(byte)) {
				s.WriteByte(UINT8);
				AddByte(s, (byte)o);

			} else if (type == typeof(byte[])) {
				s.WriteByte(ARRAY | UINT8);
				AddByteArray(s, (byte[])o);

			} else if (type == typeof(short)) {
				s.WriteByte(INT16);
				AddShort(s, (short)o);

			} else if (type == typeof(short[])) {
				s.WriteByte(ARRAY | INT16);
				AddShortArray(s, (short[])o);

			} else if (type == typeof(ushort)) {
				s.WriteByte(UINT16);
				AddUShort(s, (ushort)o);

			} else if (type == typeof(ushort[])) {
				s.WriteByte(ARRAY | UINT16);
				AddUShortArray(s, (ushort[])o);

			} else if (type == typeof(int)) {
				s.WriteByte(INT32);
				AddInt(s, (int)o);

			} else if (type == typeof(int[])) {
				s.WriteByte(ARRAY | INT32);
				AddIntArray(s, (int[])o);

			} else if (type == typeof(uint)) {
				s.WriteByte(UINT32);
				AddUInt(s, (uint)o);

			} else if (type == typeof(uint[])) {
				s.WriteByte(ARRAY | UINT32);
				AddUIntArray(s, (uint[])o);

			} else if (type == typeof(long)) {
				s.WriteByte(INT64);
				AddLong(s, (long)o);

			} else if (type == typeof(long[])) {
				s.WriteByte(ARRAY | INT64);
				AddLongArray(s, (long[])o);

			} else if (type == typeof(ulong)) {
				s.WriteByte(UINT64);
				AddULong(s, (ulong)o);

			} else if (type == typeof(ulong[])) {
				s.WriteByte(ARRAY | UINT64);
				AddULongArray(s, (ulong[])o);

			} else if (type == typeof(float)) {
				s.WriteByte(FLOAT);
				AddFloat(s, (float)o);

			} else if (type == typeof(float[])) {
				s.WriteByte(ARRAY | FLOAT);
				AddFloatArray(s, (float[])o);

			} else if (type == typeof(double)) {
				s.WriteByte(DOUBLE);
				AddDouble(s, (double)o);

			} else if (type == typeof(double[])) {
				s.WriteByte(ARRAY | DOUBLE);
				AddDoubleArray(s, (double[])o);

			} else if (type == typeof(decimal)) {
				s.WriteByte(DECIMAL);
				AddDecimal(s, (decimal)o);

			} else if (type == typeof(decimal[])) {
				s.WriteByte(ARRAY | DECIMAL);
				AddDecimalArray(s, (decimal[])o);

			} else if (type == typeof(char)) {
				s.WriteByte(CHAR);
				AddChar(s, enc, (char)o);

			} else if (type == typeof(char[])) {
				s.WriteByte(ARRAY | CHAR);
				AddCharArray(s, enc, (char[])o);

			} else if (type == typeof(string)) {
				s.WriteByte(STRING);
				AddString(s, enc, (string)o);

			} else if (type == typeof(string[])) {
				s.WriteByte(ARRAY | STRING);
				AddStringArray(s, enc, (string[])o);

			} else {
				// Any other type ends up here, including arrays of other element types and
				// multi-dimensional arrays, and nothing is written for the value. Serialize has
				// already written the key, but the exception leaves Serialize, so its buffer is
				// never returned.
				throw new InvalidOperationException("Type cannot be written to stream!");
			}
		}

		/// <summary>
		/// Guards array allocations sized by counts read from the stream. A count must be
		/// non-negative and small enough that that many elements of at least elementSize bytes fit
		/// in the bytes left. With 10 bytes remaining and elementSize 4, the limit is 10 / 4 = 2,
		/// so a count of 3 throws InvalidDataException. Without this check, a corrupt count could
		/// demand a huge array before any element is read.
		/// </summary>
		private static int CheckLength(Stream s, int length, int elementSize) {
			if (length < 0 || length > (s.Length - s.Position) / elementSize)
				throw new InvalidDataException("Length exceeds the remaining data.");
			return length;
		}

		private static bool GetBool(Stream s) {
			byte[] temp = new byte[1];
			s.Read(temp, 0, 1);
			// ToBoolean treats any non-zero byte as true.
			return BitConverter.ToBoolean(temp, 0);
		}

		private static bool[] GetBoolArray(Stream s) {
			// The first header int is the element count and the second is the lower bound
			// AddBoolArray wrote. The lower bound is read only to move past it, and the result is
			// indexed from 0.
			int tempLen1 = GetInt(s);
			int tempLen2 = GetInt(s);

			// Each bool occupies one byte, hence elementSize 1.
			bool[] tempArray = new bool[CheckLength(s, tempLen1, 1)];

			for (int i = 0; i < tempLen1; ++i)
				tempArray[i] = GetBool(s);

			return tempArray;
		}

		/// <summary>
		/// ReadByte returns an int, and at end of stream it returns -1. This cast turns that into
		/// -1, and GetByte's cast turns it into 255.
		/// </summary>
		private static sbyte GetSByte(Stream s) { return (sbyte)s.ReadByte(); }

		private static sbyte[] GetSByteArray(Stream s) {
			int tempLen1 = GetInt(s);
			int tempLen2 = GetInt(s);

			sbyte[] tempArray = new sbyte[CheckLength(s, tempLen1, 1)];

			for (int i = 0; i < tempLen1; ++i)
				tempArray[i] = GetSByte(s);

			return tempArray;
		}

		private static byte GetByte(Stream s) { return (byte)s.ReadByte(); }

		private static byte[] GetByteArray(Stream s) {
			int tempLen1 = GetInt(s);
			int tempLen2 = GetInt(s);

			byte[] tempArray = new byte[CheckLength(s, tempLen1, 1)];

			for (int i = 0; i < tempLen1; ++i)
				tempArray[i] = GetByte(s);

			return tempArray;
		}

		/// <summary>
		/// Reads two bytes in the machine's byte order, mirroring AddShort.
		/// </summary>
		private static short GetShort(Stream s) {
			byte[] temp = new byte[2];
			s.Read(temp, 0, 2);
			return BitConverter.ToInt16(temp, 0);
		}

		private static short[] GetShortArray(Stream s) {
			int tempLen1 = GetInt(s);
			int tempLen2 = GetInt(s);

			short[] tempArray = new short[CheckLength(s, tempLen1, 2)];

			for (int i = 0; i < tempLen1; ++i)
				tempArray[i] = GetShort(s);

			return tempArray;
		}

		private static ushort GetUShort(Stream s) {
			byte[] temp = new byte[2];
			s.Read(temp, 0, 2);
			return BitConverter.ToUInt16(temp, 0);
		}

		private static ushort[] GetUShortArray(Stream s) {
			int tempLen1 = GetInt(s);
			int tempLen2 = GetInt(s);

			ushort[] tempArray = new ushort[CheckLength(s, tempLen1, 2)];

			for (int i = 0; i < tempLen1; ++i)
				tempArray[i] = GetUShort(s);

			return tempArray;
		}

		/// <summary>
		/// Reads both int values and every length header, advancing the stream by four bytes each
		/// time.
		/// </summary>
		private static int GetInt(Stream s) {
			byte[] temp = new byte[4];
			s.Read(temp, 0, 4);
			return BitConverter.ToInt32(temp, 0);
		}

		private static int[] GetIntArray(Stream s) {
			int tempLen1 = GetInt(s);
			int tempLen2 = GetInt(s);

			int[] tempArray = new int[CheckLength(s, tempLen1, 4)];

			for (int i = 0; i < tempLen1; ++i)
				tempArray[i] = GetInt(s);

			return tempArray;
		}

		private static uint GetUInt(Stream s) {
			byte[] temp = new byte[4];
			s.Read(temp, 0, 4);
			return BitConverter.ToUInt32(temp, 0);
		}

		private static uint[] GetUIntArray(Stream s) {
			int tempLen1 = GetInt(s);
			int tempLen2 = GetInt(s);

			uint[] tempArray = new uint[CheckLength(s, tempLen1, 4)];

			for (int i = 0; i < tempLen1; ++i)
				tempArray[i] = GetUInt(s);

			return tempArray;
		}

		private static long GetLong(Stream s) {
			byte[] temp = new byte[8];
			s.Read(temp, 0, 8);
			return BitConverter.ToInt64(temp, 0);
		}

		private static long[] GetLongArray(Stream s) {
			int tempLen1 = GetInt(s);
			int tempLen2 = GetInt(s);

			long[] tempArray = new long[CheckLength(s, tempLen1, 8)];

			for (int i = 0; i < tempLen1; ++i)
				tempArray[i] = GetLong(s);

			return tempArray;
		}

		private static ulong GetULong(Stream s) {
			byte[] temp = new byte[8];
			s.Read(temp, 0, 8);
			return BitConverter.ToUInt64(temp, 0);
		}

		private static ulong[] GetULongArray(Stream s) {
			int tempLen1 = GetInt(s);
			int tempLen2 = GetInt(s);

			ulong[] tempArray = new ulong[CheckLength(s, tempLen1, 8)];

			for (int i = 0; i < tempLen1; ++i)
				tempArray[i] = GetULong(s);

			return tempArray;
		}

		private static float GetFloat(Stream s) {
			byte[] temp = new byte[4];
			s.Read(temp, 0, 4);
			return BitConverter.ToSingle(temp, 0);
		}

		private static float[] GetFloatArray(Stream s) {
			int tempLen1 = GetInt(s);
			int tempLen2 = GetInt(s);

			float[] tempArray = new float[CheckLength(s, tempLen1, 4)];

			for (int i = 0; i < tempLen1; ++i)
				tempArray[i] = GetFloat(s);

			return tempArray;
		}

		/// <summary>
		/// Eight bytes in machine byte order, as AddDouble wrote them.
		/// </summary>
		private static double GetDouble(Stream s) {
			byte[] temp = new byte[8];
			s.Read(temp, 0, 8);
			return BitConverter.ToDouble(temp, 0);
		}

		private static double[] GetDoubleArray(Stream s) {
			int tempLen1 = GetInt(s);
			int tempLen2 = GetInt(s);

			double[] tempArray = new double[CheckLength(s, tempLen1, 8)];

			for (int i = 0; i < tempLen1; ++i)
				tempArray[i] = GetDouble(s);

			return tempArray;
		}

		/// <summary>
		/// Decimals carry no length prefix, so exactly 16 bytes are taken.
		/// </summary>
		private static decimal GetDecimal(Stream s) {
			byte[] temp = new byte[16];
			s.Read(temp, 0, 16);
			return _DeserialiseDecimal(temp);
		}

		private static decimal[] GetDecimalArray(Stream s) {
			int tempLen1 = GetInt(s);
			int tempLen2 = GetInt(s);

			decimal[] tempArray = new decimal[CheckLength(s, tempLen1, 16)];

			for (int i = 0; i < tempLen1; ++i)
				tempArray[i] = GetDecimal(s);

			return tempArray;
		}

		/// <summary>
		/// Reverses AddChar: it reads a two-byte length and that many encoded bytes, then returns
		/// the first character of the decoded text. A length of 0 decodes to an empty string, and
		/// ToCharArray(0, 1) then throws ArgumentOutOfRangeException.
		/// </summary>
		private static char GetChar(Stream s, Encoding enc) {
			short length = GetShort(s);
			// The prefix is a signed short, so it can be negative; CheckLength rejects that before
			// the allocation.
			byte[] tempString = new byte[CheckLength(s, length, 1)];
			s.Read(tempString, 0, length);
			return enc.GetString(tempString).ToCharArray(0, 1)[0];
		}

		private static char[] GetCharArray(Stream s, Encoding enc) {
			int tempLen1 = GetInt(s);
			int tempLen2 = GetInt(s);

			// Every encoded char carries at least its two-byte length prefix. That makes 2 the
			// smallest size an element can take, so it is the bound CheckLength applies.
			char[] tempArray = new char[CheckLength(s, tempLen1, 2)];

			for (int i = 0; i < tempLen1; ++i)
				tempArray[i] = GetChar(s, enc);

			return tempArray;
		}

		/// <summary>
		/// Reverses AddString: a four-byte byte count, then that many bytes decoded with the
		/// encoding the caller passed in.
		/// </summary>
		private static string GetString(Stream s, Encoding enc) {
			int length = GetInt(s);
			// A negative or too-large count throws InvalidDataException before the byte buffer is
			// allocated.
			byte[] tempString = new byte[CheckLength(s, length, 1)];
			s.Read(tempString, 0, length);
			return enc.GetString(tempString);
		}

		private static string[] GetStringArray(Stream s, Encoding enc) {
			int tempLen1 = GetInt(s);
			int tempLen2 = GetInt(s);

			// Each string needs at least its four-byte length prefix, so the count is checked with
			// elementSize 4.
			string[] tempArray = new string[CheckLength(s, tempLen1, 4)];

			for (int i = 0; i < tempLen1; ++i)
				tempArray[i] = GetString(s, enc);

			return tempArray;
		}

		/// <summary>
		/// Reads one type code and calls the reader for that type, then returns the result boxed as
		/// object so the dictionary can hold any of them. A code that matches no case leaves the
		/// result null and reads no more bytes for that entry. That includes the -1 ReadByte
		/// returns at end of stream.
		/// </summary>
		protected static object ReadObject(Stream s, Encoding enc) {
			object tempObject = null;

			// get the id into an int
			switch (s.ReadByte()) {
			// Each scalar reader consumes exactly what its Add helper wrote. That is 1 byte for
			// bool, sbyte and byte, 2 for short and ushort, 4 for int, uint and float, 8 for long,
			// ulong and double, and 16 for decimal.
			case BOOL: tempObject = GetBool(s); break;
			// ARRAY alone equals ARRAY | BOOL, the bool-array code.
			case ARRAY: tempObject = GetBoolArray(s); break;

			case INT8: tempObject = GetSByte(s); break;
			case ARRAY | INT8: tempObject = GetSByteArray(s); break;

			case UINT8: tempObject = GetByte(s); break;
			case ARRAY | UINT8: tempObject = GetByteArray(s); break;

			case INT16: tempObject = GetShort(s); break;
			case ARRAY | INT16: tempObject = GetShortArray(s); break;

			case UINT16: tempObject = GetUShort(s); break;
			case ARRAY | UINT16: tempObject = GetUShortArray(s); break;

			case INT32: tempObject = GetInt(s); break;
			case ARRAY | INT32: tempObject = GetIntArray(s); break;

			case UINT32: tempObject = GetUInt(s); break;
			case ARRAY | UINT32: tempObject = GetUIntArray(s); break;

			case INT64: tempObject = GetLong(s); break;
			case ARRAY | INT64: tempObject = GetLongArray(s); break;

			case UINT64: tempObject = GetULong(s); break;
			case ARRAY | UINT64: tempObject = GetULongArray(s); break;

			case FLOAT: tempObject = GetFloat(s); break;
			case ARRAY | FLOAT: tempObject = GetFloatArray(s); break;

			case DOUBLE: tempObject = GetDouble(s); break;
			case ARRAY | DOUBLE: tempObject = GetDoubleArray(s); break;

			case DECIMAL: tempObject = GetDecimal(s); break;
			case ARRAY | DECIMAL: tempObject = GetDecimalArray(s); break;

			case CHAR: tempObject = GetChar(s, enc); break;
			case ARRAY | CHAR: tempObject = GetCharArray(s, enc); break;

			case STRING: tempObject = GetString(s, enc); break;
			case ARRAY | STRING: tempObject = GetStringArray(s, enc); break;
			}

			return tempObject;
		}

		/// <summary>
		/// Shared store for all Set and Get methods and for both serialization directions.
		/// Deserialize clears and refills this same instance instead of replacing it.
		/// </summary>
		protected Dictionary<string, object> mDictionary = new Dictionary<string, object>();

		/// <summary>
		/// Takes the dictionary and serialises it to a stream of bytes
		/// </summary>
		/// <param name="bUTF8">false for compatibility with all other ASCII supported systems.</param>
		/// <returns>The byte array representing the serialised Dictionary</returns>
		public byte[] Serialize(bool bUTF8) {
			// create encoder
			Encoding enc = new ASCIIEncoding();

			// Without the flag, ASCIIEncoding is used, and it replaces characters above 0x7F with
			// '?', so non-ASCII keys and text do not round-trip. The reader must be given the same
			// flag as the writer.
			if (bUTF8)
				enc = new UTF8Encoding();

			// create stream to serialise dictionary to
			MemoryStream s = new MemoryStream();

			// add dictionary count
            AddInt(s, this.mDictionary.Count);

			// add dictionary
            foreach (KeyValuePair<string, object> i in this.mDictionary) {
				// The output starts with a four-byte entry count. Each entry follows as its key in
				// length-prefixed form, then its value as a type code plus payload. A single entry
				// "a" holding int 7 gives 4 + (4 + 1) + 1 + 4 = 14 bytes. Entries appear in the
				// dictionary's enumeration order.
				AddString(s, enc, i.Key);
				WriteObject(s, enc, i.Value);
			}

			// ToArray copies only the bytes written, not the stream's unused capacity.
			return s.ToArray();

		}

		/// <summary>
		/// Takes an array of bytes and attempts to resolve it to a dictionary entry
		/// </summary>
		/// <param name="array">The byte array to deserialise</param>
		/// <param name="bUTF8">false for compatibility with all other ASCII supported systems.</param>
		public void Deserialize(byte[] array, bool bUTF8) {
			// Deserializes the whole array as one segment starting at index 0.
			DeserializeSegment(array, 0, array.Length, bUTF8);
		}

		/// <summary>
		/// Takes an array of bytes and attempts to resolve it to a dictionary entry
		/// </summary>
		/// <param name="array">The mbyte array to deserialise</param>
		/// <param name="offset">The start point within the byte array to deserialise from</param>
		/// <param name="length">The number of bytes to deserialise (must all fit within the byte array)</param>
		/// <param name="bUTF8">false for compatibility with all other ASCII supported systems.</param>
		public void DeserializeSegment(byte[] array, int offset, int length, bool bUTF8) {
			// create encoder
			Encoding enc = new ASCIIEncoding();

			// The MemoryStream built below sees only the given segment: Position 0 is at offset,
			// and Length equals length. CheckLength therefore measures remaining bytes inside the
			// segment.
			if (bUTF8)
				enc = new UTF8Encoding();

			// create stream to deserialise dictionary from
            MemoryStream s = new MemoryStream(array, offset, length);

			// get dictionary count
			int dCount = GetInt(s);

            // clear dict
            Dictionary<string, object> dict = this.mDictionary;
            // Existing entries are cleared before anything is read, so if reading throws midway,
            // the store keeps only the entries read so far. In the loop, C# evaluates the key
            // argument before the value, matching the key-then-value order Serialize writes. A key
            // repeated in the data makes Dictionary.Add throw ArgumentException. A count of zero
            // or less reads no entries.
            dict.Clear();			

			// add dictionary
			for (int i = 0; i < dCount; ++i)
				dict.Add(GetString(s, enc), ReadObject(s, enc));
		}	

	}
}
