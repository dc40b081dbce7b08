using System;

namespace Geometry
{
	/// <summary>
	/// Generates and decodes base32 encoding according to RFC3548
	/// </summary>
	/// <seealso cref="http://www.ietf.org/rfc/rfc3548.txt"/>
	public class Base32Codec : ITextCodec
	{
		/// <summary>
		/// Turns Base32 text into bytes. Null or empty input throws ArgumentNullException, and both
		/// upper- and lower-case letters are accepted.
		/// </summary>
		public byte[] Encode(string input)
		{
			if (string.IsNullOrEmpty(input))
				throw new ArgumentNullException("input");

			input = input.TrimEnd('='); //remove padding characters
			// Each character carries 5 bits, so 8 characters give 5 bytes and 7 give 4; spare low
			// bits that do not fill a byte are dropped.
			int byteCount = input.Length * 5 / 8;
			byte[] result = new byte[byteCount]; //this is our returned bytestream
			int mask = 0; //bits shifted into current byte
			byte currentByte = 0; //recent decoded
			byte bitsRemaining = 8; //bits remaining in current byte; start at 8
			int index = 0; //position in byte array
			foreach (char character in input) //decode each character
			{
				int value = CharToValue(character);
				if (bitsRemaining > 5)
				{
					mask = (value << (bitsRemaining - 5));
					currentByte = (byte) (currentByte | mask);
					bitsRemaining = (byte) (bitsRemaining - 5);
				}
				else
				{
					mask = (value >> (5 - bitsRemaining));
					currentByte = (byte) (currentByte | mask);
					result[index++] = currentByte;
					currentByte = (byte) (value << (3 + bitsRemaining));
					bitsRemaining = (byte) (bitsRemaining + 3);
				}
			}
			//if we didn't end with a full byte
			if (index != byteCount)
			{
				result[index] = currentByte;
			}
			return result;
		}

		/// <summary>
		/// Turns bytes into Base32 text padded with '=' to a multiple of 8 characters; for example,
		/// 1 byte gives 2 characters and 6 pads.
		/// </summary>
		public string Decode(byte[] input)
		{
			if (input == null || input.Length == 0)
				throw new ArgumentNullException("input");

			int charCount = (int) Math.Ceiling((input.Length) / 5d) * 8;
			char[] result = new char[charCount]; //returned character array
			byte nextChar = 0; //next five bits to convert to character
			byte bitsRemaining = 5; //bit count for current char; start full
			int index = 0; //position in returned array
			foreach (byte current in input)
			{
				nextChar = (byte) (nextChar | (current >> (8 - bitsRemaining))); //get the top bits from current byte
				result[index++] = ValueToChar(nextChar);
				// The byte still holds at least 5 unread bits after the first character, so a
				// second character comes from the same byte.
				if (bitsRemaining < 4) //if there are five or more bits in this byte
				{
					nextChar = (byte) ((current >> (3 - bitsRemaining)) & 31); //get next bits
					result[index++] = ValueToChar(nextChar);
					bitsRemaining = (byte) (bitsRemaining + 5); //increase bit count to next char
				}
				bitsRemaining = (byte) (bitsRemaining - 3); //decrease bit count to next char
				// The byte's leftover low bits become the top bits of the next character.
				nextChar = (byte) ((current << bitsRemaining) & 31);
			}
			if (index != charCount)
			{
				result[index++] = ValueToChar(nextChar);
				while (index != charCount)
				{
					result[index++] = '='; //fill remainder with pad chars
				}
			}
			return new string(result);
		}

		private int CharToValue(char character)
		{
			if (character >= 'A' && character <= 'Z') return character - 'A';
			// Maps '2'..'7' to 26..31; for example, '2' is code 50, and 50 minus 24 is 26.
			if (character >= '2' && character <= '7') return character - 24;
			if (character >= 'a' && character <= 'z') return character - 'a';
			throw new ArgumentException("Character is not a Base32 character.", "c");
		}

		private char ValueToChar(byte value)
		{
			if (value < 26) return (char) (value + 'A');
			if (value < 32) return (char) (value + 24);
			throw new ArgumentException("Byte is not a Base32 value.", "b");
		}
	}
}
