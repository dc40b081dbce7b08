/// <summary>
/// Internal helper class with the version numbers of this project and (optionally) assigned libraries.
/// </summary>
internal static class ProjectVersionInfo
{
  /// <summary>
  /// The version number of this project.
  /// </summary>
  internal const string Number = "1.0.0.2";
  /// <summary>
  /// The info text of this project.
  /// </summary>
  internal const string InfoText = "Release";
}
