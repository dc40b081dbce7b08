/*
 * Holds a rotation and a translation and maps points with them: Decode rotates and then
 * translates, while Encode removes the translation first and then the rotation. Each constructor
 * builds its own parts and subscribes to their Updated events, which are re-raised as Changed.
 * Combine builds a pose whose offset matches applying the second pose and then the first. Save and
 * Load write and read the two parts through ObjectSerializer under separate keys.
 */
using System;

namespace Geometry
{
	public class PositionOrientation2D : IEntryCodec, SerializableBase, IGeometryObject, IPersistable, CacheItem
	{
		private Rotation2D rotation;

		private Translation2D translation;

		private readonly UniqueId metadata;

		public PositionOrientation2D()
		{
			metadata = new UniqueId();
			translation = new Translation2D();
			rotation = new Rotation2D();
			SubscribeToChanges();
		}

		public PositionOrientation2D(Rotation2D initialRotation, Translation2D initialTranslation)
		{
			metadata = new UniqueId();
			translation = new Translation2D(initialTranslation);
			rotation = new Rotation2D(initialRotation);
			SubscribeToChanges();
		}

		public PositionOrientation2D(PositionOrientation2D other)
		{
			// A copy starts with a new UniqueId and new part objects, so changing it does not
			// touch the parts or events of other.
			metadata = new UniqueId();
			translation = new Translation2D(other.translation);
			rotation = new Rotation2D(other.rotation);
			SubscribeToChanges();
		}

		public Rotation2D Rotation
		{
			get
			{
				return rotation;
			}
		}

		public Translation2D Translation
		{
			get
			{
				return translation;
			}
		}

		public event Action Changed;

		public PositionOrientation2D Duplicate()
		{
			return new PositionOrientation2D(this);
		}

		public static PositionOrientation2D Combine(PositionOrientation2D first, PositionOrientation2D second)
		{
			// The combined offset is first's offset plus second's offset rotated by first's
			// rotation. For example, if first is a half turn at (1,0) and second's offset is
			// (2,0), then (2,0) rotates to (-2,0) and the result is (-1,0).
			return new PositionOrientation2D(Rotation2D.Combine(first.rotation, second.rotation), new Translation2D(first.translation.Offset + first.rotation.Apply(second.translation.Offset)));
		}

		/// <summary>
		/// Nothing is raised here; notification comes only from the Updated subscriptions made in
		/// SubscribeToChanges.
		/// </summary>
		public void Translate(Translation2D delta)
		{
			translation.Add(delta);
		}

		public void Rotate(Rotation2D delta)
		{
			rotation.Compose(delta);
		}

		public Vector2 Encode(Vector2 point)
		{
			// The steps run in the reverse order of Decode: the translation comes off before the
			// inverse rotation, because Decode rotates first.
			point = translation.ApplyInverse(point);
			return rotation.RotateInverse(point);
		}

		public Vector2 Decode(Vector2 point)
		{
			point = rotation.Apply(point);
			return translation.Apply(point);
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
				return "S4.Geometry.PositionOrientation2D";
			}
		}

		public TypeVersion Version
		{
			get
			{
				return PositionOrientationKeys.Descriptor;
			}
		}

		public void Load(ValueStoreBase store, CacheKey key, CacheStore cache)
		{
			translation = (Translation2D)ObjectSerializer.Load(store, key + "Translation2D", cache);
			rotation = (Rotation2D)ObjectSerializer.Load(store, key + "Rotation2D", cache);
		}

		public void Save(ValueStoreBase store, CacheKey key, KeyRegistry registry)
		{
			// The key names must stay equal to the ones read in Load.
			ObjectSerializer.Save(translation, store, key + "Translation2D", registry);
			ObjectSerializer.Save(rotation, store, key + "Rotation2D", registry);
		}

		private static CacheItem Create()
		{
			return new PositionOrientation2D();
		}

		internal static void RegisterType()
		{
			ObjectSerializer.Register("S4.Geometry.PositionOrientation2D", PositionOrientationKeys.Descriptor, Create);
		}

		private void SubscribeToChanges()
		{
			translation.Updated += OnPartChanged;
			rotation.Updated += OnPartChanged;
		}

		private void OnPartChanged()
		{
			RaiseChanged();
		}

		private void RaiseChanged()
		{
			Action action = Changed;
			if (action != null)
			{
				action();
			}
		}

		private static class PositionOrientationKeys
		{
			public const string PositionOrientationTypeName = "S4.Geometry.PositionOrientation2D";

			public const string TranslationName = "Translation2D";

			public const string RotationName = "Rotation2D";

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
