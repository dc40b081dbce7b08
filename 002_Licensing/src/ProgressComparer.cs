#if NETFRAMEWORK
namespace Licensing
{
	using System.Collections.Generic;
	using s4sogll;

	/// <summary>
	/// Defines the order of timed samples.
	/// </summary>
	internal class ProgressComparer : IComparer<TimedSample>
	{
		/// <summary>Compares two timed samples and returns a value that indicates whether one is
		/// greater than the other.</summary>
		/// <param name="first">The first sample to compare.</param>
		/// <param name="second">The second sample to compare.</param>
		/// <returns>A signed number indicating the order.
		/// <list type="table">
		/// <listheader>
		/// <term>Value</term>
		/// <description>Description</description>
		/// </listheader>
		/// <item>
		/// <term>Greater than zero</term>
		/// <description>If <paramref name="first"/> is greater than <paramref name="second"/>.</description>
		/// </item>
		/// <item>
		/// <term>Less than zero</term>
		/// <description>If <paramref name="first"/> is less than <paramref name="second"/>.</description>
		/// </item>
		/// <item>
		/// <term>Zero</term>
		/// <description>If <paramref name="first"/> equals <paramref name="second"/>.</description>
		/// </item>
		/// </list>
		/// </returns>
		public int Compare(TimedSample first, TimedSample second)
		{
			if(first.Time > second.Time)
			{
				return 1;
			}

			if(first.Time < second.Time)
			{
				return -1;
			}

			return 0;
		}
	}
}
#endif
