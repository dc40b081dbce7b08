namespace S4.GUI.WinForms.ExtendedControls
{
    /// <summary>
    /// Versions of the library, just to identify the Application
    /// </summary>
    internal static class BuildInfo
    {
        /// <summary>
        /// Identification strings only; all values are text, not numbers.
        /// </summary>
        internal const string sem_ver = "1.12.0.94";
        internal const string pre_release = "";
        internal const string year = "2021";
        internal const string month = "5";
        internal const string Build = "6";
    }
}
