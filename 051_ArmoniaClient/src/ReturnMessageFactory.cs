/*
 * Packs an error code, severity level and message text into an SDK ReturnMessage in a single call.
 */
using PowersoftSDK.Audio.Common.WCFService.Common;

namespace ArmoniaClient
{
	public static class ReturnMessageFactory
	{
		public static ReturnMessage CreateReturnMessage(ErrorCode code, ErrorLevel level, string msg)
		{
			return new PowersoftSDK.Audio.Common.WCFService.Common.ReturnMessage
			{
				Code = code,
				Level = level,
				Message = msg
			};
		}
	}
}
