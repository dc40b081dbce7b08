/*
 * The two kinds of FIR limit: List and Range.
 */
namespace BRASATRA.VirtualDSP.Schema {
	internal enum FIRLimitType {
		List,
		Range
	}
}
