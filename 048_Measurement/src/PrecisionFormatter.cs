/*
 * Picks how many decimals to show for a number and how far to move it to the next coarser display
 * value. SignificantDigits and DecimalPlaces drive all of it; both are capped at 15 and are zero
 * until set. GetDisplayDecimals derives the decimal count from the order of magnitude, and
 * ToDisplayString formats with that count. CeilToPrecision and FloorToPrecision go through
 * GetStepUp and GetStepDown, which round to a grid one order below the leading digit and then move
 * one grid step.
 */
using System;
using System.Linq;

namespace Measurement {
    /// <summary>
    ///     Подбирает параметры для вывода на экран.
    /// </summary>
    class PrecisionFormatter {
        #region Поля

        private int significantDigits;
        private int decimalPlaces;
        #endregion

        #region Свойства

        /// <summary>
        ///     Сколько знаков целой части выводить.
        /// </summary>
        public int SignificantDigits
        {
            private get => significantDigits;
            set => significantDigits = ClampDigits(value);
        }

        /// <summary>
        ///     Сколько знаков дробной части выводить.
        /// </summary>
        public int DecimalPlaces
        {
            private get => decimalPlaces;
            set => decimalPlaces = ClampDigits(value);
        }
        #endregion

        #region Методы

        /// <summary>
        ///     Вывести значение в строку.
        /// </summary>
        /// <param name="value">
        ///     Значение, которое необходимо вывести.
        /// </param>
        /// <returns></returns>
        public string ToDisplayString(double value)
        {
            // Example with 3 significant digits and 4 places: 12.3456 keeps 1 decimal and shows
            // "12.3", while 0.004567 rounds to 0.0046 and keeps min(4, 2 + 3) = 4 decimals.
            value = Math.Round(value, DecimalPlaces);
            int i = GetDisplayDecimals(value);
            return NumberText.FormatNumber(value, $"N{i}");
        }

        ///Возвращает значение  dx с условием, что  x+dx есть конечное число.
        public double CeilToPrecision(double value)
        {
            double x = value;
            if (x >= 0) {
                return GetStepUp(x);
            }

            // Negatives step by magnitude the other way: with those settings, −12.3456 gets
            // GetStepDown(12.3456) = 1.3456 and lands on −11.
            return GetStepDown(-x);
        }

        ///Возвращает значение  dx с условием, что  x-dx есть конечное число.
        public double FloorToPrecision(double value)
        {
            double x = value;
            if (x >= 0) {
                return GetStepDown(x);
            }

            return GetStepUp(-x);
        }

        /// <summary>
        ///     Количество выводимых в строку знаков дробной части.
        /// </summary>
        /// <param name="value">
        ///     Значение, которое собираются выводить.
        /// </param>
        /// <returns></returns>
        public int GetDisplayDecimals(double value)
        {
            int d;

            if (Math.Abs(value) >= 1) {
                d = SignificantDigits - GetIntegerDigits(value);
                d = NonNegative(d);
            }
            else
                d = GetLeadingZeros(value) + SignificantDigits;

            d = LimitToDecimalPlaces(d);

            return d;
        }

        /// <summary>
        ///     Порядок числа.
        /// </summary>
        /// <param name="value">
        ///     Число, порядок которого требуется узнать.
        /// </param>
        public int GetOrderOfMagnitude(double value)
        {
            // Magnitudes under 1e-15, zero included, report order −15 instead of taking Log10 of
            // zero.
            return -GetNegativeOrder(value);
        }
        #endregion

        #region Приватные методы

        private double GetStepUp(double value)
        {
            double x = Math.Round(value, DecimalPlaces);
            // A value that rounds to zero steps by one unit of the last shown place, for example
            // 0.0001 with 4 places.
            if (x == 0) return Math.Pow(10, -DecimalPlaces);

            int exp = GetRoundingExponent(x);

            // Example: 12.3456 has rounding exponent 0 and rounds to 12; plus 1 is 13, so 0.6544
            // is returned.
            return RoundToExponent(x, exp) + Math.Pow(10, exp) - value;
        }

