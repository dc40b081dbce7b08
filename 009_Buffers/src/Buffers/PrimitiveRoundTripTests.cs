/*
 * Fills one ValueStore with a value of each primitive type the store accepts, most at the edge of
 * their range, and serializes it to a byte array. It then loads those bytes into a new store and
 * reads each key back. It throws InvalidDataException if any value differs. Serialize and
 * Deserialize get the same true argument so both sides use one setting.
 */
namespace Buffers
{
   internal class PrimitiveRoundTripTests
   {
      internal static void RunRoundTrip()
      {
         ValueStore store1 = new ValueStore();
         store1.SetBool("Bool", true);
         store1.SetBoolArray("BoolArray", new bool[] {true, false, true, false});
         store1.SetByte("TestUByte", 255);
         store1.SetSByte("TestSByte", -128);
         store1.SetUShort("TestUInt16", 65535);
         store1.SetShort("TestSInt16", -32768);
         store1.SetUInt("TestUInt32", 4294967295);
         // TestSInt32 is set twice, and the check expects -2147483648, so a later Set on an
         // existing key must replace the earlier value.
         store1.SetInt("TestSInt32", 1);
         store1.SetInt("TestSInt32", -2147483648);
         store1.SetULong("TestUInt64", 18446744073709551615);
         store1.SetLong("TestSInt64", -9223372036854775808);
         store1.SetFloat("TestFloat", 0.34F);
         store1.SetDouble("TestDouble", 0.123456789);
         store1.SetDecimal("TestDecimal", 0.123456789012345m);
         store1.SetChar("TestChar", 'z');
         store1.SetString("String", "Test");
         byte[] buffer = store1.Serialize(true);

         ValueStore store2 = new ValueStore();
         store2.Deserialize(buffer, true);
         // The two-element default differs in length from the stored four-element array, so the
         // check can only pass if the stored array is returned.
         bool[] boolArray = new bool[2];
         boolArray = store2.GetBoolArray("BoolArray", boolArray);

         bool[] boolArray2 = new bool[2];
         // "BoolArray 2" is never set, so the two-element default should come back, which the
         // Length check confirms.
         boolArray2 = store2.GetBoolArray("BoolArray 2", boolArray2);

         // Every value must come back as it was set, and the missing key must keep its default.
         if (!store2.GetBool("Bool", false) || !System.Linq.Enumerable.SequenceEqual(boolArray, new bool[] {true, false, true, false}) || boolArray2.Length != 2
            || store2.GetByte("TestUByte", 0) != 255 || store2.GetSByte("TestSByte", 0) != -128
            || store2.GetUShort("TestUInt16", 0) != 65535 || store2.GetShort("TestSInt16", 0) != -32768
            || store2.GetUInt("TestUInt32", 0) != 4294967295 || store2.GetInt("TestSInt32", 0) != -2147483648
            || store2.GetULong("TestUInt64", 0) != 18446744073709551615 || store2.GetLong("TestSInt64", 0) != -9223372036854775808
            || store2.GetFloat("TestFloat", 0) != 0.34F || store2.GetDouble("TestDouble", 0) != 0.123456789
            || store2.GetDecimal("TestDecimal", 0) != 0.123456789012345m || store2.GetChar("TestChar", ' ') != 'z'
            || store2.GetString("String", null) != "Test")
            throw new System.IO.InvalidDataException("A value changed in the round trip.");
      }
   }
}
