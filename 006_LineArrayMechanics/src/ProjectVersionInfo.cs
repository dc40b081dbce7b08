/// <summary>
/// Compile-time constants holding the project's version number and an accompanying info text.
/// </summary>
internal static class ProjectVersionInfo
{
    internal const string Number = "1.3.0.10";
    internal const string InfoText = "";
}
