/// <summary>
/// Internal constants holding this assembly's version number string and an info text.
/// </summary>
internal static class ProjectVersionInfo
{
  internal const string Number = "1.0.5.33";
  internal const string InfoText = "";
}
