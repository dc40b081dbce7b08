using System;
using System.IO;
using BRASATRA.Base.MemoryStream.Test;
using Buffers;
using Xunit;

namespace Tests
{
    public class BuffersTests
    {
        [Fact]
        public void ItemSurvivesByteRoundTripAndMissingNameGivesDefaults()
        {
            var item = new LoadSaveDictionaryTestItem();
            item.SetTestValues();
            var store = new ValueStore();
            item.Save("TestItem", store, out _);

            var reloaded = new ValueStore();
            reloaded.Deserialize(store.Serialize(true), true);
            var loaded = new LoadSaveDictionaryTestItem();
            loaded.Load("TestItem", reloaded, out _);
            Assert.True(item.IsEqual(loaded));

            var missing = new LoadSaveDictionaryTestItem();
            missing.Load("Other", reloaded, out _);
            Assert.False(item.IsEqual(missing));
        }

        [Fact]
        public void ExtremesReplacementAndEncodingRoundTrip()
        {
            var store = new ValueStore();
            store.SetULong("U64", ulong.MaxValue);
            store.SetLong("S64", long.MinValue);
            store.SetDecimal("Dec", 0.123456789012345m);
            store.SetInt("Key", 1);
            store.SetString("Key", "replaced");
            store.SetStringArray("Words", new[] { "a", "", "ü" });

            var copy = new ValueStore();
            copy.Deserialize(store.Serialize(true), true);
            Assert.Equal(ulong.MaxValue, copy.GetULong("U64", 0));
            Assert.Equal(long.MinValue, copy.GetLong("S64", 0));
            Assert.Equal(0.123456789012345m, copy.GetDecimal("Dec", 0));
            Assert.Equal("replaced", copy.GetString("Key", null));
            Assert.Equal(new[] { "a", "", "ü" }, copy.GetStringArray("Words", null));
            Assert.Throws<InvalidCastException>(() => copy.GetLong("U64", 0));

            // ASCII cannot hold the umlaut.
            var ascii = new ValueStore();
            ascii.Deserialize(store.Serialize(false), false);
            Assert.Equal("?", ascii.GetStringArray("Words", null)[2]);
        }

        [Fact]
        public void TruncatedBytesAreRejected()
        {
            var store = new ValueStore();
            store.SetIntArray("Numbers", new[] { 1, 2, 3, 4 });
            var bytes = store.Serialize(false);

            var target = new ValueStore();
            Assert.Throws<InvalidDataException>(() => target.DeserializeSegment(bytes, 0, bytes.Length - 4, false));
        }
    }
}
