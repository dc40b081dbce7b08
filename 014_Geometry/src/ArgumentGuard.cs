using System;
using System.Resources;

namespace Geometry {
	/// <summary> Performs early parameter checks by throwing standard exceptions.
	/// </summary>
	public static class ArgumentGuard {

		/// <summary> Throws an <see cref="ArgumentNullException"/> when <paramref name="value"/> is <c>null</c>.
		/// </summary>
		public static void ThrowIfNull(object value) {
			if (value == null)
				throw new System.ArgumentNullException();
		}

		/// <summary> Throws an <see cref="ArgumentNullException"/> naming <paramref name="name"/> when <paramref name="value"/> is <c>null</c>.
		/// </summary>
		public static void ThrowIfNullNamed(object value, string name) {
			if (value == null)
				throw new System.ArgumentNullException(name);
		}
	}
}
