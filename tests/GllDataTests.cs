using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using S4.Core.Data.Objects;
using s4sogll;
using Xunit;

namespace Tests
{
    public class GllDataTests
    {
        [Fact]
        public void ProjectStoreFollowsItsElementsByType()
        {
            var project = new LinearrayBlock(new byte[] { 1, 2 }).CreateSource();
            var first = new TimedSample();
            project.Parameters.Add(first, new SourcePlacement());
            ObservableStore<TimedSample> samples = project.Parameters.GetCollection<TimedSample>();
            var added = new List<TimedSample>();
            var removed = new List<TimedSample>();
            var changed = new List<string>();
            samples.ItemsAdded += items => added.AddRange(items);
            samples.ItemsRemoved += items => removed.AddRange(items);
            samples.ItemsChanged += changes => changed.AddRange(changes.Select(change => change.Item2.PropertyName));

            var second = new TimedSample();
            project.Parameters.Add(second, new SourcePlacement());
            first.SplayAngleRad = 0.1;
            project.Parameters.Remove(first);
            first.SplayAngleRad = 0.2;

            Assert.Equal(new[] { second }, added);
            Assert.Equal(new[] { first }, removed);
            Assert.Equal(new[] { nameof(TimedSample.SplayAngleRad) }, changed);
            Assert.Equal(new[] { second }, samples.GetItems());
            Assert.Same(samples, project.Parameters.GetCollection<TimedSample>());
        }

        [Fact]
        public void SamplesTellWhatMovedAndSourcesOwnTheirBytes()
        {
            var sample = new TimedSample();
            var kinds = new List<psbi>();
            sample.webb += kinds.Add;
            sample.SplayAngleRad = 0.5;
            sample.SplayAngleRad = 0.5;
            Assert.Equal(new[] { psbi.bolh }, kinds.ToArray());

            byte[] data = { 7 };
            var block = new EngineHandle(data);
            LoudspeakerSource one = block.CreateSource();
            one.Data[0] = 9;
            Assert.Equal(7, block.CreateSource().Data[0]);
        }
    }
}
