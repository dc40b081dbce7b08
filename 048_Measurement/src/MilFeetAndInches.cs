/*
 * Feet-and-inches unit that switches to mil for very small lengths. Formatting below 1/16 inch,
 * rounding steps below 1/32 inch, and parsing of text containing "mil" all go to a private Mil
 * instance. Everything else falls through to FeetAndInches, with its fraction denominator fixed at
 * 32. Lengths under one secondaryDenominator-th of an inch print as 0".
 */
using System;

namespace Measurement {
    public class MilFeetAndInches : FeetAndInches
    {
        const int MaxDenominator = 32;

        readonly Inch inch;
        readonly Mil mil;

        public MilFeetAndInches()
        {
            inch = new Inch();
            mil = new Mil();
        }

        public override string Symbol => "mil ft in";

        public override string Format(double value, int primaryDenominator, int secondaryDenominator)
        {
            if (inch.FromSi(Math.Abs(value)) < 1d / secondaryDenominator)
                return "0\"";

            if (inch.FromSi(Math.Abs(value)) < 0.0625)
            {
                // Переводим в формат mil.
                int i = (int) Math.Ceiling(Math.Log10(primaryDenominator) - double.Epsilon);
                // Both denominators become counts for mil.Format as the ceiling of log10, so 16 →
                // 2 and 100 → 2.
                int j = (int) Math.Ceiling(Math.Log10(secondaryDenominator) - double.Epsilon);
                
                // Выводим в сотых долях.
                return mil.Format(value, i, j) + " mil";
            }
            
            return base.Format(value, primaryDenominator, MaxDenominator);
        }

        public override double ToSiPrefixed(double value)
        {
            if (inch.FromSi(Math.Abs(value)) < 0.03125)
                return mil.ToSiPrefixed(value);

            return base.ToSiPrefixed(value);
        }

        public override double ToSiPrefixedAlt(double value)
        {
            if (inch.FromSi(Math.Abs(value)) <= 0.03125)
                return mil.ToSiPrefixedAlt(value);

            return base.ToSiPrefixedAlt(value);
        }

        public override double ParseToSi(string text)
        {
            int milIndex = text.IndexOf("mil", System.StringComparison.Ordinal);
            if (milIndex < 0) milIndex = text.IndexOf("Mil", System.StringComparison.Ordinal);
            // A "mil" at index 0 has no number before it and goes to the base parser, while "12.5
            // mil" passes "12.5" to Mil.
            if (milIndex > 0)
            {
                string milText = text.Substring(0, milIndex).Trim();
                return mil.ParseToSi(milText);
            }

            return base.ParseToSi(text);
        }
    }
}
