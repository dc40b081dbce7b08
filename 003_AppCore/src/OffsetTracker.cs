using System;
using System.Linq;

namespace Persistence2
{
	/// <summary>
	/// Shared global state: every caller reads and writes the same offset.
	/// </summary>
	public static class OffsetTracker
	{
		public static double OffsetX { get; private set; }

		public static double OffsetY { get; private set; }

		public static event Action OffsetChanged;

		public static void SetOffset(double offsetX, double offsetY)
		{
			// Make sure that the offsets actually changed
			if (offsetX != OffsetX || offsetY != OffsetY)
			{
				// Both offsets are stored before the event fires, so handlers always see the new
				// pair together.
				OffsetX = offsetX;
				OffsetY = offsetY;

				RaiseOffsetChanged();
			}
		}

		/// <summary>
		/// Subtracts the horizontal offset from a value.
		/// </summary>
		public static double SubtractOffsetX(double value) => value - OffsetX;

		/// <summary>
		/// Subtracts the vertical offset from a value.
		/// </summary>
		public static double SubtractOffsetY(double value) => value - OffsetY;

		/// <summary>
		/// Adds the horizontal offset to a value.
		/// </summary>
		public static double AddOffsetX(double value) => value + OffsetX;

		/// <summary>
		/// Adds the vertical offset to a value.
		/// </summary>
		public static double AddOffsetY(double value) => value + OffsetY;

		/// <summary>
		/// With no subscribers the null-conditional call does nothing.
		/// </summary>
		private static void RaiseOffsetChanged() => OffsetChanged?.Invoke();
	}
}
