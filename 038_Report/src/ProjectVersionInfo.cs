/// <summary>
/// Holds the project's version number and info text as compile-time constants.
/// </summary>
internal static class ProjectVersionInfo
{
    internal const string Number = "1.4.0.5";
    internal const string InfoText = "";
}
