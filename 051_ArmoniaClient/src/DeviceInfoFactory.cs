/*
 * Builds the placeholder DeviceInfo used as the starting connection target: an unknown DSP with id
 * 0.
 */
using PowersoftSDK.Audio.Common.WCFService.DataContracts.ProcessingConfiguration;

namespace ArmoniaClient
{
	static class DeviceInfoFactory
	{
		public static DeviceInfo CreateDefaultDeviceInfo()
		{
			return new DeviceInfo
			{
				Description = "",
				Label = "Unknown Device",
				SubDevice = null,
				Type = DeviceType.DSP,
				Id = 0
			};
		}
	}
}
