using System;
using Microsoft.Win32;
using S4.Core;
using Xunit;

namespace Tests
{
    public class CoreFrameworkTests
    {
        [Fact]
        public void OptionalIsEmptyForNullAndForNoneAndHoldsAnyOtherValue()
        {
            Optional<string> fromNull = (string)null;
            Optional<byte[]> fromValue = new byte[] { 7 };

            Assert.True(fromNull.IsEmpty);
            Assert.False(fromNull.HasValue);
            Assert.True(default(Optional<string>).IsEmpty);
            Assert.True(Optional<int[]>.None().IsEmpty);
            Assert.True(fromValue.HasValue);
            Assert.Equal(7, fromValue.Value[0]);
            Assert.Equal("x", Optional<string>.Some("x").Value);
        }

        [Fact]
        public void AngleBetweenTurnsCounterclockwiseWithinOneFullTurn()
        {
            double turn = 2 * Math.PI;
            Point2D east = new Point2D(2, 0);
            Point2D south = new Point2D(0, -3);

            Assert.Equal(turn * 3 / 4, Point2D.AngleBetween(east, south), 12);
            Assert.Equal(turn / 4, Point2D.AngleBetween(south, east), 12);
            Assert.Equal(0, Point2D.AngleBetween(east, east * 5), 12);
        }

        [Fact]
        public void IntervalsCrossOnlyWithinBothSegmentsAndMeasureAlongTheirLength()
        {
            var ray = new Geometry.Interval(new Point2D(1, 1), new Point2D(5, 1));
            var barrier = new Geometry.Interval(new Point2D(3, -2), new Point2D(3, 4));
            var shortBarrier = new Geometry.Interval(new Point2D(3, 2), new Point2D(3, 4));
            Point2D crossing = default(Point2D);

            Assert.True(ray.TryIntersect(barrier, ref crossing));
            Assert.Equal(3, crossing.X, 12);
            Assert.Equal(1, crossing.Y, 12);
            Assert.False(ray.TryIntersect(shortBarrier, ref crossing));
            Assert.Equal(2, ray.ParameterOf(crossing), 12);
            Assert.Equal(-1, ray.ParameterOf(new Point2D(0, 7)), 12);
            Assert.Equal(5, ray.DistanceTo(new Point2D(8, 5)), 12);
            Assert.Equal(4, ray.DistanceTo(new Point2D(2, 5)), 12);
        }

        [Fact]
        public void RegistryValueGetterGivesTheStoredValueAndEmptyForAMissingOne()
        {
            const string subKey = @"Software\CoreFrameworkTests";
            string keyName = @"HKEY_CURRENT_USER\" + subKey;
            string path = "C:\\Program Files\\Service " + Guid.NewGuid().ToString("N");
            Registry.SetValue(keyName, "Program Path", path);
            try
            {
                var getter = new Geometry.RegistryValueGetter();

                Assert.Equal(path, getter.GetValue(keyName, "Program Path").Value);
                Assert.True(getter.GetValue(keyName, "Executable Path").IsEmpty);
                Assert.True(getter.GetValue(keyName + @"\Missing", "Program Path").IsEmpty);
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(subKey);
            }
        }
    }
}
