namespace App.Printing
{
    /// <summary>
    /// Класс информации о сборке.
    /// </summary>
    internal static class VersionInfo
    {
        /// <summary>
        /// Номер версии.
        /// </summary>
        internal const string Version = "3.1.310.3249";

        /// <summary>
        /// Суффикс версии.
        /// </summary>
        internal const string Label = "";

        /// <summary>
        /// Год сборки.
        /// </summary>
        internal const string BuildYear = "2025";

        /// <summary>
        /// Месяц сборки.
        /// </summary>
        internal const string BuildMonth = "11";

        /// <summary>
        /// День сборки.
        /// </summary>
        internal const string BuildDay = "25";
    }
}
