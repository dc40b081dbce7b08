using System;
using System.IO;
using s3;
using Xunit;

namespace Tests
{
    public class DspTests
    {
        private class Cubic : IScalarFunction
        {
            public double Evaluate(double x) { return x * x * x - 2 * x; }
        }

        private static double Db(Complex value) { return 20 * Math.Log10(value.Magnitude); }

        [Theory]
        [InlineData(16)] // power of two: the fast transform
        [InlineData(15)] // odd length: the direct transform
        public void FftOfSignalAndBackGivesTheSignal(int length)
        {
            var samples = new double[length];
            for (int i = 0; i < length; i++)
                samples[i] = Math.Cos(2 * Math.PI * 3 * i / length) + 0.25;
            var signal = new SignalData(SignalData.SignalDomain.Frequency, false, (double[])samples.Clone(), null, length % 2 == 0, 48000);

            Assert.Equal(ParseMode.Strict, WaveformFactory.ConvertToSampled(ref signal, out _));
            signal.Extract(out double[] re, out double[] im);
            Assert.Equal(length / 2 + 1, re.Length);
            Assert.Equal(0.25 * length, re[0], 9);
            Assert.Equal(length / 2.0, Math.Sqrt(re[3] * re[3] + im[3] * im[3]), 9);

            Assert.Equal(ParseMode.Strict, WaveformFactory.ConvertToSpectral(ref signal, out _));
            signal.Extract(out double[] back, out _);
            Assert.Equal(length, back.Length);
            for (int i = 0; i < length; i++)
                Assert.Equal(samples[i], back[i], 9);
        }

        [Fact]
        public void FftOfASingleSampleAndBackGivesTheSample()
        {
            var signal = new SignalData(SignalData.SignalDomain.Frequency, false, new[] { 0.5 }, null, false, 48000);
            Assert.Equal(ParseMode.Strict, WaveformFactory.ConvertToSampled(ref signal, out _));
            Assert.Equal(ParseMode.Strict, WaveformFactory.ConvertToSpectral(ref signal, out _));
            signal.Extract(out double[] back, out _);
            Assert.Equal(new[] { 0.5 }, back);
        }

        [Fact]
        public void EachFilterKindHasItsResponseAtTheCutoff()
        {
            double fc = 1000;
            var at = new[] { fc / 20, fc, fc * 20 };
            Func<FilterType, FilterShape, int, double, FilterAlignment, Complex[]> design = (type, shape, order, gain, alignment) =>
            {
                new FilterDesign(type, shape, order, 1.5, gain, alignment, fc).ComputeFilter(at, out Complex[] r);
                return r;
            };

            var lp = design(FilterType.LowPass, FilterShape.Butterworth, 4, 0, FilterAlignment.Minus3dB);
            Assert.Equal(10 * Math.Log10(0.5), Db(lp[1]), 6);
            Assert.Equal(0, Db(lp[0]), 3);
            Assert.True(Db(lp[2]) < -100);
            var hp = design(FilterType.HighPass, FilterShape.Butterworth, 4, 0, FilterAlignment.Minus3dB);
            Assert.Equal(10 * Math.Log10(0.5), Db(hp[1]), 6);
            Assert.True(Db(hp[0]) < -100);
            Assert.Equal(20 * Math.Log10(0.5), Db(design(FilterType.LowPass, FilterShape.LinkwitzRiley, 4, 0, FilterAlignment.Minus6dB)[1]), 6);
            Assert.Equal(10 * Math.Log10(0.5), Db(design(FilterType.LowPass, FilterShape.Bessel, 4, 0, FilterAlignment.Minus3dB)[1]), 2);
            foreach (var value in design(FilterType.AllPass, FilterShape.Butterworth, 2, 0, FilterAlignment.Minus3dB))
                Assert.Equal(1, value.Magnitude, 9);
            var peak = design(FilterType.Peak, FilterShape.Biquad, 2, 6, FilterAlignment.None);
            Assert.Equal(6, Db(peak[1]), 6);
            Assert.Equal(0, Db(peak[0]), 1);
            var cut = design(FilterType.PeakSymmetric, FilterShape.Biquad, 2, -6, FilterAlignment.None);
            Assert.Equal(-6, Db(cut[1]), 6);
            var shelf = design(FilterType.LowShelf, FilterShape.Biquad, 1, 6, FilterAlignment.None);
            Assert.Equal(6, Db(shelf[0]), 1);
            Assert.Equal(0, Db(shelf[2]), 1);
        }

