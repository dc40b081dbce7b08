using System.Drawing;
using System.Drawing.Design;
using System.Linq.Expressions;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace Geometry {
	/// <summary> Helpers to save and read colours in a value store, e.g. for application settings.
	/// </summary>
	public static class ColorSettings {

		/// <summary> Reads a colour under the given key out of the store.
		/// </summary>
		public static void ReadColor(ValueStoreBase store, CacheKey key, out Color color) {
			int argb;
			bool isEmpty;
			// The empty flag is checked first, because Color.Empty and transparent black share the
			// same ARGB value 0. Without the flag, an empty colour would read back as a real
			// colour.
			store.ReadPrimitive(key + "Empty", out isEmpty, false);
			if (isEmpty == true) {
				color = Color.Empty;
				return;
			}
			// A missing entry falls back to Color.Empty's ARGB, which FromArgb turns into a
			// non-empty colour.
			store.ReadPrimitive(key + "Color", out argb, Color.Empty.ToArgb());
			color = Color.FromArgb(argb);
		}

		/// <summary> Saves a colour.
		/// </summary>
		public static void WriteColor(ValueStoreBase store, CacheKey key, Color color) {
			store.WritePrimitive(key + "Color", color.ToArgb());
			// Both entries are written so that ReadColor can tell an empty colour from black with
			// zero alpha.
			store.WritePrimitive(key + "Empty", color.IsEmpty);
		}
	}
}
