namespace Measurement {
    /// <summary>
    /// Build identification constants for this library.
    /// </summary>
    internal static class BuildInfo {
    #region Fields

    /// <summary>
    /// The main library version.
    /// </summary>
    internal const string Version = "3.0.1.53";

    /// <summary>
    /// The extra library version string.
    /// </summary>
    internal const string ExtraVersion = "";

    /// <summary>
    /// The year library was release.
    /// </summary>
    internal const string ReleaseYear = "2020";

    /// <summary>
    /// The library release month.
    /// </summary>
    internal const string ReleaseMonth = "12";

    /// <summary>
    /// The library release day.
    /// </summary>
    internal const string ReleaseDay = "1";

    #endregion Fields
  }
}
