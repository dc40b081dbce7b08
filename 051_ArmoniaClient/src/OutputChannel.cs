/*
 * Maps one output schema plus the shared output channel schema to an OutputChannel. It combines
 * processing defaults from ChannelMapper with an info record holding the schema's id and name and
 * a placeholder connected device.
 */
using PowersoftSDK.Audio.Common.WCFService.DataContracts.ProcessingConfiguration;
using PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema;

namespace ArmoniaClient
{
	static class OutputChannelMapper
	{
		public static OutputChannel MapOutputChannel(ChannelSchema channelSchema, OutputSchema outputSchema)
		{
			return new OutputChannel
			{
				Channel = ChannelMapper.MapChannel(channelSchema),
				Info = OutputInfoMapper.MapOutputInfo(outputSchema)
			};
		}
	}

	static class OutputInfoMapper
	{
		public static OutputInfo MapOutputInfo(OutputSchema outputSchema)
		{
			return new OutputInfo
			{
				OutputSchemaId = outputSchema.Id,
				Label = outputSchema.Name,
				ConnectedTo = DeviceInfoFactory.CreateDefaultDeviceInfo()
			};
		}
		
	}
}
