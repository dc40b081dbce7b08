using System;
using System.Linq;
using System.Resources;

namespace Geometry {
	// @cond
	public static class EnumParser {

		/// <summary> Parses the option to use out of a string value.
		/// </summary>
		public static TEnum Parse < TEnum > ( string value ) where TEnum:struct {
			TEnum result;
			// Matching ignores case. Numeric strings also parse, even for numbers that are not
			// defined in the enum.
			if( !Enum.TryParse<TEnum>(value, true, out result) )
				throw new ArgumentException(string.Format("'{0}' is not a valid option. Please use one of {1}", value, Enum.GetNames(typeof(TEnum)).Aggregate((first, second) => string.Format("{0},{1}", first, second))));
			return result;
		}
	}
	// @endcond
}
