/*
 * Stores an ordered list of 2D vertices and persists it as one Vector2 collection under the Points
 * key. The public constructors copy the given vertices into a list owned by the instance. The
 * private constructor leaves the list empty for Create, and Load then reads the stored points into
 * that same list. RegisterType ties Create to ObjectSerializer under the type name and version
 * 1.0.
 */
using System;
using System.Collections.Generic;

namespace Geometry
{
	public class Polygon : SerializableBase, IGeometryObject, IPersistable, CacheItem
	{
		private readonly List<Vector2> points;

		private readonly UniqueId metadata = new UniqueId();

		/// <summary>
		/// Used only by the serializer factory, which fills the points afterwards through
		/// Load.
		/// </summary>
		private Polygon()
		{
			points = new List<Vector2>();
		}

		public Polygon(IList<Vector2> vertices)
		{
			points = new List<Vector2>();
			for (int i = 0; i < vertices.Count; i++)
			{
				points.Add(vertices[i]);
			}
		}

		public Polygon(Polygon other)
		{
			// The copy gets its own UniqueId, not the source's.
			metadata = new UniqueId();
			points = new List<Vector2>();
			for (int i = 0; i < other.Count; i++)
			{
				points.Add(other[i]);
			}
		}

		public Vector2 this[int i]
		{
			get
			{
				// Only 0 to Count - 1 is valid, so an empty polygon rejects every index.
				if (i < 0 || i >= points.Count)
				{
					throw new ArgumentOutOfRangeException();
				}
				return points[i];
			}
		}

		public int Count
		{
			get
			{
				return points.Count;
			}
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
				return "S4.Geometry.Polygon";
			}
		}

		public TypeVersion Version
		{
			get
			{
				return PolygonKeys.Descriptor;
			}
		}

		public void Load(ValueStoreBase store, CacheKey key, CacheStore cache)
		{
			// Reads into the existing list rather than replacing it, which lets points stay
			// readonly.
			MathDataSerializer.ReadVector2Collection(store, key + "Points", points);
		}

		public void Save(ValueStoreBase store, CacheKey key, KeyRegistry registry)
		{
			MathDataSerializer.WriteVector2Collection(store, key + "Points", points);
		}

		private static CacheItem Create()
		{
			return new Polygon();
		}

		internal static void RegisterType()
		{
			ObjectSerializer.Register("S4.Geometry.Polygon", PolygonKeys.Descriptor, Create);
		}

		private static class PolygonKeys
		{
			public const string PolygonTypeName = "S4.Geometry.Polygon";

			public const string PointsSuffix = "Points";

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
