/*
 * Converts between base32 text and bytes: Encode reads text into bytes, and Decode writes bytes as
 * text padded with '='. Both walk the input once, packing or splitting 5-bit groups across 8-bit
 * bytes while a counter tracks the bits still open in the byte or character being built.
 * CharToValue accepts letters of either case and the digits 2 to 7, and ValueToChar writes
 * uppercase.
 */
using System;

namespace IxvalinFilters
{
  /// <summary>
  /// Defines a base32 coder
  /// </summary>
  public class Base32Encoder : ICodec
  {
    /// <summary>
    /// Decodes a base32 string
    /// </summary>
    /// <param name="input">
    /// input to decode
    /// </param>
    /// <exception cref="ArgumentNullException">
    /// thrown if input is null or empty
    /// </exception>
    /// <returns>
    /// The decoded bytes
    /// </returns>
    public byte[] Encode(string input)
    {
      if (string.IsNullOrEmpty(input))
        throw new ArgumentNullException("input");

      input = input.TrimEnd('=');
      // Each character carries 5 bits, and the total is rounded down to whole bytes: 8 characters
      // give 5 bytes, and 2 characters give 1.
      int arraySize = input.Length*5/8;
      byte[] returnArray = new byte[arraySize];

      byte nextByte = 0;
      byte bitsRemaining = 8;
      int mask;
      int arrayIndex = 0;

      foreach (char c in input)
      {
        int cValue = CharToValue(c);

        if (bitsRemaining > 5)
        {
          mask = cValue << (bitsRemaining - 5);
          nextByte = (byte)(nextByte | mask);
          bitsRemaining -= 5;
          continue;
        }

        // Five or fewer bits are free, so the value's high bits finish the byte, which is stored,
        // and its low bits start the next one. With 3 free bits, cValue >> 2 fills them and cValue
        // << 6 keeps the other 2, leaving 6 free.
        mask = cValue >> (5 - bitsRemaining);
        nextByte = (byte)(nextByte | mask);
        returnArray[arrayIndex++] = nextByte;
        nextByte = (byte)(cValue << (3 + bitsRemaining));
        bitsRemaining += 3;
      }

      // A partial byte is kept only while the array still has room; bits beyond arraySize are
      // dropped.
      if (arrayIndex != arraySize)
      {
        returnArray[arrayIndex] = nextByte;
      }

      return returnArray;
    }

    /// <summary>
    /// Encodes bytes to base32
    /// </summary>
    /// <param name="input">
    /// bytes to encode
    /// </param>
    /// <exception cref="ArgumentNullException">
    /// thrown if input is null or empty
    /// </exception>
    /// <returns>
    /// encoded string.
    /// </returns>
    public string Decode(byte[] input)
    {
      if (input == null || input.Length == 0)
        throw new ArgumentNullException("input");
      
      // Every 5 bytes, rounded up, become 8 characters, so 1 byte gives 8 characters.
      int charCount = (int)Math.Ceiling(input.Length / 5d ) * 8;
      var returnArray = new char[charCount];
      byte nextChar = 0;
      byte bitsRemaining = 5;
      int arrayIndex = 0;

      foreach (byte t in input)
      {
        nextChar = (byte)(nextChar | (t >> (8 - bitsRemaining)));
        returnArray[arrayIndex++] = ValueToChar(nextChar);

        // Fewer than 4 bits still needed means this byte also holds a whole further 5-bit group.
        if (bitsRemaining < 4) {
          nextChar = (byte)((t >> 3 - bitsRemaining) & 31);
          returnArray[arrayIndex++] = ValueToChar(nextChar);
          bitsRemaining += 5;
        }

        bitsRemaining -= 3;
        nextChar = (byte)((t << bitsRemaining) & 31);
      }

      // The last partial character is flushed, then the rest is padded with '='; 1 byte yields 2
      // characters and 6 '='.
      if (arrayIndex != charCount)
      {
        returnArray[arrayIndex++] = ValueToChar(nextChar);
      }

      while (arrayIndex != charCount)
      {
        returnArray[arrayIndex++] = '=';
      }

      return new string(returnArray);
    }

    private int CharToValue(char c)
    {
      int value = c;

      if (value < 91 && value > 64)
        return value - 65;
      if (value < 56 && value > 49)
        return value - 24;
      if (value < 123 && value > 96)
        return value - 97;

      throw new ArgumentException("Character is not a Base32 character.", "c");
    }

    private char ValueToChar(byte b)
    {
      if (b < 26)
        return (char)(b + 65);

      if (b < 32)
        return (char)(b + 24);

      throw new ArgumentException("Byte is not a Base32 value.", "b");
    }
  }
}
