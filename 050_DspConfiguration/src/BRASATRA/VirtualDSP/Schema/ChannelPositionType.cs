/*
 * Channel position kinds, with Free as zero, then fixed and range kinds.
 */
namespace BRASATRA.VirtualDSP.Schema {
	internal enum ChannelPositionType {
		Free = 0,
		FixedFromBegin, 
		FixedFromEnd,
		RangeFromBegin,
		RangeFromEnd
	}
}
