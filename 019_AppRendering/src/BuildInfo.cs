/*
 * Holds the version, label and build year, month and day as compile-time string constants.
 */
namespace App.Rendering
{
    #region Using Directives

    using System;

    #endregion

    internal static class BuildInfo
    {
        internal const String Version = "3.1.310.3249";
        internal const String Label = "";
        internal const String BuildYear = "2025";
        internal const String BuildMonth = "11";
        internal const String BuildDay = "25";
    }
}
