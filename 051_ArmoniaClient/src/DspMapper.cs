/*
 * Builds a DSP from a DSPSchema by giving every input the same number of consecutive outputs. That
 * number is the even split, clamped to the schema's min and max per input and to at least 1.
 * Inputs left without a full block are skipped. Each DSP takes its id from a shared counter that
 * starts at a random value.
 */
using System;
using PowersoftSDK.Audio.Common.WCFService.DataContracts.ProcessingConfiguration;
using PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema;
using System.Collections.Generic;
using System.Linq;

namespace ArmoniaClient
{
	static class DspMapper
	{
		/// <summary>
		/// Starts somewhere in [10,000,000, 2,000,000,000) and goes up by one for each mapped DSP,
		/// so DSPs mapped in one process get distinct ids.
		/// </summary>
		static long _uniqueId = new Random().Next(10000000, 2000000000);

		public static DSP MapDsp(DSPSchema ds)
		{
			var inputChannels = new List<InputChannel>();

			var outputSchemas = new List<OutputSchema>(ds.Outputs);
			// Inputs must be non-empty, or this division throws. For example, 5 outputs and 2
			// inputs give 2 per input, so outputs 0–1 and 2–3 are used and output 4 is left over.
			int outputsPerInput = (ds.Outputs.Count() / ds.Inputs.Count());
			outputsPerInput = Math.Max(outputsPerInput, ds.MinOutputsPerInput);
			outputsPerInput = Math.Min(outputsPerInput, ds.MaxOutputsPerInput);
			outputsPerInput = Math.Max(1, outputsPerInput);
			
			int usedOutputSchems = 0;
			foreach (InputSchema input in ds.Inputs)
			{
				// Stops at the first input that cannot get a full block, so it and all later
				// inputs are left out of the DSP.
				if(outputSchemas.Count - usedOutputSchems < outputsPerInput)
				{
					break;
				}
				inputChannels.Add(InputChannelMapper.MapInputChannel(input, outputSchemas.GetRange(usedOutputSchems, outputsPerInput).ToArray(), ds.InputChannels, ds.OutputChannels));
				usedOutputSchems += outputsPerInput;
			}
			return new DSP
			{
				DSPType = ds.DSPType,
				Label = "Instance of: " + ds.DSPType.UniqueTypeName,
				UniqueId = _uniqueId++,
				Inputs = inputChannels.ToArray()
			};
		}
	}
}
