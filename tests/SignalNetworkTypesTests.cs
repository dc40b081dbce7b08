using System;
using System.Numerics;
using s4lo;
using Signals;
using Xunit;

namespace Tests
{
    public class SignalNetworkTypesTests
    {
        [Fact]
        public void ResamplerInterpolatesMagnitudeAndHoldsTheEdgesOnTheTargetGrid()
        {
            var source = new TransferFunction(new SignalContext(new[] { 100.0, 1000.0 }));
            source[0] = Complex.FromPolarCoordinates(2.0, 0.2);
            source[1] = Complex.FromPolarCoordinates(4.0, 0.6);
            var target = new SignalContext(new[] { 50.0, 100.0, 550.0, 1000.0, 2000.0 });

            var result = new TransferFunctionResampler(new Extrapolator()).Resample(source, target, out _);

            Assert.Equal(target.Count, result.Length);
            foreach (var (index, expected) in new[] { (0, source[0]), (1, source[0]), (3, source[1]), (4, source[1]) })
            {
                Assert.Equal(expected.Magnitude, result[index].Magnitude, 9);
                Assert.Equal(expected.Phase, result[index].Phase, 9);
            }
            Assert.Equal((source[0].Magnitude + source[1].Magnitude) / 2, result[2].Magnitude, 9);
            Assert.Equal((source[0].Phase + source[1].Phase) / 2, result[2].Phase, 9);
        }

        [Fact]
        public void StoreContainsOnlyPathsAnObjectWasWrittenUnder()
        {
            var store = new BinaryStore();
            ColorServices.Write((IColorWriter)null, store, "Filters", new SaveState());
            ColorServices.Write(new SampleRate(48000), store, "Rate", new SaveState());

            Assert.True(ColorServices.Contains(store, "Filters"));
            Assert.True(ColorServices.Contains(store, "Rate"));
            Assert.False(ColorServices.Contains(store, "OutputFilter"));
        }
    }
}
