/*
 * Creates input and output schema records, either one from a label and an id, or as a numbered
 * array. In the array, element i gets id i and the label with i appended. The long and int
 * overloads are picked by argument type, so a plain int literal calls the array form.
 */
using PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema;

namespace ArmoniaClient
{
	public static class InputSchemaFactory
	{
		public static InputSchema CreateInputSchema(string label, long id)
		{
			return new InputSchema { Id = id, Name = label };
		}

		public static InputSchema[] CreateInputSchema(string label, int count)
		{
			InputSchema[] schema_inputs = new InputSchema[count];
			for (int i = 0; i < count; i++)
			{
				// The cast to long selects the single-record overload. For example, label "In"
				// with count 3 gives In0, In1 and In2 with ids 0, 1 and 2. A count of 0 yields an
				// empty array, and a negative count throws.
				schema_inputs[i] = CreateInputSchema(label + i, (long)i);
			}
			return schema_inputs;
		}

	}

	public class OutputSchemaFactory
	{
		public static PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema.OutputSchema
			CreateOutputSchema(string label, long id)
		{
			return new PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema.OutputSchema { Id = id, Name = label };
		}

		public static PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema.OutputSchema[]
			CreateOutputSchema(string label, int count)
		{
			PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema.OutputSchema[] schema_outputs = new PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema.OutputSchema[count];
			for (int i = 0; i < count; i++)
			{
				// Mirrors the input factory: the cast to long avoids calling this array overload
				// recursively.
				schema_outputs[i] = CreateOutputSchema(label + i, (long)i);
			}
			return schema_outputs;
		}
	}
}