        private double GetStepDown(double value)
        {
            double x = Math.Round(value, DecimalPlaces);
            if (x == 0) return Math.Pow(10, -DecimalPlaces);

            int exp = GetRoundingExponent(x);
            double res = RoundToExponent(x, exp);

            // Example: 12.3456 rounds to 12 and drops by 1 to 11, returning 1.3456; 10.2 drops
            // from 10 by 0.1 to 9.9, returning 0.3.
            res -= Math.Pow(10, GetStepExponent(res));

            return value - res;
        }

        private int GetRoundingExponent(double value)
        {
            int prevExp = GetOrderOfMagnitude(value) - 1;
            // If the grid falls below the decimals that will be shown, it is raised by one order.
            if (prevExp < -GetDisplayDecimals(value)) prevExp++;

            return prevExp;
        }

        private int GetStepExponent(double value)
        {
            int exp = GetOrderOfMagnitude(value);
            int firstDigitNum = GetDigitAt(value, exp);
            int secondDigitNum = GetDigitAt(value, exp - 1);

            // A leading 1 followed by 0, as in 10, means stepping down enters a lower order, so
            // the step is taken two orders below the leading digit.
            bool firstDigitIsOne = (firstDigitNum == 1) && (secondDigitNum == 0);
            
            bool stepTwoOrdersBelow = firstDigitIsOne && (SignificantDigits > 1 ||  exp > 1);
            // With one significant digit and a value below 10, the step is the leading digit's own
            // order, so 0.3 steps by 0.1.
            bool stepAtLeadingOrder = !firstDigitIsOne && SignificantDigits <= 1 && exp <= 0;

            if (stepTwoOrdersBelow) return -LimitToDecimalPlaces(-exp + 2);
            if (stepAtLeadingOrder) return -LimitToDecimalPlaces(-exp);

            // Otherwise the step is one order below the leading digit. In every case the step is
            // at least 10^-DecimalPlaces.
            return -LimitToDecimalPlaces(-(exp - 1));
        }

        /// <summary>
        ///     Цифра числа в заданном разряде.
        /// </summary>
        public int GetDigitAt(double value, int exponent)
        {
            long scaled = (long) Math.Truncate(value * Math.Pow(10, (-exponent)));
            // The scaled value is whole, so its last character is the wanted digit: 12.3456 at
            // exponent −1 scales to 123, giving 3.
            char digit = scaled.ToString().Split('.').First().Last();

            return Convert.ToInt32(new string(new[] {digit}));
        }

        private static double RoundToExponent(double value, int exponent)
        {
            return ((int) Math.Round(value * Math.Pow(10, (-exponent))) * Math.Pow(10, exponent));
        }

        private int GetNegativeOrder(double value)
        {
            if (Math.Abs(value) < 0.000000000000001) return 15;
            return -(int) Math.Floor(Math.Log10(Math.Abs(value)));
        }


        private int ClampDigits(int digits)
        {
            // Максимальное значение возвращаемого int, отвечающего за выводимое кол-во знаков после запятой.
            // .NET, к сожалению, работает не идеально.
            const int maxDigitCount = 15;

            // Math.Round(double, int) accepts at most 15 digits, and DecimalPlaces reaches it in
            // ToDisplayString and the step methods.
            return Math.Min(digits, maxDigitCount);
        }

        private int LimitToDecimalPlaces(int digits)
        {
            return Math.Min(DecimalPlaces, digits);
        }

        private int GetLeadingZeros(double value)
        {
            return -GetOrderOfMagnitude(value) - 1;
        }
        private int GetIntegerDigits(double value)
        {
            return Math.Max(0, GetOrderOfMagnitude(value) + 1);
        }

        private static int NonNegative(int value)
        {
            return Math.Max(0, value);
        }
        #endregion
    }
}
