using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BRASATRA.Plugin.LineArrayMechanics;
using BRASATRA.Plugin.LineArraySuspension;
using BRASATRA.Plugin.Notifications;
using BRASATRA.Plugin.PositionOrientation;
using BRASATRA.Plugin.Units;
using Geometry;
using IXVALIN.Statics;
using IXVALIN.Statics.Properties;
using Xunit;

namespace Tests
{
    public class StaticsPluginTests
    {
        private static Position Calculate(int boxes, double tilt, ResolutionLevel pickPoints)
        {
            var angles = Enumerable.Range(0, boxes).Select(i => 1.0 + i).ToList();
            return SplayCalculator.Calculate(Enumerable.Repeat("HDL50-A", boxes), angles, InterpolationMode.Default, tilt, pickPoints, SmoothingMode.None);
        }

        [Fact]
        public void RiggingLoadSplitsOverPickPointsAndGrowsWithTheArray()
        {
            var single = Calculate(6, 0, ResolutionLevel.Low);
            var dual = Calculate(6, 0, ResolutionLevel.High);
            Assert.Equal(single.Y, dual.Y + dual.Z, 9);
            Assert.True(dual.Y > 0 && dual.Z > 0);
            // Aiming the array further down hangs its weight further back, onto the rear pick point.
            Assert.True(Calculate(6, -10, ResolutionLevel.High).Z > dual.Z);
            Assert.True(Calculate(12, 0, ResolutionLevel.Low).X < single.X);

            Assert.Throws<ArgumentException>(() => SplayCalculator.Calculate(new[] { "HDL50-A", "HDL50-A" }, new[] { 1.0 }, InterpolationMode.Default, 0, ResolutionLevel.Low, SmoothingMode.None));
            Assert.Throws<ArgumentException>(() => Calculate(1, 0, ResolutionLevel.Low));
            Assert.Throws<ArgumentException>(() => SplayCalculator.Calculate(new[] { "HDL50-A", "other" }, new[] { 1.0, 2.0 }, InterpolationMode.Default, 0, ResolutionLevel.Low, SmoothingMode.None));
        }

        private class Element : IElement
        {
            public string TypeId => "HDL50-A";
            public string Label => TypeId;
            public bool HasAcousticSource => true;
            public BRASATRA.Plugin.LineArrayMechanics.Angle AngleToNextElement => new BRASATRA.Plugin.LineArrayMechanics.Angle("", 0.05);
            public event Action AngleChanged;
        }

        private class Model : ILineArrayMechanics, ILineArraySuspension, IPositionOrientation, IUnitSystem, IUnit
        {
            public bool IsFlown { get; set; } = true;
            public IEnumerable<IElement> Elements { get; } = Enumerable.Range(0, 5).Select(i => new Element()).ToList();
            public IEnumerable<Pinpoint> SelectedPinpoints { get; set; } = new[] { new Pinpoint(1, "1-2A"), new Pinpoint(2, "22-23B") };
            public BRASATRA.Plugin.PositionOrientation.Vector Position { get; set; }
            public Quaternion Orientation { get; set; } = new Quaternion(1, 0, 0, 0);
            public BRASATRA.Plugin.PositionOrientation.Vector Up => new BRASATRA.Plugin.PositionOrientation.Vector(0, 0, 1);
            public BRASATRA.Plugin.PositionOrientation.Vector Front => new BRASATRA.Plugin.PositionOrientation.Vector(1, 0, 0);
            public IUnit CurrentDefaultMass => this;
            public IUnit CurrentDefaultLength => this;
            public IUnit CurrentDefaultArea => this;
            public IUnit CurrentDefaultVolume => this;
            public IUnit CurrentDefaultPressure => this;
            public IUnit CurrentDefaultTemperature => this;
            public IUnit CurrentDefaultSpeed => this;
            public IUnit CurrentDefaultForce => this;
            public UnitSystem CurrentSystem => UnitSystem.MetricSi;
            public string Symbol => "kg";
            public double ConvertToSI(double value) => value;
            public double ConvertFromSI(double value) => value;
            public string ToFormattedUnitString(double value) => value.ToString("0.0");
            public double? TryParseToSI(string text) => double.Parse(text);
            public event Action ElementsChanged, IsFlownChanged, SelectedPinpointsChanged, PositionChanged, OrientationChanged, Changed;
            public void RaiseSelection() => SelectedPinpointsChanged();
            public void RaiseFlown() => IsFlownChanged();
        }

