/*
 * Builds two fixed lists of three preset values, each paired with a label made by formatting a
 * localized string; every call returns a new array.
 */
using BRASATRA.Focus;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Licensing
{
	internal static class PriceTiers
	{
		public static Units2.LabeledValue[] GetSizePresets()
		{
			return new List<Units2.LabeledValue>
			{
				new Units2.LabeledValue(40.0, string.Format(Strings.HumidityLow, 40.0)),
				new Units2.LabeledValue(60.0, string.Format(Strings.HumidityStandard, 60.0)),
				new Units2.LabeledValue(80.0, string.Format(Strings.HumidityHigh, 80.0))
			}.ToArray();
		}

		public static Units2.LabeledValue[] GetPricePresets()
		{
			return new List<Units2.LabeledValue>
			{
				new Units2.LabeledValue(98000.0, string.Format(Strings.PressuresLow, 980.0)),
				new Units2.LabeledValue(101000.0, string.Format(Strings.PressuresStandard, 1010.0)),
				new Units2.LabeledValue(104000.0, string.Format(Strings.PressuresHigh, 1040.0))
			}.ToArray();
		}
	}
}
