/*
 * Tracks an axis-aligned box by its lower-left and upper-right corners, which IChangeTracker
 * exposes as Current and Original. Every mutator compares the old and new corners and raises the
 * private BoundsChanged event only when a value actually differs; the public Changed event
 * forwards to it. ExpandToInclude grows the box through SetBounds to cover a point or another
 * tracker. Load and Save write both corners as Vector2 values under the LowerLeft and UpperRight
 * keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Geometry
{
	public class Rectangle : IChangeTracker, SerializableBase, IGeometryObject, IPersistable, CacheItem
	{
		private Vector2 lowerLeft;

		private Vector2 upperRight;

		private event Action BoundsChanged;

		private readonly UniqueId metadata = new UniqueId();

		private Rectangle()
		{
		}

		/// <summary>
		/// Reads other.Current as the lower-left corner and other.Original as the upper-right one,
		/// the same mapping this class exposes.
		/// </summary>
		public Rectangle(IChangeTracker other)
		{
			lowerLeft = other.Current;
			upperRight = other.Original;
		}

		public Rectangle(Vector2 lower, Vector2 upper)
		{
			lowerLeft = lower;
			upperRight = upper;
		}

		public Rectangle(IEnumerable<Vector2> points)
		{
			// First throws InvalidOperationException on an empty sequence. The sequence is
			// enumerated more than once, and the expansions here happen before any handler can be
			// attached.
			lowerLeft = points.First();
			upperRight = points.First();
			foreach (Vector2 item in points.Skip(1))
			{
				ExpandToInclude(item);
			}
		}

		public double Width
		{
			get
			{
				// No check keeps the corners ordered, so Width is negative when upperRight.X is
				// below lowerLeft.X.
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

		public Vector2 Current
		{
			get
			{
				return lowerLeft;
			}
			set
			{
				if (lowerLeft.X != value.X || lowerLeft.Y != value.Y)
				{
					lowerLeft = value;
					DelegateExtensions.InvokeIfSetNoArgs(BoundsChanged);
				}
			}
		}

		public Vector2 Original
		{
			get
			{
				return upperRight;
			}
			set
			{
				if (upperRight.X != value.X || upperRight.Y != value.Y)
				{
					upperRight = value;
					DelegateExtensions.InvokeIfSetNoArgs(BoundsChanged);
				}
			}
		}

		public event Action Changed
		{
			add
			{
				BoundsChanged += value;
			}
			remove
			{
				BoundsChanged -= value;
			}
		}

		public bool Accepts(Vector2 point)
		{
			// Inclusive on every side: for the box (0,0)-(2,1), the corner point (2,1) is
			// accepted.
			if (point.X >= lowerLeft.X && point.X <= upperRight.X && point.Y >= lowerLeft.Y)
			{
				return point.Y <= upperRight.Y;
			}
			return false;
		}

		public bool Accepts(IChangeTracker other)
		{
			// True only when other lies fully inside this box, with edges included.
			if (lowerLeft.X <= other.Current.X && lowerLeft.Y <= other.Current.Y && upperRight.X >= other.Original.X)
			{
				return upperRight.Y >= other.Original.Y;
			}
			return false;
		}

		public void SetBounds(Vector2 lower, Vector2 upper)
		{
			// One comparison covers all four coordinates, so changing both corners raises
			// BoundsChanged only once.
			if (lowerLeft.X != lower.X || lowerLeft.Y != lower.Y || upperRight.X != upper.X || upperRight.Y != upper.Y)
			{
				lowerLeft = lower;
				upperRight = upper;
				DelegateExtensions.InvokeIfSetNoArgs(BoundsChanged);
			}
		}

		public void SetBounds(RectangleStruct bounds)
		{
			SetBounds(bounds.LowerLeft, bounds.UpperRight);
		}

		public void ExpandToInclude(Vector2 point)
		{
			// For the box (0,0)-(2,2) and the point (3,-1), the new corners are (0,-1) and (3,2).
			double minX = Math.Min(lowerLeft.X, point.X);
			double minY = Math.Min(lowerLeft.Y, point.Y);
			Vector2 upper = new Vector2(Math.Max(point.X, upperRight.X), Math.Max(point.Y, upperRight.Y));
			Vector2 lower = new Vector2(minX, minY);
			SetBounds(lower, upper);
		}

		public void ExpandToInclude(IChangeTracker other)
		{
			double minX = Math.Min(other.Current.X, lowerLeft.X);
			double minY = Math.Min(other.Current.Y, lowerLeft.Y);
			Vector2 upper = new Vector2(Math.Max(other.Original.X, upperRight.X), Math.Max(other.Original.Y, upperRight.Y));
			Vector2 lower = new Vector2(minX, minY);
			SetBounds(lower, upper);
		}

		public bool Contains(RectangleStruct other)
		{
			if (lowerLeft.X <= other.LowerLeft.X && lowerLeft.Y <= other.LowerLeft.Y && upperRight.X >= other.UpperRight.X)
			{
				return upperRight.Y >= other.UpperRight.Y;
			}
			return false;
		}

		public UniqueId Metadata
		{
			get
			{
				return metadata;
			}
		}

		public string TypeName
		{
			get
			{
				return "S4.Geometry.Rectangle";
			}
		}

		public TypeVersion Version
		{
			get
			{
				return RectangleKeys.Descriptor;
			}
		}

		public void Load(ValueStoreBase store, CacheKey key, CacheStore cache)
		{
			// Writes the fields directly, so loading raises no BoundsChanged.
			MathDataSerializer.ReadVector2(store, key + "LowerLeft", out lowerLeft);
			MathDataSerializer.ReadVector2(store, key + "UpperRight", out upperRight);
		}

		public void Save(ValueStoreBase store, CacheKey key, KeyRegistry registry)
		{
			MathDataSerializer.WriteVector2(store, key + "LowerLeft", lowerLeft);
			MathDataSerializer.WriteVector2(store, key + "UpperRight", upperRight);
		}

		private static CacheItem Create()
		{
			return new Rectangle();
		}

		internal static void RegisterType()
		{
			ObjectSerializer.Register("S4.Geometry.Rectangle", RectangleKeys.Descriptor, Create);
		}

		private static class RectangleKeys
		{
			public const string RectangleTypeName = "S4.Geometry.Rectangle";

			public const string LowerLeftName = "LowerLeft";

			public const string UpperRightName = "UpperRight";

			private static readonly TypeVersion version = new TypeVersion(1, 0);

			public static TypeVersion Descriptor
			{
				get
				{
					return version;
				}
			}
		}
	}
}