        internal class QueuedContext : SynchronizationContext
        {
            public readonly System.Collections.Concurrent.BlockingCollection<Action> Posted = new System.Collections.Concurrent.BlockingCollection<Action>();
            public override void Post(SendOrPostCallback d, object state) => Posted.Add(() => d(state));
        }

        [Fact]
        public void PluginReportsSafetyAndLoadsForTheSelectedPinpoints()
        {
            var plugin = new StaticCalculationPluginComposer();
            var model = new Model();
            Assert.Throws<InvalidOperationException>(() => plugin.GetModel<INotifications>());
            plugin.InjectModel<IUnitSystem>(model);
            plugin.InjectModel<IPositionOrientation>(model);
            plugin.InjectModel<ILineArrayMechanics>(model);
            // Three of the four dependencies are still too few.
            Assert.Throws<InvalidOperationException>(() => plugin.GetModel<INotifications>());
            var ui = new QueuedContext();
            SynchronizationContext.SetSynchronizationContext(ui);
            plugin.InjectModel<ILineArraySuspension>(model);
            var notifications = plugin.GetModel<INotifications>();
            Assert.True(ui.Posted.TryTake(out Action showResult, 10000));
            showResult();
            Assert.Equal(Resources.Disclaimer, notifications.Items.Last().Message);

            var expected = SplayCalculator.Calculate(Enumerable.Repeat("HDL50-A", 4), Enumerable.Repeat(0.05 * 180 / Math.PI, 4), InterpolationMode.Default, 0, ResolutionLevel.High, SmoothingMode.None);
            var items = notifications.Items.ToList();
            Assert.Equal(4, items.Count);
            Assert.Contains(Math.Round(expected.X, 2).ToString("0.00"), items[0].Message);
            Assert.Equal(string.Format(Resources.FrontLoadFormat, expected.Y.ToString("0.0"), "kg"), items[1].Message);
            Assert.Equal(string.Format(Resources.RearLoadFormat, expected.Z.ToString("0.0"), "kg"), items[2].Message);
            Assert.All(items.Skip(1), i => Assert.Equal(Severity.Info, i.Severity));

            model.SelectedPinpoints = new[] { new Pinpoint(1, "1-2A"), new Pinpoint(3, "5-6A") };
            model.RaiseSelection();
            Assert.Equal(Severity.Warning, notifications.Items.Single().Severity);
            Assert.Equal(Resources.InvalidPinpointConfiguration, notifications.Items.Single().Message);
        }

        // The array is taken down after its calculation finished but before the result reached the UI thread: the
        // list stays empty instead of showing the old safety factor.
        [Fact]
        public void ArrayTakenDownBeforeTheResultIsShownKeepsTheListEmpty()
        {
            var plugin = new StaticCalculationPluginComposer();
            var model = new Model();
            plugin.InjectModel<IUnitSystem>(model);
            plugin.InjectModel<IPositionOrientation>(model);
            plugin.InjectModel<ILineArrayMechanics>(model);
            var ui = new QueuedContext();
            SynchronizationContext.SetSynchronizationContext(ui);
            plugin.InjectModel<ILineArraySuspension>(model);
            Assert.True(ui.Posted.TryTake(out Action showResult, 10000));

            model.IsFlown = false;
            model.RaiseFlown();
            showResult();
            Assert.Empty(plugin.GetModel<INotifications>().Items);
        }
    }
}
