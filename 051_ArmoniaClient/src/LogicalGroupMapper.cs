/*
 * Wraps DSP schemas into a LogicalProcessingGroup with the given label and id. Each schema is
 * mapped through DspMapper, which gives every DSP its own id from a shared counter, independent of
 * the group id.
 */
using PowersoftSDK.Audio.Common.WCFService.DataContracts.ProcessingConfiguration;
using PowersoftSDK.Audio.Common.WCFService.DataContracts.Schema;
using System.Collections.Generic;
using System.Linq;

namespace ArmoniaClient
{
	public static class LogicalGroupMapper
	{
		public static LogicalProcessingGroup CreateLogicalGroup(string label, long id, IEnumerable<DSPSchema> schemas)
		{
			return new LogicalProcessingGroup
			{
				UniqueId = id,
				Label = label,
				DSPs = schemas.Cast<DSPSchema>()
				.Select(s =>
				{
					return DspMapper.MapDsp(s);
				}).ToArray()
			};
		}
	}
}
