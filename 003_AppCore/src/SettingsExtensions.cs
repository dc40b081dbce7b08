using System.Collections.Generic;
using System.Drawing;

namespace Persistence2
{
	/// <summary>
	/// Extension methods for reading and writing settings grouped by section.
	/// </summary>
	public static class SettingsExtensions
	{
		/// <summary>
		/// Gets a string value stored under the given section and key.
		/// </summary>
		public static string Read(this IValueStore store, string section, string key, string defaultValue)
		{
			// The stored key is the section and key joined by a dot, so section "View" and key
			// "Zoom" give "View.Zoom"; a dot inside either part can make two different pairs share
			// one key.
			return store.GetValue(section + "." + key, defaultValue);
		}

		/// <summary>
		/// Gets an int value stored under the given section and key.
		/// </summary>
		public static int Read(this IValueStore store, string section, string key, int defaultValue)
		{
			return store.GetValue(section + "." + key, defaultValue);
		}

		/// <summary>
		/// Gets a double value stored under the given section and key.
		/// </summary>
		public static double Read(this IValueStore store, string section, string key, double defaultValue)
		{
			return store.GetValue(section + "." + key, defaultValue);
		}

		/// <summary>
		/// Gets a float value stored under the given section and key.
		/// </summary>
		public static float Read(this IValueStore store, string section, string key, float defaultValue)
		{
			return store.GetValue(section + "." + key, defaultValue);
		}

		/// <summary>
		/// Gets a long value stored under the given section and key.
		/// </summary>
		public static long Read(this IValueStore store, string section, string key, long defaultValue)
		{
			return store.GetValue(section + "." + key, defaultValue);
		}

		/// <summary>
		/// Gets a bool value stored under the given section and key.
		/// </summary>
		public static bool Read(this IValueStore store, string section, string key, bool defaultValue)
		{
			return store.GetValue(section + "." + key, defaultValue);
		}

		/// <summary>
		/// Gets a Bitmap value stored under the given section and key.
		/// </summary>
		public static Bitmap Read(this IValueStore store, string section, string key, Bitmap defaultValue)
		{
			// Bitmap has a getter here but no matching setter overload in this class.
			return store.GetValue(section + "." + key, defaultValue);
		}

		/// <summary>
		/// Gets a byte array stored under the given section and key.
		/// </summary>
		public static byte[] Read(this IValueStore store, string section, string key, byte[] defaultValue)
		{
			return store.GetValue(section + "." + key, defaultValue);
		}

		/// <summary>
		/// Sets a string value under the given section and key.
		/// </summary>
		public static void Write(this IValueStore store, string section, string key, string value)
		{
			store.SetValue(section + "." + key, value);
		}

		/// <summary>
		/// Sets an int value under the given section and key.
		/// </summary>
		public static void Write(this IValueStore store, string section, string key, int value)
		{
			store.SetValue(section + "." + key, value);
		}

		/// <summary>
		/// Sets a double value under the given section and key.
		/// </summary>
		public static void Write(this IValueStore store, string section, string key, double value)
		{
			store.SetValue(section + "." + key, value);
		}

		/// <summary>
		/// Sets a float value under the given section and key.
		/// </summary>
		public static void Write(this IValueStore store, string section, string key, float value)
		{
			store.SetValue(section + "." + key, value);
		}

		/// <summary>
		/// Sets a long value under the given section and key.
		/// </summary>
		public static void Write(this IValueStore store, string section, string key, long value)
		{
			store.SetValue(section + "." + key, value);
		}

		/// <summary>
		/// Sets a bool value under the given section and key.
		/// </summary>
		public static void Write(this IValueStore store, string section, string key, bool value)
		{
			store.SetValue(section + "." + key, value);
		}

		/// <summary>
		/// Sets a byte array under the given section and key.
		/// </summary>
		public static void Write(this IValueStore store, string section, string key, byte[] value)
		{
			store.SetValue(section + "." + key, value);
		}

		/// <summary>
		/// Returns the index that most closely matches the input.
		/// </summary>
		public static int FindClosestIndex(this IReadOnlyList<double> values, double target)
		{
			// The search starts from the largest double so that the first finite distance always
			// wins; an empty list leaves the index at -1.
			var bestDistance = double.MaxValue;
			var bestIndex = -1;
			for (var index = 0; index < values.Count; index++)
			{
				// An exact match returns at once, so of several equal entries the first one is
				// chosen.
				if (values[index] == target)
				{
					return index;
				}

				// Squared distance ranks entries the same way as absolute distance and avoids a
				// call to Math.Abs; entries 1, 4, 9 with target 5 give 16, 1, 16, so index 1 is
				// returned.
				var distance = (values[index] - target) * (values[index] - target);
				// Strict less-than keeps the earlier index on a tie, so target 5 against 3 and 7
				// returns the index of 3.
				if (distance < bestDistance)
				{
					bestDistance = distance;
					bestIndex = index;
				}
			}

			// Returns -1 for an empty list, and also when every distance is NaN or infinite, since
			// no comparison then succeeds.
			return bestIndex;
		}
	}
}
