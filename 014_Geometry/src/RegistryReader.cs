using System;
using System.Resources;

namespace Geometry {
	public static class RegistryReader {

		/// <summary> Reads a value out of the registry store.
		/// </summary>
		public static string ReadRegistryValue(string keyName, string valueName) {
			// A value that is missing or an empty string both end up as string.Empty, and the
			// method then throws ArgumentException.
			string value = (Microsoft.Win32.Registry.GetValue(keyName, valueName, string.Empty) ?? string.Empty).ToString();
			if (value == string.Empty)
				throw new ArgumentException(string.Format("Can not access registry key {0}/{1}. Does it exist?", keyName, valueName));
			return value;
		}
	}
}
