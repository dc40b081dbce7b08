/*
 * Turns a ChannelSchema into a Channel configuration by mapping each processing block (delay, FIR,
 * gain, polarity) with its own mapper, chosen by the block's BlockAvailability. Dynamic gives no
 * value, Enabled gives a default starting value, and Disabled gives no value, except for FIR,
 * which still builds taps but marks itself disabled. The schema's first sample rate is used both
 * as the channel rate and for the FIR tap lookup. Any other availability value throws.
 */
using System;
using PowersoftSDK.Audio.Common.WCFService.DataContracts.ProcessingConfiguration;
using PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema;
using System.Linq;

namespace ArmoniaClient
{
	static class ChannelMapper
	{
		public static Channel MapChannel(ChannelSchema ch)
		{
			// SampleRates must have at least one entry, because index 0 is read here and again for
			// the FIR lookup.
			return new Channel
			{
				SampleRateInHz = ch.SampleRates[0],
				Delay = DelayMapper.MapDelay(ch.Delay),
				FIR = FirMapper.MapFir(ch.FIR, ch.SampleRates[0]),
				Gain = GainMapper.MapGain(ch.Gain),
				PolarityInverter = PolarityMapper.MapPolarityInverter(ch.PolarityInverter)
			};
		}
	}

	static class PolarityMapper
	{
		public static bool? MapPolarityInverter(PolarityInverterSchema p)
		{
			switch (p.BlockAvailable)
			{
				case BlockAvailability.Dynamic:
					return null;
				case BlockAvailability.Enabled:
					return true;
				case BlockAvailability.Disabled:
					return null;
				default:
					throw new Exception("Unknown block availability: " + p.BlockAvailable);
			}
		}
	}

	static class GainMapper
	{
		public static double? MapGain(GainSchema g)
		{
			switch (g.BlockAvailable)
			{
				case BlockAvailability.Dynamic:
					return null;
				case BlockAvailability.Enabled:
					 // An enabled gain starts at 95% of the schema maximum. For example, a
					 // MaxFactor of 2.0 gives 1.9.
					 return g.MaxFactor*.95;
				case BlockAvailability.Disabled:
					return null;
				default:
					throw new Exception("Unknown block availability: " + g.BlockAvailable);
			}
		}
	}

	static class FirMapper
	{
		private static double[] createTaps(FIRSchema fs, double sampleRateInHz)
		{
			// Picks the first limit whose sample rate matches the channel rate according to
			// ApproxComparer, and throws if no limit matches.
			var limit = fs.Limits.FirstOrDefault(x => ApproxComparer.CompareApprox(x.SampleRate, sampleRateInHz) == 0);
			if (limit == null) { throw new Exception("Sample rate not supported by DSP."); }

			// The array holds MinTaps entries, all zero except the first, which is set to
			// MaxTapValue, giving a single impulse. A MinTaps of 0 makes the index on the next
			// line throw.
			var taps = new double[limit.MinTaps];
			taps[0] = fs.MaxTapValue;

			return taps;
		}

		public static FIR MapFir(FIRSchema fs, double sampleRateInHz)
		{
			switch (fs.BlockAvailable)
			{
				case BlockAvailability.Dynamic:
					return null;
				case BlockAvailability.Enabled:
					return new FIR { Taps = createTaps(fs, sampleRateInHz), Enabled = true };
				case BlockAvailability.Disabled:
					// Disabled still builds a tap array, so the FIR object exists and its Enabled
					// flag and taps can be set later.
					return new FIR { Taps = createTaps(fs, sampleRateInHz), Enabled = false };
				default:
					throw new Exception("Unknown block availability: " + fs.BlockAvailable);
			}
		}
	}

	static class DelayMapper
	{
		public static double? MapDelay(DelaySchema fs)
		{
			switch (fs.BlockAvailable)
			{
				case BlockAvailability.Dynamic:
					return null;
				case BlockAvailability.Enabled:
					// An enabled delay starts at zero.
					return 0;
				case BlockAvailability.Disabled:
					return null;
				default:
					throw new Exception("Unknown block availability: " + fs.BlockAvailable);
			}
		}
	}
}
