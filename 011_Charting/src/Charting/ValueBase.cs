/*
 * Stores Low, High and Reversed as passed; all three stay publicly writable.
 */
namespace Charting
{
	public class ValueBase
	{
		public int Low;
		public int High;
		public bool Reversed;
		public ValueBase(int low, int high, bool reversed)
		{
			this.Low = low;
			this.High = high;
			this.Reversed = reversed;
		}
	}
}
