/*
 * Fills an object with one scalar and one array each of bool, the signed and unsigned 8- to 64-bit
 * integers, float, double, decimal, char and string. It writes all of them into a
 * Buffers.ValueStore under keys of the form name + "." + field name, turns the store into bytes
 * and back, then reads the fields into fresh objects. RunTest drives that sequence. Save and Load
 * build their keys the same way, so renaming a field suffix in one means renaming it in the other.
 * IsEqual compares two objects field by field, and compares arrays by length and then element by
 * element.
 */
#region Using

using System;
using System.IO;

#endregion

namespace BRASATRA.Base.MemoryStream.Test
  {
  /// <summary>
  /// Marked [Serializable] for .NET serialization, and also implements the s4ilo interfaces, which
  /// give it a keyed Save/Load path that does not depend on the attribute.
  /// </summary>
  [Serializable]
  internal class LoadSaveDictionaryTestItem : s4ilo.IPersistable, s4ilo.ISerializableItem
    {
    /// <summary>
    /// Runs the round trip by calling SetTestValues, Save, Serialize, Deserialize and Load in that
    /// order; it checks no result and compares nothing itself.
    /// </summary>
    internal static void RunTest()
      {
      // Define the item and set some values
      LoadSaveDictionaryTestItem x = new LoadSaveDictionaryTestItem();
      // Known, non-default values go in before saving, so a later load that picked up these values
      // can be told apart from one that used Load's fallbacks.
      x.SetTestValues();
      // The same store instance is written, serialized, deserialized and then read, so every later
      // Load sees the store's state after Deserialize.
      Buffers.ValueStore y = new Buffers.ValueStore();
      string sOut = String.Empty;
      // Writes 28 keys, from "TestItem.BMyBool" to "TestItem.SaMyStringArray"; the out text is
      // discarded here and elsewhere in this method.
      x.Save("TestItem", y, out sOut);
      // Save the definition to a byte array
      byte[] aBytes = y.Serialize(true);
      // Reload the byte aray back into the dictionary
      y.Deserialize(aBytes, true);
      // Create a loader for the item
      LoadSaveDictionaryTestItem xLoader = new LoadSaveDictionaryTestItem();
      // Reads back under the same "TestItem" prefix, so each key matches one written by the Save
      // above.
      xLoader.Load("TestItem", y, out sOut);
      // Create an item for one which doesnt exist yet...
      LoadSaveDictionaryTestItem xLoader2 = new LoadSaveDictionaryTestItem();
      // "TestItem2" was never saved, so none of its 28 keys were written by Save; what this object
      // ends up holding depends on how the reader treats an unknown key and on the fallback
      // arguments in Load.
      xLoader2.Load("TestItem2", y, out sOut);
      LoadSaveDictionaryTestItem xLoader3 = new LoadSaveDictionaryTestItem();
      // Saves an object that never had SetTestValues called, so the store receives the field
      // initialiser values under the "Empty" prefix: false, zeroes, empty arrays, the character
      // '0' and String.Empty.
      xLoader3.Save("Empty", y, out sOut);
      }

    #region Common Implementation Members

    /// <summary>
    /// Gives each field a value that differs from both its initialiser and the fallback that Load
    /// passes for it.
    /// </summary>
    internal void SetTestValues()
      {
      BMyBool = true;
      BaMyBoolArray = new bool[]
        {
        true, true, true
        };

      // The loop keeps only the last value it assigns: i runs from 0 to 254 because the test is i
      // < 255, so LMyUByte ends up as 254, not byte.MaxValue.
      for (int i = 0; i < byte.MaxValue; i++)
        LMyUByte = (byte) i;

      LaMyUByteArray = new byte[]
        {
        251, 252, 253
        };

      LMySByte = -1;
      LaMySByteArray = new sbyte[]
        {
        -1, -2, -3
        };

      LMySInt16 = -2;
      LaMySInt16Array = new short[]
        {
        -32000, -32001, -32002
        };

      LMyUInt16 = 3;
      LaMyUInt16Array = new ushort[]
        {
        64000, 64001, 64002
        };

      LMySInt32 = -4;
      LaMySInt32Array = new int[]
        {
        -32000, -32001, -32002
        };

      LMyUInt32 = 5;
      LaMyUInt32Array = new uint[]
        {
        64000, 64001, 64002
        };

      LMySInt64 = -6;
      LaMySInt64Array = new long[]
        {
        -32000, -32001, -32002
        };

      LMyUInt64 = 7;
      LaMyUInt64Array = new ulong[]
        {
        64000, 64001, 64002
        };

      FMyFlt32 = 1.1F;
      FaMyFlt32Array = new float[]
        {
        1.0F, 2.0F, 3.0F
        };

      DMyFlt64 = 2.2;
      DaMyFlt64Array = new double[]
        {
        1.0, 2.0, 3.0
        };

      // Decimal holds 28 to 29 significant digits, so an array element with 19 significant digits
      // fits exactly, and a faithful round trip must keep every digit for IsEqual to pass.
      DMyFix128 = 3.3M;
      DaMyFix128Array = new decimal[]
        {
        3.333333333333333337M, 4.4M, 5.5M
        };

      SMyChar = 'z';
      SaMyCharArray = new char[]
        {
        'a', 'z', 'A', 'Z'
        };

      SMyString = "zz";
      SaMyStringArray = new string[]
        {
        "a1", "b2", "c3", "d4"
        };
      }

    /// <summary>
    /// Writes one key per field through the IDataWriter and ignores any previous content under the
    /// same keys; it always sets sOut to empty and returns true.
    /// </summary>
    public bool Save(string sName, s4ilo.IDataWriter w, out string sOut)
      {
      // Key suffixes are the field names, and Load must use the identical strings to find these
      // entries again.
      w.SetBool(sName + ".BMyBool", BMyBool);
      w.SetBoolArray(sName + ".BaMyBoolArray", BaMyBoolArray);
      w.SetByte(sName + ".LMyUByte", LMyUByte);
      w.SetByteArray(sName + ".LaMyUByteArray", LaMyUByteArray);
      w.SetSByte(sName + ".LMySByte", LMySByte);
      w.SetSByteArray(sName + ".LaMySByteArray", LaMySByteArray);
      w.SetUShort(sName + ".LMyUInt16", LMyUInt16);
      w.SetUShortArray(sName + ".LaMyUInt16Array", LaMyUInt16Array);
      w.SetShort(sName + ".LMySInt16", LMySInt16);
      w.SetShortArray(sName + ".LaMySInt16Array", LaMySInt16Array);
      w.SetUInt(sName + ".LMyUInt32", LMyUInt32);
      w.SetUIntArray(sName + ".LaMyUInt32Array", LaMyUInt32Array);
      w.SetInt(sName + ".LMySInt32", LMySInt32);
      w.SetIntArray(sName + ".LaMySInt32Array", LaMySInt32Array);
      w.SetULong(sName + ".LMyUInt64", LMyUInt64);
      w.SetULongArray(sName + ".LaMyUInt64Array", LaMyUInt64Array);
      w.SetLong(sName + ".LMySInt64", LMySInt64);
      w.SetLongArray(sName + ".LaMySInt64Array", LaMySInt64Array);
      w.SetFloat(sName + ".FMyFlt32", FMyFlt32);
      w.SetFloatArray(sName + ".FaMyFlt32Array", FaMyFlt32Array);
      w.SetDouble(sName + ".DMyFlt64", DMyFlt64);
      w.SetDoubleArray(sName + ".DaMyFlt64Array", DaMyFlt64Array);
      w.SetDecimal(sName + ".DMyFix128", DMyFix128);
      w.SetDecimalArray(sName + ".DaMyFix128Array", DaMyFix128Array);
      w.SetChar(sName + ".SMyChar", SMyChar);
      w.SetCharArray(sName + ".SaMyCharArray", SaMyCharArray);
      w.SetString(sName + ".SMyString", SMyString);
      w.SetStringArray(sName + ".SaMyStringArray", SaMyStringArray);
      // The out parameter must be assigned before the method returns; no message is ever produced.
      sOut = String.Empty;
      return (true);
      }

    /// <summary>
    /// Each getter receives the full key and a second value of the field's type. That second value
    /// is a constant chosen to differ from SetTestValues, so a field that was not read from the
    /// store stands out when compared with a saved object.
    /// </summary>
    public bool Load(string sName, s4ilo.IDataReader r, out string sOut)
      {
      // Fields are overwritten in place, so an object reused for a second Load keeps nothing from
      // the first except through these assignments.
      BMyBool = r.GetBool(sName + ".BMyBool", true);
      BaMyBoolArray = r.GetBoolArray(sName + ".BaMyBoolArray", new bool[]
        {
          true,
          true
        });

      LMyUByte = r.GetByte(sName + ".LMyUByte", byte.MaxValue);
      LaMyUByteArray = r.GetByteArray(sName + ".LaMyUByteArray", new byte[]
        {
          byte.MaxValue,
          byte.MaxValue
        });

      // sbyte.MinValue + 1 is the int constant -127, which fits in sbyte and so converts
      // implicitly to the parameter type.
      LMySByte = r.GetSByte(sName + ".LMySByte", sbyte.MinValue + 1);
      LaMySByteArray = r.GetSByteArray(sName + ".LaMySByteArray", new sbyte[]
        {
          sbyte.MinValue + 1,
          sbyte.MinValue + 1
        });

      // The unsigned 16-, 32- and 64-bit fields all use 255 as their fallback, and the signed ones
      // use -127, so the fallbacks do not vary by width.
      LMyUInt16 = r.GetUShort(sName + ".LMyUInt16", 255);
      LaMyUInt16Array = r.GetUShortArray(sName + ".LaMyUInt16Array", new ushort[]
        {
          255,
          255
        });

      LMySInt16 = r.GetShort(sName + ".LMySInt16", -127);
      LaMySInt16Array = r.GetShortArray(sName + ".LaMySInt16Array", new Int16[]
        {
          -127,
          -127
        });

      LMyUInt32 = r.GetUInt(sName + ".LMyUInt32", 255);
      LaMyUInt32Array = r.GetUIntArray(sName + ".LaMyUInt32Array", new uint[]
        {
          255,
          255
        });

      LMySInt32 = r.GetInt(sName + ".LMySInt32", -127);
      LaMySInt32Array = r.GetIntArray(sName + ".LaMySInt32Array", new Int32[]
          {
          -127,
          -127
          });

      LMyUInt64 = r.GetULong(sName + ".LMyUInt64", 255);
      LaMyUInt64Array = r.GetULongArray(sName + ".LaMyUInt64Array", new UInt64[]
        {
        255,
        255
        });

      LMySInt64 = r.GetLong(sName + ".LMySInt64", -127);
      LaMySInt64Array = r.GetLongArray(sName + ".LaMySInt64Array", new Int64[]
        {
          -127,
          -127
        });

      // The float and double fallbacks are literals compared later with exact equality, so they
      // only match values that come back bit-identical.
      FMyFlt32 = r.GetFloat(sName + ".FMyFlt32", 1.1F);
      FaMyFlt32Array = r.GetFloatArray(sName + ".FaMyFlt32Array", new float[]
        {
          1.1F,2.2F
        });

      DMyFlt64 = r.GetDouble(sName + ".DMyFlt64", 1.23);
      DaMyFlt64Array = r.GetDoubleArray(sName + ".DaMyFlt64Array", new double[]
        {
          1.234567,2.345678
        });

      DMyFix128 = r.GetDecimal(sName + ".DMyFix128", 1.23456789012345M);
      DaMyFix128Array = r.GetDecimalArray(sName + ".DaMyFix128Array", new decimal[]
        {
          1.23456789012345M,11.23456789012345M
        });

      SMyChar = r.GetChar(sName + ".SMyChar", 'w');
      SaMyCharArray = r.GetCharArray(sName + ".SaMyCharArray", new char[]
        {
          'x','y'
        });

      SMyString = r.GetString(sName + ".SMyString", "uvw");
      SaMyStringArray = r.GetStringArray(sName + ".SaMyStringArray", new string[]
        {
          "xyz","abc"
        });

      // Always succeeds from this method's point of view; the reader's results are not checked
      // here.
      sOut = String.Empty;
      return (true);
      }

    #endregion

    #region Custom Implementation Members

    /// <summary>
    /// Returns at the first difference, so a false result says nothing about the fields after the
    /// first mismatch.
    /// </summary>
    internal bool IsEqual(LoadSaveDictionaryTestItem x)
      {
      if (BMyBool != x.BMyBool)
        return (false);
      // Lengths are compared before elements so the loop below never indexes past the end of x's
      // array. This relies on every array field being non-null on both objects; the initialisers
      // provide empty arrays, but Load stores whatever the reader returns.
      if (BaMyBoolArray.Length != x.BaMyBoolArray.Length)
        return (false);

      for (int j = 0; j < BaMyBoolArray.Length; j++)
        if (BaMyBoolArray[j] != x.BaMyBoolArray[j])
          return (false);

      if (LMyUByte != x.LMyUByte)
        return (false);
      if (LaMyUByteArray.Length != x.LaMyUByteArray.Length)
        return (false);

      for (int j = 0; j < LaMyUByteArray.Length; j++)
        if (LaMyUByteArray[j] != x.LaMyUByteArray[j])
          return (false);

      if (LMySByte != x.LMySByte)
        return (false);
      if (LaMySByteArray.Length != x.LaMySByteArray.Length)
        return (false);

      for (int j = 0; j < LaMySByteArray.Length; j++)
        if (LaMySByteArray[j] != x.LaMySByteArray[j])
          return (false);

      if (LMyUInt16 != x.LMyUInt16)
        return (false);
      if (LaMyUInt16Array.Length != x.LaMyUInt16Array.Length)
        return (false);

      for (int j = 0; j < LaMyUInt16Array.Length; j++)
        if (LaMyUInt16Array[j] != x.LaMyUInt16Array[j])
          return (false);

      if (LMySInt16 != x.LMySInt16)
        return (false);
      if (LaMySInt16Array.Length != x.LaMySInt16Array.Length)
        return (false);

      for (int j = 0; j < LaMySInt16Array.Length; j++)
        if (LaMySInt16Array[j] != x.LaMySInt16Array[j])
          return (false);

      if (LMyUInt32 != x.LMyUInt32)
        return (false);
      if (LaMyUInt32Array.Length != x.LaMyUInt32Array.Length)
        return (false);

      for (int j = 0; j < LaMyUInt32Array.Length; j++)
        if (LaMyUInt32Array[j] != x.LaMyUInt32Array[j])
          return (false);

      if (LMySInt32 != x.LMySInt32)
        return (false);
      if (LaMySInt32Array.Length != x.LaMySInt32Array.Length)
        return (false);

      for (int j = 0; j < LaMySInt32Array.Length; j++)
        if (LaMySInt32Array[j] != x.LaMySInt32Array[j])
          return (false);

      if (LMyUInt64 != x.LMyUInt64)
        return (false);
      if (LaMyUInt64Array.Length != x.LaMyUInt64Array.Length)
        return (false);

      for (int j = 0; j < LaMyUInt64Array.Length; j++)
        if (LaMyUInt64Array[j] != x.LaMyUInt64Array[j])
          return (false);

      if (LMySInt64 != x.LMySInt64)
        return (false);
      if (LaMySInt64Array.Length != x.LaMySInt64Array.Length)
        return (false);

      for (int j = 0; j < LaMySInt64Array.Length; j++)
        if (LaMySInt64Array[j] != x.LaMySInt64Array[j])
          return (false);

      // Floating-point fields use != with no tolerance, so 1.1F matches only if the stored value
      // comes back with exactly the same bits.
      if (FMyFlt32 != x.FMyFlt32)
        return (false);
      if (FaMyFlt32Array.Length != x.FaMyFlt32Array.Length)
        return (false);

      for (int j = 0; j < FaMyFlt32Array.Length; j++)
        if (FaMyFlt32Array[j] != x.FaMyFlt32Array[j])
          return (false);

      if (DMyFlt64 != x.DMyFlt64)
        return (false);
      if (DaMyFlt64Array.Length != x.DaMyFlt64Array.Length)
        return (false);

      for (int j = 0; j < DaMyFlt64Array.Length; j++)
        if (DaMyFlt64Array[j] != x.DaMyFlt64Array[j])
          return (false);

      if (DMyFix128 != x.DMyFix128)
        return (false);
      if (DaMyFix128Array.Length != x.DaMyFix128Array.Length)
        return (false);

      for (int j = 0; j < DaMyFix128Array.Length; j++)
        if (DaMyFix128Array[j] != x.DaMyFix128Array[j])
          return (false);

      if (SMyChar != x.SMyChar)
        return (false);
      if (SaMyCharArray.Length != x.SaMyCharArray.Length)
        return (false);

      for (int j = 0; j < SaMyCharArray.Length; j++)
        if (SaMyCharArray[j] != x.SaMyCharArray[j])
          return (false);

      // String != in C# compares contents ordinally, not references, so equal text held in
      // different string instances still counts as equal.
      if (SMyString != x.SMyString)
        return (false);
      if (SaMyStringArray.Length != x.SaMyStringArray.Length)
        return (false);

      for (int j = 0; j < SaMyStringArray.Length; j++)
        if (SaMyStringArray[j] != x.SaMyStringArray[j])
          return (false);

      // Reached only when all 14 scalars and all 14 arrays match, which includes two empty arrays
      // of the same type counting as equal.
      return (true);
      }
    
    #endregion

    #region Private Fields
    /// <summary>
    /// Fields come in pairs of a scalar and an array of the same type. Arrays start empty rather
    /// than null, which IsEqual's Length checks and Save's writes on a fresh object both depend on.
    /// </summary>
    private bool BMyBool;
    private bool[] BaMyBoolArray = new bool[0];

    private byte LMyUByte;
    private byte[] LaMyUByteArray = new byte[0];

    private sbyte LMySByte;
    private sbyte[] LaMySByteArray = new sbyte[0];

    private Int16 LMySInt16;
    private Int16[] LaMySInt16Array = new Int16[0];

    private ushort LMyUInt16;
    private ushort[] LaMyUInt16Array = new ushort[0];

    private Int32 LMySInt32;
    private Int32[] LaMySInt32Array = new Int32[0];

    private uint LMyUInt32;
    private uint[] LaMyUInt32Array = new uint[0];

    private Int64 LMySInt64;
    private Int64[] LaMySInt64Array = new Int64[0];

    private UInt64 LMyUInt64;
    private UInt64[] LaMyUInt64Array = new UInt64[0];

    private float FMyFlt32;
    private float[] FaMyFlt32Array = new float[0];

    private double DMyFlt64;
    private double[] DaMyFlt64Array = new double[0];

    private decimal DMyFix128;
    private decimal[] DaMyFix128Array = new decimal[0];

    /// <summary>
    /// Starts as the character '0', not '\0', so a freshly constructed object's char differs from
    /// default(char).
    /// </summary>
    private char SMyChar = '0';
    private char[] SaMyCharArray = new char[0];
    /// <summary>
    /// Starts as String.Empty rather than null, so the Save of "Empty" in RunTest and the IsEqual
    /// comparison both receive a non-null string.
    /// </summary>
    private string SMyString = String.Empty;
    private string[] SaMyStringArray = new string[0];
    #endregion
    }
  }
