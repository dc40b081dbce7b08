/*
 * Adds a Locked flag, initially false, to the ValueBase values.
 */
namespace Charting
{
	public class FlaggedValue : ValueBase
	{
		public bool Locked;
		public FlaggedValue(int low, int high, bool reversed) : base(low, high, reversed)
		{
			this.Locked = false;
		}
	}
}
