using System;
using System.Collections.Generic;
using System.IO;
using Geometry;
using Xunit;

namespace Tests
{
    public class GeometryPersistenceTests
    {
        public GeometryPersistenceTests()
        {
            Bootstrap.Initialize();
        }

        [Fact]
        public void ArchiveFileRoundTripKeepsPosesAndSharedInstances()
        {
            var shared = new Translation(new Vector3(1, -2, 0.5));
            var pose = new PositionOrientation2(new Rotation(new Vector3(1, 1, 0), 0.7), new Translation(new Vector3(3, 4, 5)));
            var items = new List<IPersistable> { shared, pose, shared };
            string path = Path.GetTempFileName();
            try
            {
                var store = new HybridStore(path, HybridStore.OpenMode.Reset, true);
                ObjectSerializer.SaveCollection(items, store, new CacheKey("Items"), new KeyRegistry());
                store.Persist();

                var loaded = new List<IGeometryObject>();
                ObjectSerializer.LoadCollection(loaded, new HybridStore(path, HybridStore.OpenMode.Load, true), new CacheKey("Items"), new CacheStore());
                Assert.Equal(3, loaded.Count);
                Assert.Same(loaded[0], loaded[2]);
                Assert.Equal(shared.Origin.ToString(), ((Translation)loaded[0]).Origin.ToString());
                var point = new Vector3(0.25, -1, 2);
                Assert.True((pose.Inverse(point) - ((PositionOrientation2)loaded[1]).Inverse(point)).Length < 1e-12);
            }
            finally
            {
                File.Delete(path);
            }
        }

        // A single string's record has a one-byte length, so one longer than that is refused instead of stored with a
        // wrapped length; the store still saves and reads back what it holds.
        [Fact]
        public void HybridStoreRefusesAStringLongerThanItsLengthByte()
        {
            string path = Path.GetTempFileName();
            try
            {
                var store = new HybridStore(path, HybridStore.OpenMode.Reset, true);
                store.WritePrimitive(new CacheKey("Name"), "abc");
                Assert.Throws<Exception>(() => store.WritePrimitive(new CacheKey("Long"), new string('a', 300)));
                store.Persist();
                new HybridStore(path, HybridStore.OpenMode.Load, true).ReadPrimitive(new CacheKey("Name"), out string name, "");
                Assert.Equal("abc", name);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void BinaryStoreRoundTripAndMissingKeys()
        {
            var box = new Box { BottomLowerLeft = new Vector3(-1, -2, -3), TopUpperRight = new Vector3(4, 5, 6) };
            var store = new BinaryDataStore();
            ObjectSerializer.Save(box, store, new CacheKey("Box"), new KeyRegistry());
            var copy = new BinaryDataStore();
            copy.FromBytes(store.ToBytes(true), true);

            var loaded = (Box)ObjectSerializer.Load(copy, new CacheKey("Box"), new CacheStore());
            Assert.Equal(box.BottomLowerLeft.ToString(), loaded.BottomLowerLeft.ToString());
            Assert.Equal(box.TopUpperRight.ToString(), loaded.TopUpperRight.ToString());
            Assert.Throws<Exception>(() => ObjectSerializer.Load(copy, new CacheKey("Other"), new CacheStore()));
            // Saving a second object under a key already taken is refused.
            Assert.Throws<Exception>(() => ObjectSerializer.Save(new Box(), store, new CacheKey("Box"), RegistryWith(box)));
        }

        [Fact]
        public void CollectionWithNullItemLoadsEveryItem()
        {
            var items = new List<IPersistable> { new Translation(new Vector3(1, 0, 0)), null, new Translation(new Vector3(0, 2, 0)) };
            var store = new BinaryDataStore();
            ObjectSerializer.SaveCollection(items, store, new CacheKey("Items"), new KeyRegistry());
            var copy = new BinaryDataStore();
            copy.FromBytes(store.ToBytes(true), true);

            var loaded = new List<IGeometryObject>();
            ObjectSerializer.LoadCollection(loaded, copy, new CacheKey("Items"), new CacheStore());
            Assert.Equal(3, loaded.Count);
            Assert.Null(loaded[1]);
            Assert.Equal(new Vector3(0, 2, 0).ToString(), ((Translation)loaded[2]).Origin.ToString());
        }

        [Fact]
        public void SettingsStoreKeepsCabinetAnglesAndPoints()
        {
            var store = new Persistence2.PropertyStore();
            new HorVerRotation(190, -45, 30).Save(store, "Cab");
            new Point3D(1.5, -2, 3, "P").Save(store, "Pt");

            var angles = new HorVerRotation();
            angles.Load(store, "Cab");
            // Angles are kept in (-180, 180]: 190 comes back as -170.
            Assert.Equal(-170, angles.Horizontal.Degrees, 12);
            Assert.Equal(-45, angles.Vertical.Degrees, 12);
            Assert.Equal(30, angles.Rotation.Degrees, 12);
            var point = new Point3D();
            point.Load(store, "Pt");
            Assert.Equal("X=1.50, Y=-2.00, Z=3.00", point.ToString());
        }

        private static KeyRegistry RegistryWith(Box box)
        {
            var registry = new KeyRegistry();
            ObjectSerializer.Save(box, new BinaryDataStore(), new CacheKey("Box"), registry);
            return registry;
        }
    }
}
