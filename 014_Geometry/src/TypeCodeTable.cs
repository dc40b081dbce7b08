/*
 * Assigns a one-byte code to each supported element type, its array type and its ICollection<T>
 * type. Element types take 0 to 14; an array adds ArrayFlag and a collection adds CollectionFlag.
 * So int is 5, int[] is 37 and ICollection<int> is 69. The static constructor fills the lookup
 * before TypeCodes is first read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Linq.Expressions;
using System.Numerics;

namespace Geometry {
	// @cond
	static class TypeCodeTable {

		static TypeCodeTable() {
			Populate();
		}

		/// <summary>
		/// Element codes stay below 32, so the flag bits never overlap them, and subtracting the
		/// flag gives back the element code.
		/// </summary>
		internal const byte Bool = 0;
		internal const byte SByte = 1;
		internal const byte Byte = 2;
		internal const byte Short = 3;
		internal const byte UShort = 4;
		internal const byte Int = 5;
		internal const byte UInt = 6;
		internal const byte Long = 7;
		internal const byte ULong = 8;
		internal const byte Float = 9;
		internal const byte Double = 10;
		internal const byte Decimal = 11;
		internal const byte Char = 12;
		internal const byte String = 13;
		internal const byte Complex = 14;
		internal const byte ArrayFlag = 32;
		/// <summary>
		/// No entry in the table carries both ArrayFlag and CollectionFlag.
		/// </summary>
		internal const byte CollectionFlag = 64;

		/// <summary>
		/// Filled once by Populate and returned directly through TypeCodes, so all callers share
		/// this one instance.
		/// </summary>
		static Dictionary<Type, byte> typeCodes;

		internal static Dictionary<Type, byte> TypeCodes {
			get {
				return typeCodes;
			}
		}

		/// <summary>
		/// The codes are written as literals rather than taken from the constants above, so a
		/// change to a constant must be repeated here. Keys are exact types: a List&lt;int&gt; does
		/// not match the ICollection&lt;int&gt; entry.
		/// </summary>
		static void Populate() {
			typeCodes = new Dictionary<Type, byte>();
			typeCodes[typeof(bool)] = 0;
			typeCodes[typeof(sbyte)] = 1;
			typeCodes[typeof(byte)] = 2;
			typeCodes[typeof(short)] = 3;
			typeCodes[typeof(ushort)] = 4;
			typeCodes[typeof(int)] = 5;
			typeCodes[typeof(uint)] = 6;
			typeCodes[typeof(long)] = 7;
			typeCodes[typeof(ulong)] = 8;
			typeCodes[typeof(float)] = 9;
			typeCodes[typeof(double)] = 10;
			typeCodes[typeof(decimal)] = 11;
			typeCodes[typeof(char)] = 12;
			typeCodes[typeof(string)] = 13;
			typeCodes[typeof(System.Numerics.Complex)] = 14;
			// Array entries are the element code plus 32; for example, double 10 becomes 42.
			typeCodes[typeof(bool[])] = 32;
			typeCodes[typeof(sbyte[])] = 33;
			typeCodes[typeof(byte[])] = 34;
			typeCodes[typeof(short[])] = 35;
			typeCodes[typeof(ushort[])] = 36;
			typeCodes[typeof(int[])] = 37;
			typeCodes[typeof(uint[])] = 38;
			typeCodes[typeof(long[])] = 39;
			typeCodes[typeof(ulong[])] = 40;
			typeCodes[typeof(float[])] = 41;
			typeCodes[typeof(double[])] = 42;
			typeCodes[typeof(decimal[])] = 43;
			typeCodes[typeof(char[])] = 44;
			typeCodes[typeof(string[])] = 45;
			typeCodes[typeof(System.Numerics.Complex[])] = 46;
			// Collection entries are the element code plus 64; for example, string 13 becomes 77.
			typeCodes[typeof(System.Collections.Generic.ICollection<bool>)] = 64;
			typeCodes[typeof(System.Collections.Generic.ICollection<sbyte>)] = 65;
			typeCodes[typeof(System.Collections.Generic.ICollection<byte>)] = 66;
			typeCodes[typeof(System.Collections.Generic.ICollection<short>)] = 67;
			typeCodes[typeof(System.Collections.Generic.ICollection<ushort>)] = 68;
			typeCodes[typeof(System.Collections.Generic.ICollection<int>)] = 69;
			typeCodes[typeof(System.Collections.Generic.ICollection<uint>)] = 70;
			typeCodes[typeof(System.Collections.Generic.ICollection<long>)] = 71;
			typeCodes[typeof(System.Collections.Generic.ICollection<ulong>)] = 72;
			typeCodes[typeof(System.Collections.Generic.ICollection<float>)] = 73;
			typeCodes[typeof(System.Collections.Generic.ICollection<double>)] = 74;
			typeCodes[typeof(System.Collections.Generic.ICollection<decimal>)] = 75;
			typeCodes[typeof(System.Collections.Generic.ICollection<char>)] = 76;
			typeCodes[typeof(System.Collections.Generic.ICollection<string>)] = 77;
			typeCodes[typeof(System.Collections.Generic.ICollection<System.Numerics.Complex>)] = 78;
		}
	}
	// @endcond
}
