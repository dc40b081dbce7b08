/*
 * Holds the build's version, its suffix and the year, month and day of the build as compile-time
 * string constants.
 */
namespace Geometry
{
  /// <summary>Сведения о версии</summary>
  internal static class BuildInfo
  {
    internal const string Version = "3.1.310.3249";
    internal const string Suffix = "";
    internal const string Year = "2025"; //год 
    internal const string Month = "11";   //месяц
 
    internal const string Day = "25";  //день 
  }
}
