/*
 * Copies per-channel settings from an s4vd ChannelInfo onto an already-mapped DSP. It sets the
 * label and id first, then for each flat channel index writes FIR bypass, taps and signed delay to
 * the matching output channel. Flat indices walk the inputs in order, so the channel count must
 * equal the total number of outputs across all inputs, or the method throws before changing any
 * channel.
 */
using System;
using System.Linq;
using PowersoftSDK.Audio.Common.WCFService.DataContracts.ProcessingConfiguration;
using s4vd;

namespace ArmoniaClient
{
	class DspChannelLinker
	{
		public static void ApplyChannelSettings(s4vd.ChannelInfo func, DSP dsp)
		{
			dsp.Label = func.Label;
			dsp.UniqueId = func.Id;

			if (func.ChannelCount != dsp.Inputs.Select(x => x.OutputChannels.Length).Sum())
			{
				throw new Exception("Missmatch in channel count: " + func.ChannelCount + " != " + dsp.Inputs.Select(x => x.OutputChannels.Length).Sum());
			}

			for (int i = 0; i < func.ChannelCount; i++)
			{
				ChannelParameters ch = func.getChannel(i);
				FirSettings fp = ch.getParam(DSPParams.FIR);
				DelaySettings dp = ch.getParam(DSPParams.DELAY);

				//find correct in/out pair

				int bestInput = 0;
				int outputIdx = i;
				// Converts the flat index into an input and an output within it. For example, with
				// inputs of 2 and 3 outputs and i = 3, subtracting 2 moves to input 1 with output
				// 1.
				while (dsp.Inputs[bestInput].OutputChannels.Length <= outputIdx)
				{
					outputIdx -= dsp.Inputs[bestInput].OutputChannels.Length;
					bestInput++;
				}

				// FIR on this output must already exist, and Enabled is the inverse of the source
				// Bypass flag.
				dsp.Inputs[bestInput].OutputChannels[outputIdx].Channel.FIR.Enabled = !fp.Bypass;
				dsp.Inputs[bestInput].OutputChannels[outputIdx].Channel.Delay = dp.signedMS;

				// Copies the taps into a new array, so the DSP does not hold the source's tap
				// array.
				double[] taps = new double[fp.Taps.Length];
				for (int x = 0; x < fp.Taps.Length; x++)
				{
					taps[x] = fp.Taps[x];
				}

				dsp.Inputs[bestInput].OutputChannels[outputIdx].Channel.FIR.Taps = taps;
			}
		}
	}
}
