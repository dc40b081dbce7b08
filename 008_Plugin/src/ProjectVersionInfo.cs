/// <summary>
/// Holds the project's version number and info text as compile-time constants visible only inside
/// this assembly.
/// </summary>
internal static class ProjectVersionInfo
{
    internal const string Number = "2.3.0.77";
    internal const string InfoText = "";
}
