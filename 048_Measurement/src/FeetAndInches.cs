/*
 * Reads and writes SI lengths as feet-and-inches text such as 3'-3 3/8". Format splits the
 * absolute value into whole feet, whole inches and a fraction over a denominator from
 * ChooseDenominator, carries any overflow upward, and joins FormatFeet and FormatInches. ParseToSi
 * reverses this: it reads the sign, then calls SplitFeetAndInches, SplitWholeAndFraction,
 * ParseInches and ParseFraction. ToSiPrefixed and ToSiPrefixedAlt return the distance from a value
 * up or down to a foot, inch or 1/8-inch grid, or to a grid of Power inches.
 */
namespace Measurement {
    /// <summary>
    /// Feet and inches.
    /// </summary>
    public class FeetAndInches : Unit
    {
        /// <summary>
        /// Separate Foot and Inch converters do all the splitting, because this unit's own SI
        /// factor is just one inch.
        /// </summary>
        readonly Inch inch;
        readonly Foot foot;

        public FeetAndInches()
        {
            inch = new Inch();
            foot = new Foot();
        }

        public override string Symbol => "";

        protected override double ToSiFactor => 0.0254;

        public override string Format(double value, int primaryDenominator, int secondaryDenominator)
        {
            string sign = value < 0 ? "-" : string.Empty;
            double x = System.Math.Abs(value);
            double xi = inch.FromSi(x);

            var denominator = ChooseDenominator(primaryDenominator, secondaryDenominator, System.Math.Abs(xi));

            // The 1e-11 nudge keeps a whole number of feet that lands a hair below it in floating
            // point from losing a foot.
            int extAll = (int) System.Math.Floor(foot.FromSi(x) + 1e-11);
            var remainingInches = inch.FromSi(x - foot.ToSi(extAll));
            int extInch = (int) System.Math.Floor(remainingInches + 1e-11);
            // Example: 1 m is 3.28 ft, so 3 feet. The rest is 3.3701 in, so 3 inches, and with
            // denominator 16 the fraction gives 5.92, which rounds to 6.
            int numerator = (int) System.Math.Round((remainingInches - extInch) * denominator);

            // Округление
            if (numerator == denominator)
            {
                // A fraction that rounds up to a full inch, such as 16/16, becomes one more inch.
                extInch++;
                numerator = 0;
            }

            if (extInch >= 12)
            {
                // Carries whole feet out of the inches, so 0'-12" becomes 1'-0".
                extAll += extInch / 12;
                extInch %= 12;
            }

            string sfoot = this.FormatFeet(extAll);
            string sinch = this.FormatInches(extInch, numerator, denominator);

            return sign + sfoot + sinch;
        }

        public override double ParseToSi(string text)
        {
            double signs = 1;
            // Empty text throws IndexOutOfRangeException here. A leading minus is stripped and
            // applied to the total at the end.
            if (text[0] == '-')
            {
                signs = -1;
                text = text.Remove(0, 1);
            }

            // Example: 5'-3 1/2" gives feet "5" and inches "3 1/2"", which the next split turns
            // into "3" and "1/2"".
            this.SplitFeetAndInches(text, out string feet, out string inches);

            double vFt = 0;
            if (feet.Length > 0)
            {
                vFt = NumberText.ParseNumber(feet);
            }

            SplitWholeAndFraction(inches, out inches, out string frac);

            // Here 3 + 0.5 = 3.5 in, and with 5 ft the result is 1.524 + 0.0889 = 1.6129 m.
            double vIn = this.ParseInches(inches) + ParseFraction(frac);
            double x = foot.ToSi(vFt);
            double xi = inch.ToSi(vIn);
            return signs * (x + xi);
        }

        public override double ToSiPrefixed(double value)
        {
            // A Power of zero picks the built-in foot, inch and 1/8-inch grid; any other Power
            // makes the grid Power inches.
            return Power == 0 ? this.GetUpperStep(value) : UpperByPower(value);
        }

        public override double ToSiPrefixedAlt(double value)
        {
            return Power == 0 ? GetLowerValue(value) : LowerByPower(value);
        }

        // Округление по части дюйма
        double GetUpperStep(double value)
        {
            double inchSi = inch.ToSi(1);

            double step;
            if (value >= 12 * inchSi) step = 12 * inchSi;
            else if (value >= inchSi) step = inchSi;
            else step = inchSi / 8;

            // Example: 0.5 m uses a one-foot step, so (0.5 + 0.3048) / 0.3048 = 2.64 rounds to 3,
            // and 0.9144 - 0.5 = 0.4144 m is returned.
            return System.Math.Round((value + step) / step) * step - value;
        }

