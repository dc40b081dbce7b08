/*
 * Builds one InputChannel. Its info comes from the input schema and its own chain from the shared
 * input channel schema. It also gets one OutputChannel per given output schema, each mapped from
 * the shared output channel schema. As a result, every output starts with the same processing
 * defaults and differs only in id and label.
 */
using PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema;
using PowersoftSDK.Audio.Common.WCFService.DataContracts.ProcessingConfiguration;
using System.Linq;

namespace ArmoniaClient
{
	static class InputChannelMapper
	{
		public static InputChannel MapInputChannel(InputSchema inputSchema, OutputSchema[] outputSchemas, ChannelSchema inputChannelSchema, ChannelSchema outputChannelSchema)
		{
			return new InputChannel
			{
				Info = InputInfoMapper.MapInputInfo(inputSchema),
				InputCh = ChannelMapper.MapChannel(inputChannelSchema),
				OutputChannels = outputSchemas.Cast<OutputSchema>().Select(o =>
				{
					return OutputChannelMapper.MapOutputChannel(outputChannelSchema, o);
				}).ToArray()
			};
		}
	}

	class InputInfoMapper
	{
		/// <summary>
		/// The input starts connected to the placeholder unknown device rather than to any real
		/// one.
		/// </summary>
		public static InputInfo MapInputInfo(InputSchema inputSchema)
		{
			return new InputInfo
			{
				InputSchemaId = inputSchema.Id,
				Label = inputSchema.Name,
				ConnectedTo = DeviceInfoFactory.CreateDefaultDeviceInfo()
			};
		}
	}
}
