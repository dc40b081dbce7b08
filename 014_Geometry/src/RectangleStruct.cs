/*
 * Stores a box as two Vector2 corners and exposes them read-only; WithLowerLeft and WithUpperRight
 * return new values instead of changing this one. It converts to and from a 32-byte form of four
 * doubles, in the order lower-left X, lower-left Y, upper-right X, upper-right Y.
 */
using System.Collections.Generic;
using System.Linq;

namespace Geometry
{
	public struct RectangleStruct : IBinarySource
	{
		private Vector2 lowerLeft;

		private Vector2 upperRight;

		public RectangleStruct(Vector2 lower, Vector2 upper)
		{
			lowerLeft = lower;
			upperRight = upper;
		}

		public Vector2 LowerLeft
		{
			get
			{
				return lowerLeft;
			}
		}

		public Vector2 UpperRight
		{
			get
			{
				return upperRight;
			}
		}

		public double Width
		{
			get
			{
				return upperRight.X - lowerLeft.X;
			}
		}

		public double Height
		{
			get
			{
				return upperRight.Y - lowerLeft.Y;
			}
		}

		public RectangleStruct WithLowerLeft(Vector2 lower)
		{
			return new RectangleStruct(lower, upperRight);
		}

		public RectangleStruct WithUpperRight(Vector2 upper)
		{
			return new RectangleStruct(lowerLeft, upper);
		}

		public bool Contains(RectangleStruct other)
		{
			if (lowerLeft.X <= other.LowerLeft.X && lowerLeft.Y <= other.LowerLeft.Y && upperRight.X >= other.UpperRight.X)
			{
				return upperRight.Y >= other.UpperRight.Y;
			}
			return false;
		}

		public bool Contains(IChangeTracker other)
		{
			// Reads Current as the other box's lower-left corner and Original as its upper-right
			// corner, matching Rectangle.
			if (lowerLeft.X <= other.Current.X && lowerLeft.Y <= other.Current.Y && upperRight.X >= other.Original.X)
			{
				return upperRight.Y >= other.Original.Y;
			}
			return false;
		}

		public IBinarySource InitFromDataBytes(byte[] data)
		{
			// Ignores this instance and builds a new value from data, which needs at least 32
			// bytes from index 0 or BitConverter throws.
			double x = System.BitConverter.ToDouble(data, 0);
			double y = System.BitConverter.ToDouble(data, 8);
			Vector2 upper = new Vector2(System.BitConverter.ToDouble(data, 16), System.BitConverter.ToDouble(data, 24));
			return new RectangleStruct(new Vector2(x, y), upper);
		}

		public string GetDataTypeIndicator()
		{
			return "S4.Geometry._2D.RectangleStruct";
		}

		/// <summary>
		/// Uses machine byte order, so InitFromDataBytes must run on a machine with the same endianness.
		/// </summary>
		public byte[] ToBytes()
		{
			// Each double adds 8 bytes, giving the 32-byte layout that InitFromDataBytes reads.
			List<byte> list = new List<byte>();
			list.AddRange(System.BitConverter.GetBytes(lowerLeft.X).ToList());
			list.AddRange(System.BitConverter.GetBytes(lowerLeft.Y).ToList());
			list.AddRange(System.BitConverter.GetBytes(upperRight.X).ToList());
			list.AddRange(System.BitConverter.GetBytes(upperRight.Y).ToList());
			return list.ToArray();
		}
	}
}