        // Округление вниз по части дюйма.
        double GetLowerValue(double value)
        {
            double step, inchSi;

            inchSi = inch.ToSi(1);
            if (value >= 24 * inchSi) step = 12 * inchSi;
            else if (value >= 2 * inchSi) step = inchSi;
            else step = inchSi / 8;
            
            // Округляем остаток покороче.
            double shorter = this.RoundToMultiple(value - step, step);
            // Example: 0.1 m with a one-inch step rounds 0.0746 to 0.0762 and returns 0.0238 m.
            // The 1/32-inch floor keeps the remaining length from reaching zero.
            if (shorter < inchSi / 32) shorter = inchSi / 32;

            return value - shorter;
        }

        double LowerByPower(double value)
        {
            double accuracy = Power * ToSiFactor;
            
            double shorter = this.RoundToMultiple(value - accuracy, accuracy);
            return value - shorter;
        }

        double UpperByPower(double value)
        {
            double accuracy = Power * ToSiFactor;

            double longer = this.RoundToMultiple(value + accuracy, accuracy);
            return longer - value;
        }

        // Округление до числа кратного step
        double RoundToMultiple(double value, double step)
        {
            // Math.Round defaults to banker's rounding, so a tie goes to the even multiple.
            return System.Math.Round(value / step) * step;
        }

        // Преобразует количество дюймов в строковый формат.
        string FormatInches(int inches, int numerator, int denominator)
        {
            string str = string.Empty;
            bool fracExist = numerator > 0;

            // The hyphen is always written, so output always reads feet'-inches", down to 0'-0".
            str += "-";

            // Целая часть.
            str += inches.ToString();

            if (fracExist)
            {
                // Вывод дроби
                int q = this.GreatestCommonDivisor(numerator, denominator);
                // Reduces by the greatest common divisor, so 6/16 prints as 3/8.
                str += string.Format(" {0}/{1}", numerator / q, denominator / q);
            }

            str += "\"";
            return str;
        }

        string FormatFeet(int feet) => $"{feet}'";

        static int ChooseDenominator(int primaryDenominator, int secondaryDenominator, double inches)
        {
            // Example with primary 8 and secondary 16: more than 12.5 total inches uses 8,
            // otherwise 16.
            bool? frac1 = inches / 100 > (double) 1 / primaryDenominator;
            if (frac1 == true) secondaryDenominator = primaryDenominator;

            return secondaryDenominator;
        }

        int GreatestCommonDivisor(int first, int second)
        {
            // Euclid's method by recursion: (6, 16) → (16, 6) → (6, 4) → (4, 2) → (2, 0) returns
            // 2.
            if (second != 0) return this.GreatestCommonDivisor(second, first % second);
            return first;
        }

        void SplitFeetAndInches(string text, out string feet, out string inches)
        {
            int ftSym = text.IndexOf("'", System.StringComparison.Ordinal);
            if (ftSym > 0)
            {
                // Дюймы
                inches = text.Substring(ftSym + 1).Trim();
                int symbolDelim = inches.IndexOf("-", System.StringComparison.Ordinal);
                if (symbolDelim == 0) inches = inches.Substring(symbolDelim + 1);

                // Футы
                feet = text.Substring(0, ftSym);
            }
            else
            {
                inches = text;
                feet = "";
            }
        }

        void SplitWholeAndFraction(string text, out string whole, out string fraction)
        {
            text = text.Trim();
            int rzDelim = text.IndexOf("-", System.StringComparison.Ordinal);
            // A hyphen separates whole inches from the fraction first; a space is the fallback.
            if (rzDelim < 0) rzDelim = text.IndexOf(" ", System.StringComparison.Ordinal);

            if (rzDelim > 0)
            {
                fraction = text.Substring(rzDelim + 1);
                whole = text.Substring(0, rzDelim);
            }
            else
            {
                if (text.IndexOf("/", System.StringComparison.Ordinal) > 0)
                {
                    fraction = text;
                    whole = "";
                }
                else
                {
                    fraction = "";
                    whole = text;
                }
            }
        }

        double ParseInches(string text)
        {
            if (text.Length == 0)
                return 0;

            int inchSym = text.IndexOf("\"", System.StringComparison.Ordinal);
            if (inchSym > 0) text = text.Substring(0, inchSym);

            return NumberText.ParseNumber(text);
        }

        double ParseFraction(string text)
        {
            if (text.Length == 0)
                return 0;

            int inchSym = text.IndexOf("\"", System.StringComparison.Ordinal);
            if (inchSym > -1) text = text.Substring(0, inchSym);

            int d = text.IndexOf("/", System.StringComparison.Ordinal);
            if (d > 0) {
                double r = NumberText.ParseNumber(text.Substring(0, d));
                double r1 = NumberText.ParseNumber(text.Substring(d + 1));
                // Example: "1/2" gives 0.5. Text without a slash after index 0 counts as a
                // fraction of 0.
                return r / r1;
            }

            return 0;
        }
    }
}
