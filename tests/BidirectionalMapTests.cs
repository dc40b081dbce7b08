using System;
using System.Collections.Generic;
using App.Collections;
using Xunit;

namespace Tests
{
    public class BidirectionalMapTests
    {
        [Fact]
        public void MapsBothWaysAndRemovesOnlyMatchingPairs()
        {
            var map = new BidirectionalMap<string, int> { { "one", 1 }, { "two", 2 } };

            Assert.Equal(2, map["two"]);
            Assert.Equal("one", map.GetKey(1));
            Assert.Throws<ArgumentException>(() => map.Add("three", 2));
            Assert.False(map.Remove(new KeyValuePair<string, int>("one", 2)));
            Assert.True(map.Remove(new KeyValuePair<string, int>("one", 1)));
            Assert.False(map.ContainsValue(1));
            map.RemoveByValue(2);
            Assert.Empty(map);
            Assert.Throws<ArgumentException>(() => map.RemoveByValue(2));
        }
    }
}
