/*
 * Holds one 2D rotation and maps points through it: Decode calls Apply on the rotation and Encode
 * calls RotateInverse. SetRotation composes the given rotation onto the held one instead of
 * replacing it, then raises Changed. Load passes the loaded rotation through SetRotation, so it is
 * composed as well. RegisterType ties the private Create factory to ObjectSerializer under the
 * type name and version 1.0.
 */
using System;

namespace Geometry
{
	public class Orientation2D : IEntryCodec, SerializableBase, IGeometryObject, IPersistable, CacheItem
	{
		private readonly Rotation2D rotation;

		private readonly UniqueId metadata = new UniqueId();

		public Orientation2D()
		{
			rotation = new Rotation2D();
		}

		public Orientation2D(Rotation2D initialRotation)
		{
			// Builds its own Rotation2D from the argument, so the field never holds the caller's
			// object.
			rotation = new Rotation2D(initialRotation);
		}

		public Rotation2D Rotation
		{
			get
			{
				return rotation;
			}
		}

		public event Action Changed;

		/// <summary>
		/// Changed is raised only here, after the compose step; the class does not subscribe to any
		/// events of the rotation.
		/// </summary>
		public void SetRotation(Rotation2D value)
		{
			rotation.Compose(value);
			RaiseChanged();
		}

		public Vector2 Encode(Vector2 point)
		{
			return rotation.RotateInverse(point);
		}

		public Vector2 Decode(Vector2 point)
		{
			return rotation.Apply(point);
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
				return "S4.Geometry.Orientation2D";
			}
		}

		public TypeVersion Version
		{
			get
			{
				return OrientationKeys.Descriptor;
			}
		}

		public void Load(ValueStoreBase store, CacheKey key, CacheStore cache)
		{
			Rotation2D loaded = (Rotation2D)ObjectSerializer.Load(store, key + "Rotation", cache);
			SetRotation(loaded);
		}

		public void Save(ValueStoreBase store, CacheKey key, KeyRegistry registry)
		{
			// Calls Save on the rotation directly, while Load loads through
			// ObjectSerializer; both use the same "Rotation" key.
			rotation.Save(store, key + "Rotation", registry);
		}

		private static CacheItem Create()
		{
			return new Orientation2D();
		}

		internal static void RegisterType()
		{
			ObjectSerializer.Register("S4.Geometry.Orientation2D", OrientationKeys.Descriptor, Create);
		}

		private void RaiseChanged()
		{
			Action action = Changed;
			if (action != null)
			{
				action();
			}
		}

		private static class OrientationKeys
		{
			public const string OrientationTypeName = "S4.Geometry.Orientation2D";

			public const string RotationName = "Rotation";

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
