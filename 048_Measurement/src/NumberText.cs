namespace Measurement {
    internal static class NumberText
    {
        /// <summary>
        /// Преобразует строку в дробное число с использованием точки в качестве разделителя целой и дробной части,
        /// не учитывая национальные настройки системы.
        /// </summary>
        public static double ParseNumber(string text)
        {
            // Parsing does not depend on the system culture: a comma or a dot works as the decimal
            // point, and a space as the group separator.
            var numberFormatInfo = new System.Globalization.NumberFormatInfo();
            numberFormatInfo.NumberDecimalSeparator = ".";
            numberFormatInfo.NumberGroupSeparator = " ";

            // Commas are turned into dots first, so "1,5" reads as 1.5.
            return System.Convert.ToDouble(text.Replace(',', '.'), numberFormatInfo);
        }

        /// <summary>
        /// Преобразует число в формат заданной разрядности, не учитывая национальные настройки системы.
        /// </summary>
        /// <param name="value">Дробное число, которое необходимо преобразовать в строку.</param>
        /// <param name="format">Формат преобразования в строку. Например "N3".</param>
        public static string FormatNumber(double value, string format)
        {
            // A fresh NumberFormatInfo uses "." as the decimal point whatever the system culture
            // is.
            var currencyNumber = new System.Globalization.NumberFormatInfo();
            currencyNumber.NumberGroupSeparator = " ";
            return value.ToString(format, currencyNumber);
        }
    }
}