        [Fact]
        public void ChannelRendersItsFilterResponseOnTheBands()
        {
            var scale = LogScaleFactory.Create(LogScaleFactory.LogResolution.Octave);
            var channel = new MixerChannel();
            var filter = new SpectrumFilter { Buffer = new FilterDesign(FilterType.Peak, FilterShape.Biquad, 2, 1, 6, FilterAlignment.None, scale.FrequencyOfBand(5)) };
            channel.Filters.Add(filter);
            channel.Render(scale).ExtractCartesian(out _, out double[] levels, out _, out _);
            filter.Buffer.ComputeFilter(scale.GetCenterFrequencies(), out Complex[] expected);
            for (int band = 0; band < scale.BandCount; band++)
                Assert.Equal(expected[band].Decibels, levels[band], 0.05); // levels are kept in steps of 0.05 dB

            filter.IsBypassed = true;
            Assert.True(filter.IsPassing(true) && channel.IsSilent(true));
            channel.Render(scale).ExtractCartesian(out _, out levels, out _, out _);
            Assert.All(levels, level => Assert.Equal(0, level));
        }

        [Fact]
        public void FilterDesignRefusesAnAlignmentItsShapeLacks()
        {
            var design = new FilterDesign(FilterType.LowPass, FilterShape.Butterworth, 4, 1, 0, FilterAlignment.Minus3dB, 1000);
            Assert.Throws<ArgumentException>(() => design.SetShape(FilterAlignment.Minus6dB));
            design.SetApproximation(FilterType.Peak);
            Assert.Equal(FilterShape.Biquad, design.Shape);
            Assert.Equal(2, design.Order);
            Assert.Throws<Exception>(() => LogScaleFactory.Create((LogScaleFactory.LogResolution)7));
        }

