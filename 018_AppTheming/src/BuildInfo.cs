/*
 * Compile-time constants for the build's version, suffix and build date as year, month and day.
 */
namespace s4dti
{
	internal static class BuildInfo
	{
		internal const string Version = "3.1.310.3249";

		internal const string Suffix = "";

		internal const string Year = "2025";

		internal const string Month = "11";

		internal const string Day = "25";
	}
}
