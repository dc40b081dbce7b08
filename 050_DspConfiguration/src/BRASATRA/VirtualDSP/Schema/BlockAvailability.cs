/*
 * How a block's Enabled flag resolves: forced on, user's choice, or forced off.
 */
namespace BRASATRA.VirtualDSP.Schema {
	public enum BlockAvailability {
		AlwaysOn,
		Switchable,
		NotAvailable
	}
}