        [Fact]
        public void FilterBankRoundTripsThroughAGfbFile()
        {
            var channel = new MixerChannel { Gain = -3.5, Balance = 0.002, IsLooping = true, UseFinish = true };
            var design = new SpectrumFilter { Buffer = new FilterDesign(FilterType.HighPass, FilterShape.LinkwitzRiley, 4, 1, 0, FilterAlignment.Minus6dB, 120), Caption = "HP", Name = "high", Gain = 1.25, Delay = 0.001 };
            var curve = new ResponseGenerator { Name = "curve", IsBypassed = true };
            var bands = curve.Curve.Frequencies;
            var magnitudes = new double[bands.BandCount];
            var phases = new double[bands.BandCount];
            for (int i = 0; i < magnitudes.Length; i++) { magnitudes[i] = i % 7 - 3; phases[i] = 0.5; }
            curve.Curve.AssignCartesian(bands, magnitudes, phases, 0);
            var fir = new CompositeFilter { Name = "fir", State = new SignalData(SignalData.SignalDomain.Time, true, new[] { 1.0, 0.5, 0.25 }, new[] { 0.0, 0.1, 0.0 }, true, 48000) };
            channel.Filters.Add(design);
            channel.Filters.Add(curve);
            channel.Filters.Add(fir);
            string path = Path.GetTempFileName();
            try
            {
                Assert.Equal(ParseMode.Strict, GfbFileCodec.SaveFilterBank(path, channel));
                Assert.Equal(ParseMode.Strict, GfbFileCodec.LoadFilterBank(path, out MixerChannel loaded, out ConfigEntry entry));
                Assert.True(GfbFileCodec.MatchesFileBytes(loaded, path));
                Assert.Equal(new[] { channel.Gain, channel.Balance }, new[] { loaded.Gain, loaded.Balance });
                Assert.True(loaded.IsLooping && loaded.UseFinish);
                Assert.Equal(3, loaded.Filters.Count);
                var back = (SpectrumFilter)loaded.Filters[0];
                Assert.Equal(new object[] { "HP", "high", 1.25, 0.001, FilterType.HighPass, FilterShape.LinkwitzRiley, 4, 120.0, FilterAlignment.Minus6dB },
                    new object[] { back.Caption, back.Name, back.Gain, back.Delay, back.Buffer.Type, back.Buffer.Shape, back.Buffer.Order, back.Buffer.Frequency, back.Buffer.Alignment });
                Assert.True(loaded.Filters[1].IsBypassed);
                ((ResponseGenerator)loaded.Filters[1]).Curve.ExtractCartesian(out _, out double[] levels, out _, out _);
                Assert.Equal(magnitudes, levels);
                ((CompositeFilter)loaded.Filters[2]).State.Extract(out double[] re, out _);
                Assert.Equal(new[] { 1.0, 0.5, 0.25 }, re);

                File.WriteAllText(path, "GFB\r\nFormat, \"Other\"\r\n");
                Assert.Equal(ParseMode.Lenient, GfbFileCodec.LoadFilterBank(path, out loaded, out entry));
                Assert.Null(loaded);
                Assert.Contains("General Lspk", entry.Value);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void FilterChainRoundTripsInBinaryWithEachKind()
        {
            var chain = new ItemCollection();
            chain.Add(new SpectrumFilter { Name = "a" });
            var curve = new ResponseGenerator { Name = "b" };
            var bands = curve.Curve.Frequencies;
            var magnitudes = new double[bands.BandCount];
            for (int i = 0; i < magnitudes.Length; i++)
                magnitudes[i] = i % 5 == 0 ? -120 + i : 0.05 * i; // small steps and jumps past the packed codes
            curve.Curve.AssignCartesian(bands, magnitudes, new double[bands.BandCount], 0);
            chain.Add(curve);
            chain.Add(new CompositeFilter { Name = "c" });
            var buffer = new BufferWriter();
            chain.Write(buffer);
            buffer.SetPosition(0);
            var loaded = new ItemCollection();
            Assert.Equal(0, loaded.Read(buffer));
            Assert.Equal(new[] { typeof(SpectrumFilter), typeof(ResponseGenerator), typeof(CompositeFilter) }, new[] { loaded[0].GetType(), loaded[1].GetType(), loaded[2].GetType() });
            Assert.Equal("c", loaded[2].Name);
            ((ResponseGenerator)loaded[1]).Curve.ExtractCartesian(out _, out double[] levels, out _, out _);
            for (int i = 0; i < magnitudes.Length; i++)
                Assert.Equal(magnitudes[i], levels[i], 0.025);

            var broken = new BufferWriter();
            broken.WriteInt32(0);
            broken.SetPosition(0);
            Assert.Equal(-1, new ItemCollection().Read(broken));
        }

        [Fact]
        public void PackedArraysWhoseCountExceedsTheirDataAreRejected()
        {
            var scale = LogScaleFactory.Create(LogScaleFactory.LogResolution.Octave);
            var axis = new BufferWriter();
            scale.Write(axis);
            var response = new BufferWriter();
            new FrequencyResponse(scale).Write(response);
            response.SetPosition(8 + axis.ToBytes().Length + 4); // the magnitudes' original count
            response.WriteInt32(1000000);
            response.SetPosition(0);
            Assert.Equal(-1, new FrequencyResponse(scale).Read(response));

            var format = new Waveform.SampleFormat(Waveform.SampleType.Int16);
            var samples = new BufferWriter();
            new Waveform(format, 4).Write(samples);
            samples.SetPosition(12); // the sample count
            samples.WriteInt32(1000000);
            samples.SetPosition(0);
            Assert.Equal(-1, new Waveform(format, 0).Read(samples));
        }

        [Fact]
        public void AirAbsorptionFollowsTemperatureAndHumidity()
        {
            var scale = LogScaleFactory.Create(LogScaleFactory.LogResolution.Octave);
            var air = new AirMedium(new AtmosphereState(), scale) { Temperature = 10, Humidity = 30, Pressure = 101325 };
            for (int band = 0; band < scale.BandCount; band++)
                Assert.Equal(AtmosphereState.ComputeAbsorption(1, 10, 101325, 30, scale.FrequencyOfBand(band)), air.AbsorptionAt(band));
            Assert.True(air.AbsorptionAt(9) > air.AbsorptionAt(5) && air.AbsorptionAt(5) > air.AbsorptionAt(0));
            double dry = air.AbsorptionAt(8);
            air.Humidity = 80;
            Assert.NotEqual(dry, air.AbsorptionAt(8));
            Assert.Equal(AirMedium.ComputeSoundSpeed(10), air.SoundSpeed);
        }

        [Fact]
        public void SoundSpeedFollowsTheTemperatureBackToItsStart()
        {
            var air = new AirMedium(new AtmosphereState(), LogScaleFactory.Create(LogScaleFactory.LogResolution.Octave));
            double start = air.Temperature;
            air.Temperature = start + 15;
            Assert.Equal(AirMedium.ComputeSoundSpeed(start + 15), air.SoundSpeed);
            air.Temperature = start;
            Assert.Equal(AirMedium.ComputeSoundSpeed(start), air.SoundSpeed);
        }

        [Fact]
        public void ReverberantTailSumsLikeTheImpulsesItIsMadeOf()
        {
            // A tail of T = 0.5 s from 50 ms on, beside the same decay cut into 2 ms impulses.
            int count = 1000;
            double step = 0.002, decay = 13.8 / 0.5;
            var delays = new double[count + 1];
            var levels = new double[count + 1, 21];
            var times = new double[21];
            var energies = new double[21];
            for (int i = 1; i <= count; i++)
            {
                delays[i] = 0.05 + (i - 0.5) * step;
                double energy = Math.Exp(-decay * (i - 1) * step) - Math.Exp(-decay * i * step);
                for (int band = 0; band < 21; band++)
                    levels[i, band] = 10 * Math.Log10(energy);
            }
            for (int band = 0; band < 21; band++) { times[band] = 0.5; energies[band] = 1; }
            AcousticMath.ComputeImpulseResponseMatrix(new[] { 0.0 }, new double[1, 21], 0.05, times, energies, out double[,] tail);
            AcousticMath.ComputeImpulseResponseMatrix(delays, levels, 0.05, new double[21], new double[21], out double[,] impulses);
            for (int modulation = 0; modulation < 14; modulation++)
                Assert.Equal(impulses[3, modulation], tail[3, modulation], 0.002);
        }

        [Fact]
        public void OctaveBandsWithAWeightingApplyThresholdAndMasking()
        {
            var scale = LogScaleFactory.Create(LogScaleFactory.LogResolution.Octave);
            Assert.Equal(10, scale.BandCount);
            for (int band = 1; band < scale.BandCount; band++)
                Assert.Equal(2 * scale.FrequencyOfBand(band - 1), scale.FrequencyOfBand(band), 9);
            Assert.Equal(3, scale.IndexOfFrequency(250));

            var quiet = new[] { 46.0, 27, 12, 6.5, 7.5, 8, 12 };
            var factors = AcousticMath.ComputeWeightingCurve(quiet, AcousticMath.WeightingCurve.CurveA);
            Assert.Equal(0.5, factors[0], 12);
            var louder = (double[])quiet.Clone();
            louder[2] += 60;
            var masked = AcousticMath.ComputeWeightingCurve(louder, AcousticMath.WeightingCurve.CurveA);
            Assert.True(masked[3] < factors[3]);
            Assert.True(masked[2] > factors[2]);
        }

        [Fact]
        public void SplineAndQuadratureAreExactForCubics()
        {
            var f = new Cubic();
            double[] x = { -1, -0.2, 0.5, 1.1, 2 };
            var y = Array.ConvertAll(x, f.Evaluate);
            var spline = new CubicSpline(x.Length, ref x, ref y, 3 * 1 - 2, 3 * 4 - 2, -1e9, 1e9);
            foreach (double at in new[] { -0.7, 0.1, 0.8, 1.7 })
                Assert.Equal(f.Evaluate(at), spline.Evaluate(at), 9);

            double exact = (Math.Pow(2, 4) - 1) / 4 - (4 - 1);
            Assert.Equal(exact, new Integrator(f, new GaussLegendre3()).Integrate(1, 2), 6); // nodes are tabled to 8 digits
            Assert.Equal(exact, PiecewiseIntegrator.Average(f, new[] { 1.3, 1.6 }, 1, 2), 6);
            Assert.Throws<ArgumentException>(() => new Integrator(f, new GaussLegendre5()).Integrate(2, 1));
            Assert.Throws<ArgumentNullException>(() => new Integrator(null, new GaussLegendre5()));
        }

        [Fact]
        public void BesselJ0IsTheZerothOrderOnBothBranches()
        {
            Assert.Equal(1, BesselFunctions.BesselJ0(0), 7);
            Assert.Equal(0.7651976866, BesselFunctions.BesselJ0(1), 7);
            Assert.Equal(-0.2459357645, BesselFunctions.BesselJ0(-10), 7);
        }

        // The legend's colour bar is solid: 4 pixels a plot unit, so outlined strips would leave white rows between them.
        [Fact]
        public void ColorLegendPaintsASolidBar()
        {
            using (var bitmap = new System.Drawing.Bitmap(100, 200))
            using (var graphics = System.Drawing.Graphics.FromImage(bitmap))
            using (var font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 8))
            {
                graphics.Clear(System.Drawing.Color.White);
                var canvas = new GdiCanvas(graphics, new LinearMapping(0, 25, 0, 100), new LinearMapping(0, 50, 200, -200));
                new ColorLegend(new ColorScale("lo", "hi", 0, 1) { Start = 0, End = 1 }, font, new Bounds(0, 0, 25, 50), 10).Paint(canvas, null);
                for (int y = 60; y < 140; y++)
                    Assert.NotEqual(System.Drawing.Color.White.ToArgb(), bitmap.GetPixel(20, y).ToArgb());
            }
        }

        [Fact]
        public void AudioFileReaderReportsMissingFilesAndLibrary()
        {
            string path = Path.GetTempFileName();
            try
            {
                Assert.Equal(ParseMode.Lenient, AudioFileReader.LoadFile(path + ".none", AudioFileReader.FileFormat.Wave, out IChannelSource signal, out ConfigEntry error));
                Assert.Equal("Could not find file!", error.Value);
                File.WriteAllBytes(path, new byte[] { 1, 2, 3 });
                Assert.Equal(ParseMode.Lenient, AudioFileReader.LoadFile(path, AudioFileReader.FileFormat.Wave, out signal, out error));
                Assert.Null(signal);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
