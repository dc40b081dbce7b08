/// <summary>
/// Holds the project's version constants, fixed at compile time and visible only within its
/// assembly.
/// </summary>
internal static class ProjectVersionInfo
{
    internal const string Number = "2.0.0.71";
    internal const string InfoText = "";
}
